/*
 * Base asset for action effects; ModifyButton does nothing unless a subclass adjusts the skill
 * button.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    public class ActionEffectScriptableObject : ScriptableObject
    {
        public virtual void ModifyButton(PlayerSkillUIElement element) { }
    }
}
