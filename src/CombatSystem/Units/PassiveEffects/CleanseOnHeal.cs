/*
 * Makes every heal the unit builds cleanse its target when the heal lands. ApplyToUnit and
 * RemoveFromUnit add and remove OnHeal on the heal factory's PreStatScalingEvents. OnHeal then
 * subscribes Cleanse to each heal's OnHealReceived, so the cleanse happens later, on receipt.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/CleanseOnHeal")]
    public class CleanseOnHeal : PassiveEffect
    {
        /// <summary>
        /// Passed to CleanseX as its first argument each time a heal lands.
        /// </summary>
        [SerializeField] private int count;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            HealFactoryComponent hfc = Unit.GetComponent<HealFactoryComponent>();
            hfc.PreStatScalingEvents += OnHeal;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            HealFactoryComponent hfc = Unit.GetComponent<HealFactoryComponent>();
            hfc.PreStatScalingEvents -= OnHeal;
        }

        private void OnHeal(List<Heal> heals)
        {
            foreach (Heal h in heals)
            {
                // Heals built before RemoveFromUnit keep this handler, so they still cleanse when
                // they land.
                h.OnHealReceived += Cleanse;
            }
        }

        private void Cleanse(GameObject target, Heal heal)
        {
            target.GetComponent<BuffManager>().CleanseX(count, true);
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
