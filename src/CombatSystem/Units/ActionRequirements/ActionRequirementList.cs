/*
 * Composite requirement over child requirements: it is met only when every child is met, paying
 * pays each child, and each child may adjust the skill button.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionRequirements
{
    [CreateAssetMenu(menuName = "Combat/Actions/Requirements/ActionRequirementList")]
    public class ActionRequirementList : ActionRequirementScriptableObject
    {
        [SerializeField] private List<ActionRequirementScriptableObject> requirements;
        
        public override bool RequirementsMet(GameObject unit)
        {
            // &= evaluates every child even after one fails; an empty list counts as met.
            bool met = true;
            foreach (var requirement in requirements)
            {
                met &= requirement.RequirementsMet(unit);
            }
            return met;
        }

        public override void PayRequirements(GameObject unit)
        {
            // Pays each child in list order without calling RequirementsMet first.
            foreach (var requirement in requirements)
            {
                requirement.PayRequirements(unit);
            }
        }

        public override void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            // Children adjust the same button in list order, so a later one can overwrite what an
            // earlier one set.
            foreach (var requirement in requirements)
            {
                requirement.ModifyButton(unit, element);
            }
        }
    }
}
