/*
 * Restores mana in proportion to the health damage the unit takes. After defenses are applied,
 * OnAttack adds up the damage of hits whose ResourceTargetType includes Health. It then creates a
 * Mana-targeted heal of that sum times multiplier through the stored unit's heal factory and
 * applies the first heal of the result.
 */
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ManaOnDamageTaken")]
    public class ManaOnDamageTaken : PassiveEffect
    {
        [SerializeField] public float multiplier;
        private GameObject unit;

        public override void ApplyToUnit(GameObject Unit, Item item = null)
        {
            unit = Unit;
            var attackComponent = Unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents += OnAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var attackComponent = Unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents -= OnAttack;
        }

        private void OnAttack(Attack attack)
        {
            float toHeal = 0;
            foreach (var hit in attack.Hits)
            {
                // Hits on other resources are ignored. A hit flagged for several resources still
                // counts if Health is among them.
                if ((hit.ResourceTargetType & ResourceTarget.Health) != 0)
                {
                    toHeal += hit.Damage;
                }
            }

            // For example, health hits of 10 and 5 sum to 15, and multiplier 0.2 restores 3 mana.
            // No heal is created when the sum is zero.
            if (toHeal != 0)
            {
                var heals = unit.GetComponent<HealFactoryComponent>()
                    .CreateHeal(toHeal * multiplier, ResourceTarget.Mana, Characters.Stats.Stat.None, 1, 1, null, false);
                unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(heals[0]);
            }
        }

        public override void ApplyItemBuff(Item Item)
        {
        }

    }
}
