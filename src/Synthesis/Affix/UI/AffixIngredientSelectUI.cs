/*
 * Second step of affixing. For a chosen target item it lists inventory items that match the
 * affix-trait requirement, and clicking one toggles it as a material. Each change rebuilds a
 * preview copy of the target with the materials' affix traits and shows it in the detail panel.
 * Pressing Return adds those traits to the real target, removes and destroys the materials and
 * closes the parent AffixWeaponSelectUI.
 */
using Inventory;
using Inventory.UI;
using Synthesis.Recipes;
using Synthesis.Traits;
using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Affix.UI {
    public class AffixIngredientSelectUI : MonoBehaviour {
        [SerializeField] RecipeRequirement hasAffixTraitRequirement;
        ItemDetailUI itemDetailUI;
        Item targetItem;
        Item copy;
        /// <summary>
        /// Snapshot taken in SetUI, so the limit counts only the target's own traits and not the
        /// preview's additions.
        /// </summary>
        List<Trait> originalInherents = new List<Trait>();
        List<Item> affixMaterials = new List<Item>();
        [SerializeField] GeneralInventoryGridUI grid;

        public void SetUI(Item item, ItemDetailUI itemDetailUI) {
            this.itemDetailUI = itemDetailUI;
            targetItem = item;
            originalInherents.AddRange(targetItem.InherentTraits);
            grid.SetUI(hasAffixTraitRequirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory), OnClick, IsSelected);
        }

        private bool IsSelected(Item item) {
            return affixMaterials.Contains(item);
        }

        public void OnClick(InventoryItemElement element) {
            if (affixMaterials.Contains(element.TargetInventoryItem)) {
                affixMaterials.Remove(element.TargetInventoryItem);
                element.UnSelect();
                SetDetail();
            }
            else if (affixMaterials.Count + originalInherents.Count < 4) {
                element.Select();
                affixMaterials.Add(element.TargetInventoryItem);
                SetDetail();
            }
        }

        private void SetDetail() {
            // The previous preview is destroyed first, so only one copy exists at a time.
            Destroy(copy);
            copy = Instantiate(targetItem);
            foreach (Item item in affixMaterials) {
                copy.InherentTraits.Add(item.AffixTrait);
            }
            itemDetailUI.SetUI(copy);
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.Return)) {
                Confirm();
            }
        }

        private void Confirm() {
            Destroy(copy);
            foreach (Item item in affixMaterials) {
                targetItem.InherentTraits.Add(item.AffixTrait);
                InventoryObject.Instance.ItemsInInventory.Remove(item);
                Destroy(item);
            }
            // Destroying the parent also removes this child UI.
            Destroy(GetComponentInParent<AffixWeaponSelectUI>().gameObject);
        }
    }
}
