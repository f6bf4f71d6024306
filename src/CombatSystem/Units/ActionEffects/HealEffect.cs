/*
 * Effect that gathers targets from four flags, has the source's HealFactoryComponent build one
 * Heal per target, lets the source item's traits change those heals, and delivers heal i to target
 * i before signalling completion.
 */
using static Characters.Stats;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using Synthesis.Traits;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/HealEffect")]
    public class HealEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private bool Source;
        [SerializeField] private bool SourceTeam;
        [SerializeField] private bool PrimaryTarget;
        [SerializeField] private bool SecondaryTargets;
        [BitMask(typeof(Stat))][SerializeField] private Stat scaling;
        [SerializeField] private ResourceTarget resourceTarget;
        /// <summary>
        /// FormerlySerializedAs lets assets saved with the field named ratio load into baseHealing.
        /// </summary>
        [FormerlySerializedAs("ratio")][SerializeField] private int baseHealing;
        [SerializeField] private int hits = 1;
        /// <summary>
        /// Passed straight to the heal factory along with the other settings.
        /// </summary>
        [SerializeField] private bool targetsDead;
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
            // One heal per target is requested; the delivery loop indexes heals by target
            // position, so the list must be at least that long.
            List<Heal> heals = Source.GetComponent<HealFactoryComponent>().CreateHeal(baseHealing, resourceTarget, scaling, targets.Count, hits, sourceItem, targetsDead);
            // All item traits run before any heal is received; a null sourceItem skips this.
            if (sourceItem != null)
            {
                // Traits that are not IItemHealModifyingTrait turn into null through the as cast
                // and are skipped.
                foreach (Trait trait in sourceItem.InherentTraits)
                {
                    (trait as IItemHealModifyingTrait)?.ModifyHeals(heals);
                }
            }
            // Heals land in target order: source or team, then primary, then secondaries.
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<ReceiveHealComponent>().ReceiveHeal(heals[i]);
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
