/*
 * Passive that hooks its unit's heal factory after stat scaling and, whenever the resulting heals
 * restore health, grants the unit a stat buff that grows with the amount healed. ApplyToUnit
 * stores the unit and subscribes the handler, so it must run before any heal is counted;
 * RemoveFromUnit unsubscribes.
 */
using CombatSystem.Units.UnitComponents;
using static CombatSystem.Units.UnitComponents.Buff;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using static Characters.Stats;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/StatBuffOnHealMade")]
    public class StatBuffOnHealMade : PassiveEffect
    {
        [SerializeField] private int Duration;
        [SerializeField, BitMask(typeof(Stat))] private Stat statsToBuff;
        [SerializeField, BitMask(typeof(Stat))] private Stat statScaling;
        [SerializeField] public float multiplier;
        [SerializeField] public float baseAmount;
        [SerializeField] private MergeType mergeType;
        [SerializeField] private string buffNameKey;
        [SerializeField] private string buffDescriptionKey;
        [SerializeField] private bool purgable;

        [SerializeField] private bool itemScaling = true;
		private GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
			unit = Unit;
			Unit.GetComponent<HealFactoryComponent>().PostStatScalingEvents += OnHeal;
            if (itemScaling && item != null)
            {
                // Scales multiplier in place on this object each time, e.g. 0.5 with quality 1.2
                // becomes 0.6.
                multiplier *= item.QualityModifier;
            }
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            Unit.GetComponent<HealFactoryComponent>().PostStatScalingEvents -= OnHeal;
        }

        private void OnHeal(List<Heal> heals)
        {
            float totalHeal = 0f;
            foreach (Heal heal in heals)
            {
                foreach (Heal.HealHit hit in heal.Hits)
                {
                    // Only hits whose resourceTarget includes the Health flag count; HasFlag also
                    // matches hits that name Health together with other resources.
                    if (hit.resourceTarget.HasFlag(ResourceTarget.Health))
                        totalHeal += hit.Amount;
                }
            }
            // Buff amount is baseAmount + totalHeal * multiplier, e.g. base 2, healing 40 and
            // multiplier 0.25 give 12; no buff is made when no health was healed.
            if (totalHeal != 0)
            {
                List<StatBuff> buffs = unit.GetComponent<StatBuffFactoryComponent>().CreateBuff(baseAmount + (totalHeal * multiplier), Duration, statScaling, statsToBuff, 1, null, mergeType, buffNameKey, buffDescriptionKey, false, purgable);
                // Only the first buff returned is added, keyed by buffNameKey.
                unit.GetComponent<BuffManager>().Add(buffNameKey, buffs[0]);
            }
        }

        /// <summary>
        /// Item scaling is handled in ApplyToUnit, so this override does nothing.
        /// </summary>
        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }
}
