/*
 * First step of affixing: on Awake it fills the grid with inventory items that match the
 * affixable-weapon requirement, and clicking one spawns an AffixIngredientSelectUI for that item.
 */
using Inventory;
using Inventory.UI;
using Synthesis.Recipes;
using UnityEngine;

namespace Synthesis.Affix.UI {
    public class AffixWeaponSelectUI : MonoBehaviour {
        [SerializeField] RecipeRequirement affixableWeaponRequirement;
        [SerializeField] GeneralInventoryGridUI grid;
        [SerializeField] ItemDetailUI detailUI;
        [SerializeField] GameObject affixIngredientSelectPrefab;

        private void Awake() {
            SetUI();
        }

        public void SetUI() {
            grid.SetUI(affixableWeaponRequirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory), OnClick, null);
        }

        void OnClick(InventoryItemElement element) {
            // Spawning it as a child lets its Confirm find this object through
            // GetComponentInParent and close both.
            Instantiate(affixIngredientSelectPrefab, transform).GetComponent<AffixIngredientSelectUI>().SetUI(element.TargetInventoryItem, detailUI);
        }
    }
}
