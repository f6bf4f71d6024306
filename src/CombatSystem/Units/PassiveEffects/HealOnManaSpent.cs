/*
 * Heals the unit's health in proportion to the mana it loses. ApplyToUnit hooks OnManaSpent to the
 * ManaComponent's OnManaChanged event and RemoveFromUnit unhooks it. The handler works from the
 * old and new values the event passes, and it acts on the GameObject it receives rather than on a
 * stored unit.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnManaSpent")]
    public class HealOnManaSpent : PassiveEffect
    {
        [SerializeField] public float multiplier;
        
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            var manaComponent = Unit.GetComponent<ManaComponent>();
            manaComponent.OnManaChanged += OnManaSpent;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var manaComponent = Unit.GetComponent<ManaComponent>();
            manaComponent.OnManaChanged -= OnManaSpent;
        }

        private void OnManaSpent(GameObject Unit, int oldValue, int newValue)
        {
            int delta = newValue - oldValue;
            // Only drops in mana count; gains and unchanged values do nothing. For example, old 50
            // and new 30 give a delta of -20, and with multiplier 0.5 the heal is 10.
            if (delta < 0)
            {
                List<Heal> heals =
                    Unit.GetComponent<HealFactoryComponent>().CreateHeal(-delta * multiplier, ResourceTarget.Health,
                        Characters.Stats.Stat.None, 1, 1, null, false);
                
                Unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(heals[0]);
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
