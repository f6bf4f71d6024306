/*
 * Describes one ingredient slot of a recipe as a set of filters on an item. Matches tests an item
 * against all of them at once, ReturnOnlyMatches applies that test to a list, and the UI uses it
 * to count matching inventory items.
 */
using System.Collections.Generic;
using UnityEngine;



namespace Synthesis.Recipes {
    [System.Serializable]
    [CreateAssetMenu(menuName = "Synthesis/RecipeRequirement")]
    public class RecipeRequirement : ScriptableObject {
        [UnityEngine.Serialization.FormerlySerializedAs("DescriptionKey")][SerializeField] private string descriptionKey;
        /// <summary>
        /// With an exact name set, the display key is that name rather than the stored description
        /// key.
        /// </summary>
        public string DescriptionKey { get {
            if(RequiredName != "" && exact) {return RequiredName;}
            return descriptionKey; } }
        public Sprite icon;

        public string RequiredName = "";

        public bool exact = false;

        [BitMask(typeof(Item.MaterialType))]public Item.MaterialType materialTypeRequirement;
        [BitMask(typeof(Item.MaterialType2))]public Item.MaterialType2 materialType2Requirement;

        [BitMask(typeof(Equipment.EquipmentCategory))]public Equipment.EquipmentCategory equipmentCategoryRequirement;

        public int MinimumInherents = 0;
        public int MaximumInherents = 4;

        public int MinimumTraits = 0;
        public int MaximumTraits = 3;

        public bool HasAffixTrait;


        /// <summary>
        /// Every condition must hold. A zero bit mask or an empty name means no constraint;
        /// otherwise a mask needs at least one shared flag, the name must be a substring of
        /// NameKey, and exact demands equality. Trait counts are inclusive ranges, so the defaults
        /// accept 0–4 inherent and 0–3 other traits. A nonzero equipment category rejects any item
        /// that is not Equipment.
        /// </summary>
        public bool Matches(Item item) {
            return
            true && (materialTypeRequirement == 0 || (materialTypeRequirement & item.MaterialTypes) != 0) &&
            (materialType2Requirement == 0 || (materialType2Requirement & item.MaterialType2s) != 0) &&
            (RequiredName == "" || item.NameKey.Contains(RequiredName)) &&
            (!exact || RequiredName == item.NameKey) &&

            !(MinimumInherents > item.InherentTraits.Count) &&
            !(MaximumInherents < item.InherentTraits.Count) &&
            
            !(MinimumTraits > item.Traits.Count) && 
            !(MaximumTraits < item.Traits.Count) &&

            !(HasAffixTrait && item.AffixTrait == null) &&

            (equipmentCategoryRequirement == 0 || (item as Equipment != null && (equipmentCategoryRequirement & (item as Equipment).Category) != 0));
        }

        public List<Item> ReturnOnlyMatches(List<Item> items) {
            List<Item> returnList = new List<Item>();
            foreach(Item i in items) {
                if(Matches(i))
                    returnList.Add(i);
            }

            return returnList;
        }
    }
}
