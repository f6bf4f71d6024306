using Inventory.UI;
using Synthesis.Recipes.CraftingAbilities.UI;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using UnityEngine;

namespace Synthesis.Recipes.CraftingAbilities {
    /// <summary>
    /// Provides a ui used to select a trait from a item used in this recipe requirment that is inherent,
    /// when you select the trait that trait is set to the trait that is given when the resulting item is crafted
    /// inherited trait will not remove the trait from the item or add two instances of the same inherent trait
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/InheritInherentAbility")]
    public class InheritInherentAbility : CraftingAbility {
        [SerializeField] private GameObject extraIngedientSelectionUIPrefab;
        [SerializeField] private Transform parentForNewUI;
        [SerializeField] private RecipeRequirement requiredItemType;
        [SerializeField] private GameObject inherentSelectUI;
        private GameObject instance;
        private SynthesisItem storedItem;

        /// <summary>
        /// Opens the extra ingredient picker and keeps the item being crafted, so the later trait
        /// choice can be written to it.
        /// </summary>
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI) {
            base.ApplyCraftingAbility(item, synergyUI);
            instance = Instantiate(extraIngedientSelectionUIPrefab, parentForNewUI);
            instance.GetComponent<ExtraIngredientSelectionUI>().SetUI(requiredItemType, ItemSelectCallback);
            storedItem = item;
        }

        /// <summary>
        /// Replaces the picker with a detail view of the chosen item; only inherent traits get a
        /// click handler.
        /// </summary>
        private void ItemSelectCallback(InventoryItemElement item) {
            Destroy(instance);
            instance = Instantiate(inherentSelectUI, parentForNewUI);
            instance.GetComponentInChildren<ItemDetailUI>().SetUI(item.TargetInventoryItem);
            TraitUIElement[] traits = instance.GetComponentsInChildren<TraitUIElement>();
            foreach (TraitUIElement element in traits) {
                if (element.Inherent) {
                    // The handler captures the loop element, and each foreach iteration has its
                    // own variable, so every handler selects its own trait.
                    element.OnClickEvents += () => {
                        SelectTrait(element.TargetTrait);
                        Debug.Log(element.TargetTrait);
                    };
                }
            }
        }

        /// <summary>
        /// Closes the trait view and records the choice on the crafted item. Choosing again
        /// overwrites the earlier trait.
        /// </summary>
        private void SelectTrait(Trait trait) {
            Destroy(instance);
            storedItem.InheritedTrait = trait;
        }
    }
}
