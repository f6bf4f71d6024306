/*
 * Effect that sets the source unit's team synergy to a randomly rolled value, either replacing the
 * current synergy or merged into it, then signals completion before its single yield.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/AddRandomTeamSynergyEffect")]
    public class AddRandomTeamSynergyEffect : ActionEffectScriptableObject, IActionEffect
    {
        public bool Additive;
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            Team team = Source.GetComponent<TeamComponent>().OurTeam;
            // The integer overload of Random.Range excludes its upper bound, so the rolled raw
            // value lies between 1 and 15 inclusive.
            Synergy newSynergy = (Synergy)Random.Range(1, 16);
            // With Additive the rolled bits are OR-ed onto the existing value, e.g. current 0b0100
            // and roll 0b0011 give 0b0111; without it the result is just 0b0011.
            team.CurrentSynergy = newSynergy | ((Additive) ? team.CurrentSynergy : 0);
            OnComplete.Invoke();
            yield return null;
        }

        public override void ModifyButton(PlayerSkillUIElement element)
        {
        }
    }
}
