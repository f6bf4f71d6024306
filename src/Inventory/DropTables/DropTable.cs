/*
 * Builds a randomized item from a list of entries, each either an item asset or another drop table
 * to recurse into. MakeItem first picks a result, by weighted chance or by climbing tiers. The
 * result is a copy of the chosen item that already carries the mandatory traits of each table
 * passed through. MakeItem then rolls quality, trims the traits to at most three, adds a random
 * number of random traits and tells the item to apply them. World level and loot quality come from
 * the shared difficulty settings.
 */
using System.Collections.Generic;
using Synthesis;
using Synthesis.Traits;
using UnityEngine;

namespace Inventory.DropTables {
    
    [System.Serializable, CreateAssetMenu(menuName = "Inventory/DropTables/DropTable")]
    public class DropTable : ScriptableObject {
        #region Variables

        [SerializeField] private List<Item.MaterialType> materialTypes = new List<Item.MaterialType>();
        [SerializeField] private List<Item.MaterialType2> materialType2s = new List<Item.MaterialType2>();
        
        // This trait list contains every trait that must exist on a dropped item
        [SerializeField] private TraitList mandatoryTraits;
        // This trait list contains traits that chance to be added
        [SerializeField] private TraitList randomTraits;

        /// <summary>
        /// Tiered tables walk these entries in list order and expect MinimumWorldLevel to rise
        /// along the list.
        /// </summary>
        [SerializeField] private List<DropElement> drops = new List<DropElement>();

        /// <summary>
        /// If checked, chooses result for this table with chance being based on general tiering up instead of probability variable
        /// </summary>
        [Tooltip("If checked, chooses result for this table with chance being based on general tiering up instead of probability variable"), SerializeField]
        private bool tieredList;
        #endregion
        
        #region Getters & Setters

        public List<Item.MaterialType> MaterialTypes {
            get => materialTypes;
            set => materialTypes = value;
        }
        
        public List<Item.MaterialType2> MaterialType2s {
            get => materialType2s;
            set => materialType2s = value;
        }

        public TraitList MandatoryTraits {
            get => mandatoryTraits;
            set => mandatoryTraits = value;
        }

        public TraitList RandomTraits {
            get => randomTraits;
            set => randomTraits = value;
        }

        public List<DropElement> Drops {
            get => drops;
            set => drops = value;
        }
        public bool TieredList {
            get => tieredList;
            set => tieredList = value;
        }

        [System.Serializable]
        public class DropElement {
            /// <summary>
            /// An Item asset to copy or a DropTable to roll; anything else logs an error and yields
            /// null.
            /// </summary>
            public Object Element;
            /// <summary>
            /// A weight relative to the sum of the eligible entries' weights.
            /// </summary>
            public float Chance;
            public int MinimumWorldLevel;
        }
        #endregion

        #region Public Methods

        public Item MakeItem() {
            Item result = GetResult();

            if (result == null) {
                Debug.LogError("Failed Item creation somewhere");
                return null;
            }

            // Trimming to three happens after GetResult added the mandatory traits, and random
            // traits only fill the slots left below three.
            SetQuality(result);
            SetMandatoryTraits(result);
            AddRandomTraits(result);
            ApplyTraits(result);
            return result;
        }

        #endregion

        #region Private Methods
        
        private Item GetResult() {
            Item result = null;

            if (TieredList) {
                result = GetTieredResult();
            } else {
                result = GetRandomResult();
            }

            if (result != null) {
                // Because this happens inside GetResult, a nested table adds its own mandatory
                // traits first and the outer table adds its own on return.
                AddMandatoryTraits(result);
            }
            return result;
        }

        private Item GetRandomResult() {
            Item result = null;
            // Example: eligible weights 1 and 3 sum to 4. A roll of 2.5 falls to 1.5 after the
            // first entry and to -1.5 after the second, so the second entry is chosen.
            float totalChance = 0;
            foreach (DropElement tableElement in drops) {
                if (tableElement.MinimumWorldLevel <= LevelSelect.Difficulty.DifficultyHandler.WorldLevel) {
                    totalChance += tableElement.Chance;
                }
            }

            // The roll repeats once per entry and each pass replaces result, so the returned item
            // comes from the last pass. If no entry is eligible, result stays null.
            for (int i = 0; i < drops.Count; i++) {
                float randDropChance = Random.Range(0f, totalChance);
                foreach (DropElement dropElement in drops) {
                    if (dropElement.MinimumWorldLevel <= LevelSelect.Difficulty.DifficultyHandler.WorldLevel) {
                        randDropChance -= dropElement.Chance;
                        if (randDropChance <= 0) {
                            result = EvaluateDrop(dropElement);
                            break;
                        }
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Moves up one entry per successful roll and stops at the last entry, before an entry
        /// above the world level, or at the first failed roll. The table needs at least one entry,
        /// since drops[0] is read.
        /// </summary>
        private Item GetTieredResult() {
            int i = 0;
            for (;
                i < drops.Count-1 &&
                drops[i + 1].MinimumWorldLevel <= LevelSelect.Difficulty.DifficultyHandler.WorldLevel;
                i++) {
                
                float tierRollChance = Random.Range(0f, 1f);
                // Example: a modifier of 1 gives 1 - 1/1.5, about 0.33 per step, and a modifier of
                // 2 gives 1 - 1/2.25, about 0.56.
                float maxTierUpChance = 1f - (1f / Mathf.Pow(1.5f, LevelSelect.Difficulty.DifficultyHandler.LootQualityModifier));

                if (tierRollChance > maxTierUpChance) {
                    break;
                }
            }

            return EvaluateDrop(drops[i]);
        }
        
        private Item EvaluateDrop(DropElement element) {
            Item item = element.Element as Item;
            DropTable table = element.Element as DropTable;
            if (item != null) {
                // Instantiate makes a copy, so quality and traits are set on the copy and not on
                // the item asset.
                return CreateItem(item);
            } else if (table != null) {
                return table.GetResult();
            } else {
                Debug.LogError("Neither item nor table");
                return null;
            }
        }

        private Item CreateItem(Item targetItem) {
            return Instantiate(targetItem);
        }

        private void SetQuality(Item targetItem) {
            float lootQuality = LevelSelect.Difficulty.DifficultyHandler.LootQualityModifier;
            float quality = 10f;
            quality *= lootQuality;
            // Example: a modifier of 1.5 and a random factor of 1.2 give 10 × 1.5 × 1.2 = 18.
            quality *= Random.Range(1f, 2f); // Adds some randomness

            targetItem.Quality = Mathf.RoundToInt(quality);
        }

        private void AddMandatoryTraits(Item targetItem) {
            if (mandatoryTraits != null) {
                targetItem.Traits.AddRange(mandatoryTraits.GetAllTraits());
            }
        }

        private void SetMandatoryTraits(Item targetItem) {
            while (targetItem.Traits.Count > 3) {
                targetItem.Traits.RemoveAt(Random.Range(0, targetItem.Traits.Count));
            }
        }

        private void AddRandomTraits(Item targetItem) {
            if (randomTraits == null) {
                return;
            }

            // These are the free slots below three; an item that already has three traits gets
            // none.
            int traitsToAdd = 3 - targetItem.Traits.Count;

            int numAdded = 0;
            // Each further trait needs a roll above 0.5, so roughly half the time none is added
            // and a quarter of the time one, capped at the free slots. Example: two free slots and
            // rolls of 0.7 then 0.3 give one.
            for (; numAdded < traitsToAdd; numAdded++) {
                if (Random.Range(0f, 1f) <= 0.5f) {
                    break;
                }
            }

            Debug.Log(numAdded);
            
            // A trait already on the item is skipped, so fewer than numAdded traits may be added.
            foreach (Trait trait in randomTraits.GetTraits(numAdded)) {
                bool existing = false;
                foreach (Trait existingTrait in targetItem.Traits) {
                    if (trait == existingTrait) {
                        existing = true;
                    }
                }

                if (!existing) {
                    targetItem.Traits.Add(trait);
                }
            }
        }

        private void ApplyTraits(Item item) {
            item.ApplyTraits();
        }
        
        #endregion
    }

}
