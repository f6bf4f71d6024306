/*
 * Damage effect whose hits are each configured as an AttackHit entry instead of one base damage,
 * type and hit count; targets are gathered from four flags, the source's factory builds one attack
 * per target, item traits may change them, and attack i goes to target i.
 */
using static CombatSystem.Attack;
using static Characters.Stats;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using Synthesis.Traits;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    [CreateAssetMenu(menuName = "Combat/Actions/Effects/MultiHitDamageEffect")]
    public class MultiHitDamageEffect : ActionEffectScriptableObject, IActionEffect
    {
        [SerializeField] private bool Source;
        [SerializeField] private bool SourceTeam;
        [SerializeField] private bool PrimaryTarget;
        [SerializeField] private bool SecondaryTargets;
        [BitMask(typeof(Stat))][SerializeField] private Stat scaling;
        /// <summary>
        /// Per-hit settings handed to the attack factory as one list.
        /// </summary>
        [SerializeField] private List<AttackHit> hits;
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
            // targets.Count attacks are requested; the loop below indexes them by target position,
            // so the returned list must be at least that long.
            List<Attack> attacks = Source.GetComponent<AttackFactoryComponent>().CreateAttack(hits, scaling, targets.Count, sourceItem, false);
            // Traits change every attack before delivery; with no source item nothing changes.
            if (sourceItem != null)
            {
                // Traits that are not IItemAttackModifyingTrait become null through the as cast
                // and are passed over.
                foreach (Trait trait in sourceItem.InherentTraits)
                {
                    (trait as IItemAttackModifyingTrait)?.ModifyAttacks(attacks);
                }
            }
            // A target without a ReceiveAttackComponent makes this call throw.
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].GetComponent<ReceiveAttackComponent>().ReceiveAttack(attacks[i]);
            }
            OnComplete.Invoke();
            yield return null;
        }
    }
}
