using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionRequirements
{
    /// <summary>
    /// A cost or condition an action needs before a unit can use it.
    /// </summary>
    public interface IActionRequirement
    {
        /// <summary>
        /// Whether the unit meets the requirement.
        /// </summary>
        bool RequirementsMet(GameObject unit);

        /// <summary>
        /// Takes the cost from the unit.
        /// </summary>
        void PayRequirements(GameObject unit);

        /// <summary>
        /// Shows the requirement on the skill button.
        /// </summary>
        void ModifyButton(GameObject unit, PlayerSkillUIElement element);
    }
}
