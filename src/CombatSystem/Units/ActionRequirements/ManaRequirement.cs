/*
 * Requirement that a unit holds at least manaNeeded mana, deducts that much when paid, and writes
 * the cost on the skill button, disabling it when the unit cannot afford it.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionRequirements
{
    [CreateAssetMenu(menuName = "Combat/Actions/Requirements/ManaRequirement")]
    public class ManaRequirement : ActionRequirementScriptableObject
    {
        [SerializeField] private int manaNeeded;

        public override bool RequirementsMet(GameObject unit)
        {
            // Inclusive check: with manaNeeded 5, a unit holding exactly 5 mana passes.
            return unit.GetComponent<ManaComponent>().CurrentMana >= manaNeeded;
        }

        public override void PayRequirements(GameObject unit)
        {
            // Subtracts without a check of its own, so paying must follow a passed
            // RequirementsMet.
            unit.GetComponent<ManaComponent>().CurrentMana -= manaNeeded;
        }

        public override void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            element.CostField.text = manaNeeded.ToString();
            // The button is only disabled here and never re-enabled.
            if (!RequirementsMet(unit))
                element.Button.enabled = false;
        }
    }
}
