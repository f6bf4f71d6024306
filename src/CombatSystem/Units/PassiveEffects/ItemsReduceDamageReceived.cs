/*
 * Gives the whole team a damage reduction for one turn after the unit uses an item. The unit's
 * attack, heal and buff factory events route each item use to OnItemUse. OnItemUse adds a one-turn
 * buff under a fixed key, records the item, and attaches ModifyAttack to the post-defense event of
 * every team member. When that buff ends, its OnBuffEnd runs RemoveAll, which removes the buff and
 * detaches ModifyAttack from the team again. The size of the reduction is read from lastItem when
 * each hit lands, so a later item use changes it for every member.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ItemsReduceDamageReceived")]
    public class ItemsReduceDamageReceived : PassiveEffect
    {
        [SerializeField] private float reductionAtMaxQuality;
        private GameObject unit;
        /// <summary>
        /// Written by OnItemUse and read by ModifyAttack, so the most recently used item sets the
        /// reduction.
        /// </summary>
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
            // Only non-preview attacks count. Heals and buffs carry no preview flag, so they
            // always count when they come from an item.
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
            Buff passiveBuff = new Buff();
            passiveBuff.BuffMergeType = Buff.MergeType.Refresh;
            passiveBuff.Duration = 1;
            passiveBuff.DurationType = Buff.BuffDurationType.Turn;
            // Each new Buff object gets its own RemoveAll subscription, so the team hooks are
            // dropped whenever that buff ends.
            passiveBuff.OnBuffEnd += RemoveAll;

            unit.GetComponent<BuffManager>().Add("passive.itemsReduceDamageReceived", passiveBuff);

            var team = unit.GetComponent<TeamComponent>().OurTeam;
            lastItem = item;
            foreach (var allUnit in team.UnitInstances)
            {
                if(allUnit==null) continue;
                var attackReceiveAttackComponent = allUnit.GetComponent<ReceiveAttackComponent>();
                // Removing before adding keeps each member at exactly one ModifyAttack
                // subscription when items are used on consecutive actions.
                attackReceiveAttackComponent.PostDefenseEvents -= ModifyAttack;
                attackReceiveAttackComponent.PostDefenseEvents += ModifyAttack;
            }
        }

        /// <summary>
        /// The parameter is the GameObject passed in when the buff ends, and it shadows the unit
        /// field inside this method.
        /// </summary>
        private void RemoveAll(GameObject unit)
        {
            unit.GetComponent<BuffManager>().Remove("passive.itemsReduceDamageReceived");
            var team = unit.GetComponent<TeamComponent>().OurTeam;
            foreach (var allUnit in team.UnitInstances)
            {
                if(allUnit==null) continue;
                var attackReceiveAttackComponent = allUnit.GetComponent<ReceiveAttackComponent>();
                attackReceiveAttackComponent.PostDefenseEvents -= ModifyAttack;
            }
        }

        private void ModifyAttack(Attack attack)
        {
            // For example, reductionAtMaxQuality 0.3 and an item at half of MAXQUALITY give a val
            // of 0.15, so each hit is multiplied by 0.85. A val of 1 removes the damage entirely.
            float val = reductionAtMaxQuality * lastItem.Quality / Item.MAXQUALITY;
            foreach (var hit in attack.Hits)
            {
               hit.Damage *= 1 - val;
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
            
        }
    }   
}
