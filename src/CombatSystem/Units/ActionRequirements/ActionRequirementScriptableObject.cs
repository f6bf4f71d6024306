/*
 * Base requirement asset with permissive defaults: always met, nothing to pay and no button
 * change; subclasses override only the parts they need.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionRequirements
{
    public class ActionRequirementScriptableObject : ScriptableObject, IActionRequirement
    {
        public virtual bool RequirementsMet(GameObject unit)
        {
            return true;
        }

        public virtual void PayRequirements(GameObject unit)
        {
        }

        public virtual void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
        }
    }
}
