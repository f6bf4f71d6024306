/*
 * After stat scaling, multiplies the damage of every hit whose damage type overlaps the configured
 * mask, across all the attacks the unit builds. ApplyToUnit subscribes ApplyToAttack to the attack
 * factory's PostStatScalingEvents, and RemoveFromUnit unsubscribes it. Previews are scaled the
 * same way as real attacks.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/DamageBonusPassive")]
    public class DamageBonusPassive : PassiveEffect
    {
        /// <summary>
        /// This is a flag mask. A hit qualifies if any of its flags is also set here, so a mask
        /// naming several types boosts hits of any of them.
        /// </summary>
        [SerializeField, BitMask(typeof(Attack.DamageType))] private Attack.DamageType damageType;
        [SerializeField] public float multiplier;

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
            foreach(Attack a in attacks)
            {
                foreach(Attack.AttackHit hit in a.Hits)
                {
                    if ((hit.DamageType & damageType) != 0)
                    {
                        // Since this runs after stat scaling, the factor applies to the already
                        // scaled damage.
                        hit.Damage *= multiplier;
                    }
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
