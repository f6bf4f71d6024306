/*
 * Effect that gathers targets from the same four flags as the other effects and gives each target
 * its own clone of the configured DamageOverTime, applied from the source and tagged with the
 * source item.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/DamageOverTimeEffect")]
    public class DamageOverTimeEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private bool Source;
        [SerializeField] private bool SourceTeam;
        [SerializeField] private bool PrimaryTarget;
        [SerializeField] private bool SecondaryTargets;

        /// <summary>
        /// Serialized template; it is only read through Clone and is itself never applied.
        /// </summary>
        [SerializeField] private DamageOverTime damageOverTime;
        public IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem)
        {
            List<GameObject> targets = new List<GameObject>();
            if (this.Source && !SourceTeam)
            {
                targets.Add(Source);
            }
            if (SourceTeam)
            {
                targets.AddRange(Source.GetComponent<TeamComponent>().OurTeam.UnitInstances);
                if (!this.Source)
                {
                    targets.Remove(Source);
                }
            }
            if (this.PrimaryTarget)
            {
                targets.Add(PrimaryTarget);
            }
            if (this.SecondaryTargets)
            {
                targets.AddRange(SecondaryTargets);
            }

            foreach (var target in targets)
            {
                // A fresh clone per target keeps each target's damage over time a separate object
                // instead of sharing the asset's instance.
                DamageOverTime dot = damageOverTime.Clone();
                dot.Apply(Source, target);
                // ItemSource is set on the clone only after Apply has returned.
                dot.ItemSource = sourceItem;
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
