/*
 * Runs the last crafting step. SetUI builds one button per trait offered by the ingredients and
 * refreshes a preview item, and clicking a button adds or removes that trait from the chosen set
 * before rebuilding the preview. Pressing Return consumes the ingredients, rests the party for the
 * recipe's hours and creates ItemsProduced plus BonusItems result items with the chosen traits.
 * Those items are added to the inventory and shown in FinalResultUI panels, and then this panel is
 * destroyed.
 */
using Inventory.UI;
using Library.UI;
using Synthesis.Traits;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI
{
    public class TraitUI : MonoBehaviour
    {
        Recipe recipe;
        SynthesisItem currentItem;

        Item newItem;

        [SerializeField] private Text traitDescriptionField;
        [SerializeField] private Transform traitElementParent;
        [SerializeField] private GameObject traitElementPrefab;
        [SerializeField] private ItemDetailUI detailUI;

        [SerializeField] private GameObject completedItemUIPrefab;

        /// <summary>
        /// Traits the player has chosen; passed to MakeAResultItem for the preview and for every
        /// final item.
        /// </summary>
        private List<Trait> currentTraits = new List<Trait>();

        private List<Trait> CurrentTraits { get => currentTraits; set => currentTraits = value; }

        public void SetUI(Recipe _recipe, SynthesisItem _currentItem)
        {
            recipe = _recipe;
            currentItem = _currentItem;
            MakeTraitList();
            PreviewItem();
        }

        private void MakeTraitList()
        {
            // Only each ingredient's Traits are gathered, not InherentTraits. They are merged by
            // TraitCombining, the inherited trait is appended, and duplicates are then removed.
            List<Trait> targetTraits = new List<Trait>();
            List<Trait> refinedTraits;
            foreach (var item in currentItem.Ingredients)
            {
                targetTraits.AddRange(item.Traits);
            }
            refinedTraits = Trait.TraitCombining(targetTraits);
            if (currentItem.InheritedTrait != null)
                refinedTraits.Add(currentItem.InheritedTrait);
            refinedTraits = Trait.RemoveDuplicates(refinedTraits);
            foreach (Trait trait in refinedTraits)
            {
                GameObject temp = Instantiate(traitElementPrefab, traitElementParent);
                temp.GetComponent<TraitUIElement>().SetUI(trait);
                TraitUIElement traitElement = temp.GetComponent<TraitUIElement>();
                // The lambdas capture each loop pass's own trait, so every button toggles its own
                // trait.
                traitElement.OnClickEvents += () => SelectOrUnSelectTrait(trait);
                OnHoverGeneric hoverable = temp.GetComponentInChildren<OnHoverGeneric>();
                hoverable.OnHoverEvents += () => OnElementHover(trait);
            }
            
        }
        private void OnElementHover(Trait trait)
        {
            traitDescriptionField.GetComponent<I2.Loc.Localize>().Term = trait.DescriptionKey;
        }
        void SelectOrUnSelectTrait(Trait trait)
        {
            if (CurrentTraits.Contains(trait))
                CurrentTraits.Remove(trait);
            else
                CurrentTraits.Add(trait);
            PreviewItem();
        }
        void PreviewItem()
        {
            // The previous preview item is destroyed before a new one is made, so only one preview
            // exists at a time.
            Destroy(newItem);
            newItem = currentItem.MakeAResultItem(CurrentTraits);
            detailUI.SetUI(newItem);
        }
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Ingredients leave the inventory before being destroyed, so no destroyed item
                // stays listed.
                foreach (Item item in currentItem.Ingredients)
                {
                    Inventory.InventoryObject.Instance.ItemsInInventory.Remove(item);
                    Destroy(item);
                }
                AdventureParty.PlayerParty.Instance.Rest(recipe.HoursSpent);
                // For example, ItemsProduced 1 and BonusItems 2 make three items, each from its
                // own MakeAResultItem call.
                for (int i = 0; i < recipe.ItemsProduced + currentItem.BonusItems;i++)
                {
                    // Result panels go under this panel's parent so they outlive the Destroy
                    // below.
                    GameObject temp = Instantiate(completedItemUIPrefab, transform.parent);
                    Item item = currentItem.MakeAResultItem(CurrentTraits);
                    temp.GetComponent<FinalResultUI>().SetUI(item);
                    Inventory.InventoryObject.Instance.ItemsInInventory.Add(item);
                }
                Destroy(gameObject);
            }
        }
    }
}
