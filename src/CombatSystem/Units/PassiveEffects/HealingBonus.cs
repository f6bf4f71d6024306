/*
 * After stat scaling, multiplies the amount of every hit in every heal the unit builds.
 * ApplyToUnit and RemoveFromUnit add and remove OnHeal on the heal factory's
 * PostStatScalingEvents, so the multiplier acts on the scaled amounts.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealingBonus")]
    public class HealingBonus : PassiveEffect
    {
        /// <summary>
        /// A value of 1.2 turns a 50 heal into 60.
        /// </summary>
        [SerializeField] public float multiplier;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            HealFactoryComponent hfc = Unit.GetComponent<HealFactoryComponent>();
            hfc.PostStatScalingEvents += OnHeal;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            HealFactoryComponent hfc = Unit.GetComponent<HealFactoryComponent>();
            hfc.PostStatScalingEvents -= OnHeal;
        }

        private void OnHeal(List<Heal> heals)
        {
            foreach (Heal h in heals)
            {
                foreach (Heal.HealHit hit in h.Hits)
                {
                    hit.Amount *= multiplier;
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
