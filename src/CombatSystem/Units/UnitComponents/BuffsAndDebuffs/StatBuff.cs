/*
 * Buff that raises or lowers a set of unit stats by a flat amount while it lasts. Apply puts it in
 * the target's BuffManager, Add writes the amount into the target's StatsComponent and hooks
 * Remove into OnBuffEnd, and Remove subtracts the same amount and deletes the BuffManager entry.
 * Merge lifts the old contribution out, combines the amounts and writes the new one back.
 */
using System;
using CombatSystem.Units.UnitComponents;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using static Characters.Stats;
using Synthesis;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents.BuffsAndDebuffs
{
    public class StatBuff : Buff
    {
        /// <summary>
        /// Flags value: every stat whose bit is set is changed, so attack combined with speed
        /// changes both.
        /// </summary>
        private Stat stats;
        private float amount;
        [NonSerialized] public GameObject Source;
        [NonSerialized] public Item SourceItem;

        public Stat Stats { get => stats; set => stats = value; }
        public float Amount { get => amount; set => amount = value; }

        public override string BuffDescription
        {
            get
            {
                return string.Format(Library.Localization.GlobalLocalize.Localize(BuffDescriptionKey), Amount);
            }
        }

        public override void Apply(GameObject source, GameObject target)
        {
            // The source argument is not used here; only the target's BuffManager receives the
            // buff.
            target.GetComponent<BuffManager>().Add(BuffNameKey, this);
        }

        public override void Add(GameObject target)
        {
            StatsComponent statsComponent = target.GetComponent<StatsComponent>();
            AddStats(statsComponent);

            OnBuffEnd += Remove;

            base.Add(target);
        }

        public override void Remove(GameObject target)
        {
            StatsComponent statsComponent = target.GetComponent<StatsComponent>();

            RemoveStats(statsComponent);

            OnBuffEnd -= Remove;
            target.GetComponent<BuffManager>().Remove(BuffNameKey);
        }

        private void AddStats(StatsComponent stats)
        {
            // Amount is truncated toward zero for each stat, so 2.7 adds 2 and -1.5 adds -1.
            if ((this.stats & Stat.attack) != 0)
            {
                stats.UnitStats.Attack += (int)Amount;
            }
            if ((this.stats & Stat.defense) != 0)
            {
                stats.UnitStats.Defense += (int)Amount;
            }
            if ((this.stats & Stat.speed) != 0)
            {
                stats.UnitStats.Speed += (int)Amount;
            }
            if ((this.stats & Stat.health) != 0)
            {
                stats.UnitStats.Health += (int)Amount;
            }
            if ((this.stats & Stat.mana) != 0)
            {
                stats.UnitStats.Mana += (int)Amount;
            }
        }

        private void RemoveStats(StatsComponent stats)
        {
            // Must subtract exactly what AddStats added, so Amount has to hold the same value
            // between the two calls; Merge keeps this by removing before it changes Amount.
            if ((this.stats & Stat.attack) != 0)
            {
                stats.UnitStats.Attack -= (int)Amount;
            }
            if ((this.stats & Stat.defense) != 0)
            {
                stats.UnitStats.Defense -= (int)Amount;
            }
            if ((this.stats & Stat.speed) != 0)
            {
                stats.UnitStats.Speed -= (int)Amount;
            }
            if ((this.stats & Stat.health) != 0)
            {
                stats.UnitStats.Health -= (int)Amount;
            }
            if ((this.stats & Stat.mana) != 0)
            {
                stats.UnitStats.Mana -= (int)Amount;
            }
        }

        public override void Merge(Buff newBuff, GameObject target)
        {
            base.Merge(newBuff, target);
            
            if ((BuffMergeType & MergeType.Ignore) != 0)
            {
                return;
            }
            
            StatBuff statBuff = newBuff as StatBuff;
            StatsComponent statsComponent = target.GetComponent<StatsComponent>();
            // Example: Amount 5 merged with 3 under Stack removes 5, sets Amount to 8 and adds 8,
            // a net rise of 3; under TakeHighest the result is 5, so the stats end as they were.
            RemoveStats(statsComponent);
            Debug.Log(Amount);
            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                Amount += statBuff.Amount;
            }
            if ((BuffMergeType & MergeType.TakeHighest) != 0)
            {
                Amount = Mathf.Max(Amount, statBuff.Amount);
            }
            if ((BuffMergeType & MergeType.TakeLowest) != 0)
            {
                Amount = Mathf.Min(Amount, statBuff.Amount);
            }
            AddStats(statsComponent);

        }
    }

}
