/*
 * Gives each real attack the unit builds, after stat scaling, a receive handler that turns the
 * attack's fire damage into a damage-over-time buff on the target. ApplyToUnit and RemoveFromUnit
 * add and remove ApplyToAttack on PostStatScalingEvents. ApplyToAttack subscribes OnReceived to
 * each attack's OnAttackReceived, so the DoT is built only when the attack lands. The DoT's name
 * keys, duration, duration type and merge mode come from the serialized fields.
 */
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/FireAttacksMakeDoTsPassive")]
    public class FireAttacksMakeDoTsPassive : PassiveEffect
    {
        [SerializeField] private string buffNameKey;
        [SerializeField] private string buffDescriptionKey;
        [SerializeField] public float multiplier;

        [SerializeField] private Buff.BuffDurationType durationType;
        [SerializeField, BitMask(typeof(Buff.MergeType))] private Buff.MergeType mergeType;
        [SerializeField] private int duration;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PostStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PostStatScalingEvents -= ApplyToAttack;
        }

        private void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            // Previews get no handler, so a preview never creates a DoT.
            if (preview)
                return;
            foreach (Attack a in attacks)
            {
                a.OnAttackReceived += OnReceived;
            }
        }

        public void OnReceived(GameObject target, Attack attack)
        {
            float dmg = 0;
            // Only direct attacks convert; a DoT attack that lands returns here without adding a
            // burn.
            if (attack.DoT)
            {
                return;
            }
            foreach(Attack.AttackHit hit in attack.Hits)
            {
                // A hit counts if it carries the Fire flag, alone or combined with other flags,
                // and deals at least 2: fire hits of 10 and 1 sum to 10.
                if ((hit.DamageType & Attack.DamageType.Fire) != 0 && hit.Damage >= 2)
                {
                    dmg += hit.Damage;
                }
            }
            // If no fire damage qualifies, no DoT is made.
            if (dmg == 0)
                return;

            // With multiplier 0.5, the 10 above becomes a DoT amount of 5, typed both Fire and
            // True.
            var dot = new DamageOverTime
            {
                Duration = duration,
                DamageType = Attack.DamageType.Fire | Attack.DamageType.True,
                DamageAmount = (dmg * multiplier),
                DurationType = durationType,
                BuffNameKey = buffNameKey,
                BuffDescriptionKey = buffDescriptionKey,
                BuffMergeType = mergeType
            };

            // The DoT takes the attacker as its source and the hit unit as its target.
            dot.Apply(attack.Source, target);
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
