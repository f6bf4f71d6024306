/*
 * One row in a crafting-ability list. It shows the ability's localized name and description, its
 * cost text and colour, and a selected icon if the item already contains the ability. A click
 * applies the ability: if CheckCraftingAbility passes for the synergy UI's current item,
 * AddOrRemoveItem toggles it on that item and the icon flips.
 */
using Synthesis.Recipes.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.CraftingAbilities.UI {
    public class CraftingAbilityElement : MonoBehaviour {
        [SerializeField] private Text nameField;
        [SerializeField] private Text descriptionField;
        [SerializeField] private Text costField;
        [SerializeField] private Button button;

        private CraftingAbility ability;
        private CraftingSynergyUI synergyUI;
        [SerializeField] Image selectedIcon;
        private bool toggle;

        public void SetUI(CraftingAbility craftingAbility, System.Action additionalOnClickEvents, SynthesisItem synthesisItem) {
            ability = craftingAbility;
            nameField.GetComponent<I2.Loc.Localize>().Term = craftingAbility.NameKey;
            descriptionField.GetComponent<I2.Loc.Localize>().Term = craftingAbility.DescriptionKey;
            costField.text = craftingAbility.CostText;
            costField.color = craftingAbility.CostColor;
            // Looked up from the parents, so this element must be created under a
            // CraftingSynergyUI.
            synergyUI = GetComponentInParent<CraftingSynergyUI>();
            button.onClick.AddListener(OnClick);
            // The extra callback runs on every click, whether or not the ability check passes.
            button.onClick.AddListener(() => { additionalOnClickEvents?.Invoke(); });
            if (synthesisItem.ContainsStackItem(craftingAbility)) {
                selectedIcon.enabled = true;
            }
        }

        private void OnClick() {
            ApplyAbility();
        }

        private void ApplyAbility() {
            if (ability.CheckCraftingAbility(synergyUI.CurrentItem, synergyUI)) {
                synergyUI.CurrentItem.AddOrRemoveItem(ability);
                // Flipping the icon mirrors the add/remove toggle, so it stays correct only if the
                // icon matched the item when SetUI ran.
                selectedIcon.enabled = !selectedIcon.enabled;
            }
        }
    }
}
