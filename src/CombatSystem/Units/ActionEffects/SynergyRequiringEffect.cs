/*
 * Runs a wrapped effect only when the source team's current synergy passes a gate; otherwise it
 * reports completion at once. The gate needs any flag overlap, or an identical mask when exact is
 * set. With inverse set, the effect is skipped when that test passes instead.
 */
using CombatSystem.Units.UnitComponents;
using Synthesis;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/SynergyRequiringEffect")]
    public class SynergyRequiringEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField]
        [BitMask(typeof(Synergy))]
        private Synergy requiredSynergy;
        [SerializeField]
        private ActionEffectScriptableObject effect;
        [SerializeField]
        private bool exact;
        [SerializeField]
        private bool inverse;
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Item sourceItem)
        {
            if (!inverse)
            {
                if (!exact)
                {
                    // For example, with flag A required and a team holding A and B, the flags
                    // overlap and the effect runs. With exact set, the masks differ and the effect
                    // is skipped.
                    if ((requiredSynergy & Source.GetComponent<TeamComponent>().OurTeam.CurrentSynergy) == 0)
                    {
                        OnComplete.Invoke();
                        yield break;
                    }
                }
                else if (requiredSynergy != Source.GetComponent<TeamComponent>().OurTeam.CurrentSynergy)
                {
                    OnComplete.Invoke();
                    yield break;
                }
            }
            else
            {
                if (!exact)
                {
                    if ((requiredSynergy & Source.GetComponent<TeamComponent>().OurTeam.CurrentSynergy) != 0)
                    {
                        OnComplete.Invoke();
                        yield break;
                    }
                }
                else if (requiredSynergy == Source.GetComponent<TeamComponent>().OurTeam.CurrentSynergy)
                {
                    OnComplete.Invoke();
                    yield break;
                }
            }
            // The wrapped effect is handed OnComplete, so calling it is that effect's job on this
            // path.
            IEnumerator action = (effect as IActionEffect).Action(Source, PrimaryTarget, SecondaryTargets, OnComplete, sourceItem);

            // Stepping the inner coroutine by hand discards whatever it yields, so each of its
            // steps takes one frame here regardless of what it returned.
            while (action.MoveNext())
            {
                yield return null;
            }
        }
    }
}
