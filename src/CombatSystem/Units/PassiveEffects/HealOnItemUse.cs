/*
 * Heals the owning unit whenever that unit produces an attack, heal or stat buff that came from an
 * item. ApplyToUnit stores the unit and subscribes three handlers to the post-stat-scaling events
 * of the attack, heal and buff factories. Each handler looks only at the first entry of its list
 * and passes that entry's SourceItem to OnItemUse. OnItemUse builds a heal sized by the item's
 * quality and applies it directly through the unit's ReceiveHealComponent. RemoveFromUnit detaches
 * the same three handlers from whichever unit it is given.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/HealOnItemUse")]
    public class HealOnItemUse : PassiveEffect
    {
        [SerializeField] private float healAtMaxQuality;
        [SerializeField] private ResourceTarget resourceTarget = ResourceTarget.Health;
        /// <summary>
        /// Set by ApplyToUnit and read by OnItemUse; it holds the unit from the most recent
        /// ApplyToUnit call.
        /// </summary>
        private GameObject unit;
        private Item lastItem;
        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            unit = Unit;
            var attackComponent = Unit.GetComponent<AttackFactoryComponent>();
            attackComponent.PostStatScalingEvents += OnAttack;
            var healComponent = Unit.GetComponent<HealFactoryComponent>();
            healComponent.PostStatScalingEvents += OnHeal;
            var buffComponent = Unit.GetComponent<StatBuffFactoryComponent>();
            buffComponent.PostStatScalingEvents += OnBuff;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            var attackComponent = Unit.GetComponent<AttackFactoryComponent>();
            attackComponent.PostStatScalingEvents -= OnAttack;
            var healComponent = Unit.GetComponent<HealFactoryComponent>();
            healComponent.PostStatScalingEvents -= OnHeal;
            var buffComponent = Unit.GetComponent<StatBuffFactoryComponent>();
            buffComponent.PostStatScalingEvents -= OnBuff;
        }
        private void OnAttack(List<Attack> attacks, bool preview)
        {
            // Preview attacks are skipped, so showing a preview does not heal. Empty lists and
            // attacks with no source item also do nothing.
            if (!preview && attacks.Count > 0 && attacks[0].SourceItem != null)
            {
                OnItemUse(attacks[0].SourceItem);
            }
        }

        private void OnHeal(List<Heal> heals)
        {
            if (heals.Count > 0 && heals[0].SourceItem != null)
            {
                OnItemUse(heals[0].SourceItem);
            }
        }

        private void OnBuff(List<StatBuff> buffs)
        {
            if (buffs.Count > 0 && buffs[0].SourceItem != null)
            {
                OnItemUse(buffs[0].SourceItem);
            }
        }

        private void OnItemUse(Item item)
        {
            // Because healAtMaxQuality is a float, the product is a float before the division, so
            // the heal scales linearly with quality. For example, healAtMaxQuality 20 and an item
            // at half of MAXQUALITY give a heal of 10.
            float val = healAtMaxQuality * item.Quality / Item.MAXQUALITY;
            this.unit.GetComponent<ReceiveHealComponent>().ReceiveHeal(this.unit.GetComponent<HealFactoryComponent>().CreateHeal(val, resourceTarget, Characters.Stats.Stat.None, 1, 1, null, false)[0]);
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
