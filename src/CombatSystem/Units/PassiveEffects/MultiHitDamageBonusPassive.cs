/*
 * Rewards attacks that have many hits. After stat scaling, every hit of each attack is multiplied
 * by baseMultiplier plus perMultiHit times that attack's hit count. The effect runs for previews
 * as well as for real attacks.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/MultiHitDamageBonusPassive")]
    public class MultiHitDamageBonusPassive : PassiveEffect
    {
        [SerializeField] public float baseMultiplier = 1f;
        [SerializeField] public float perMultiHit;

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
                foreach (var hit in attack.Hits)
                {
                    // The factor is the same for every hit of one attack. For example, base 1 and
                    // perMultiHit 0.1 multiply each hit of a three-hit attack by 1.3, and a
                    // single-hit attack gets 1.1.
                    hit.Damage *= baseMultiplier + perMultiHit * attack.Hits.Count;
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }
}
