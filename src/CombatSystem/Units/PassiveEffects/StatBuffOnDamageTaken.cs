/*
 * Buffs the chosen stats in proportion to the health damage the unit takes. After defenses run,
 * OnAttack sums the damage of hits that target Health. If the sum is non-zero, it creates a buff
 * worth that sum times multiplier, lasting Duration, with mergeType passed to the factory. The
 * buff is added to the unit's BuffManager under buffNameKey. ApplyToUnit stores the unit that
 * OnAttack later uses, and it can scale multiplier by the item's quality.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnDamageTaken")]
    public class StatBuffOnDamageTaken : PassiveEffect
    {
        [SerializeField] private bool itemScaling = true;
        [SerializeField] private int Duration;
        [SerializeField,BitMask(typeof(Characters.Stats.Stat))] private Characters.Stats.Stat statsToBuff;
        [SerializeField] public float multiplier;
        [SerializeField] Buff.MergeType mergeType;
        [SerializeField] string buffNameKey;
        [SerializeField] string buffDescriptionKey;
        private GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            unit = Unit;
            var attackComponent = Unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents += OnAttack;
            if (itemScaling && item!=null)
            {
                // This changes the serialized multiplier in place, so repeated applications with
                // an item compound.
                multiplier*=item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var attackComponent = Unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents -= OnAttack;
        }

        private void OnAttack(Attack attack)
        {
            float damageTaken = 0;
            foreach (var hit in attack.Hits)
            {
                // Only hits whose target flags include Health add to the total; damage to other
                // resources does not raise the buff.
                if ((hit.ResourceTargetType & ResourceTarget.Health) != 0)
                {
                    damageTaken += hit.Damage;
                }
            }

            // For example, 30 health damage with multiplier 0.1 gives a buff amount of 3. No stat
            // scaling is applied, and the last two flags are passed as false.
            if (damageTaken != 0)
            {
                List<StatBuff> statBuff = unit.GetComponent<StatBuffFactoryComponent>().CreateBuff(damageTaken * multiplier, Duration, Characters.Stats.Stat.None, statsToBuff, 1, null, mergeType, buffNameKey, buffDescriptionKey,false,false);
                unit.GetComponent<BuffManager>().Add(buffNameKey, statBuff[0]);
            }
            
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
        
    }
}
