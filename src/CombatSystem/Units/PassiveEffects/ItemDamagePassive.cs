/*
 * Multiplies the damage of every hit in attacks whose SourceItem is set; this happens after the
 * attack factory's stat scaling. Attacks without an item are left alone. The effect also runs for
 * preview attacks, so previews show the boosted numbers.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ItemDamagePassive")]
    public class ItemDamagePassive : PassiveEffect
    {
        /// <summary>
        /// When true, ApplyItemBuff scales multiplier by the item's QualityModifier; when false,
        /// the item has no effect on the multiplier.
        /// </summary>
        [SerializeField] private bool itemScaling = true;
        [SerializeField] public float multiplier;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            var attackComponent = Unit.GetComponent<AttackFactoryComponent>();
            attackComponent.PostStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var attackComponent = Unit.GetComponent<AttackFactoryComponent>();
            attackComponent.PostStatScalingEvents -= ApplyToAttack;
        }

        private void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            foreach (var attack in attacks)
            {
                if (attack.SourceItem != null)
                {
                    foreach (var hit in attack.Hits)
                    {
                        hit.Damage *= multiplier;
                    }
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            if (itemScaling)
            {
                // This changes the serialized field in place, so each call compounds. For example,
                // multiplier 2 with QualityModifier 1.5 becomes 3, and a second call makes it 4.5.
                multiplier *= Item.QualityModifier;
            }
        }
    }
}
