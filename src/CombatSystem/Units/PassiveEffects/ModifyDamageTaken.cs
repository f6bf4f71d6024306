/*
 * Scales incoming damage by damage type once the unit's defenses have been applied. Each hit whose
 * DamageType shares a flag with affectedTypes has its damage multiplied by damageMultiplier, for
 * example 0.5 to halve it or 2 to double it. Hits of other types are unchanged, and so is every
 * hit when affectedTypes is empty.
 */
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ModifyDamageTaken")]
    public class ModifyDamageTaken : PassiveEffect
    {
        [SerializeField] private float damageMultiplier;
        /// <summary>
        /// Edited as a bit mask, so one asset can cover several damage types at once.
        /// </summary>
        [SerializeField,BitMask(typeof(Attack.DamageType))] private Attack.DamageType affectedTypes;
        private GameObject unit;
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            unit = Unit;
            var attackComponent = unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents += ModifyAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var attackComponent = Unit.GetComponent<ReceiveAttackComponent>();
            attackComponent.PostDefenseEvents -= ModifyAttack;
        }

        private void ModifyAttack(Attack attack)
        {
            foreach (var hit in attack.Hits)
            {
                if((hit.DamageType & affectedTypes) != 0)
                {
                    hit.Damage *= damageMultiplier;
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
