/*
 * Builds stat buffs for a unit and scales their amount by its stats. CreateBuff fills count
 * identical buffs from its arguments and lets pre-scaling listeners edit them. It multiplies each
 * amount once for every stat flag set in scaling, lets post-scaling listeners see the result, then
 * fires a single creation event with this unit. Unlike heals, scaling changes the amount at once
 * instead of being stored as an exponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace CombatSystem.Units.UnitComponents
{
    public class StatBuffFactoryComponent : MonoBehaviour
    {
        private Action<List<StatBuff>> preStatScalingEvents = null;
        private Action<List<StatBuff>> postStatScalingEvents = null;

        private Action<GameObject> onBuffCreatedEvents = null;

        private StatsComponent stats;
        private HealthComponent health;
        private ManaComponent mana;

        public Action<List<StatBuff>> PreStatScalingEvents
        {
            get
            {
                return preStatScalingEvents;
            }

            set
            {
                preStatScalingEvents = value;
            }
        }
        public Action<List<StatBuff>> PostStatScalingEvents
        {
            get
            {
                return postStatScalingEvents;
            }

            set
            {
                postStatScalingEvents = value;
            }
        }
        public Action<GameObject> OnBuffCreatedEvents
        {
            get
            {
                return onBuffCreatedEvents;
            }

            set
            {
                onBuffCreatedEvents = value;
            }
        }

        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }

        /// <summary>
        /// Creates stat buffs and scales them by our stats
        /// </summary>
        /// <param name="count"> The amount of buffs to create</param>
        public List<StatBuff> CreateBuff(float buffAmount, int duration, Characters.Stats.Stat scaling, Characters.Stats.Stat statType
                                        , int count, Synthesis.Item sourceItem, Buff.MergeType mergeType
                                        , string buffNameKey, string buffDescriptionKey, bool cleansable, bool purgeable)
        {
            // statType chooses which stat the buff changes, while scaling is a bit mask of the
            // stats that strengthen it; the two are independent.
            List<StatBuff> buffs = new List<StatBuff>();

            for (int i = 0; i < count; i++)
            {
                StatBuff newBuff = new StatBuff();

                newBuff.Amount = buffAmount;
                newBuff.Duration = duration;
                newBuff.BuffMergeType = mergeType;
                newBuff.BuffNameKey = buffNameKey;
                newBuff.BuffDescriptionKey = buffDescriptionKey;
                newBuff.Source = gameObject;
                newBuff.SourceItem = sourceItem;
                newBuff.Stats = statType;
                newBuff.Cleanseable = cleansable;
                newBuff.Purgeable = purgeable;


                buffs.Add(newBuff);
            }

            // Runs before scaling, so amounts changed here are scaled too.
            PreStatScalingEvents?.Invoke(buffs);

            foreach (StatBuff buff in buffs)
            {

                // Each set flag multiplies Amount by 1.1 per 100 points of the stat and truncates
                // it to a whole number at once, so the flags compound in this order. For example,
                // Amount 10 with attack 100 becomes 11, then defense 50 multiplies by about 1.049
                // to 11.54, truncated to 11.
                if ((scaling & Characters.Stats.Stat.attack) != 0)
                {
                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, stats.UnitStats.Attack / 100f));
                }
                if ((scaling & Characters.Stats.Stat.defense) != 0)
                {
                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, stats.UnitStats.Defense / 100f));
                }
                if ((scaling & Characters.Stats.Stat.speed) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, stats.UnitStats.Speed / 100f));
                }
                if ((scaling & Characters.Stats.Stat.health) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, stats.UnitStats.Health / 100f));
                }
                if ((scaling & Characters.Stats.Stat.mana) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, stats.UnitStats.Mana / 100f));
                }

                if ((scaling & Characters.Stats.Stat.currentHealth) != 0)
                {

                    // Current and missing health and mana are read at creation time.
                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, health.CurrentHealth / 100f));
                }
                if ((scaling & Characters.Stats.Stat.currentMana) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, mana.CurrentMana / 100f));
                }
                if ((scaling & Characters.Stats.Stat.missingHealth) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, health.MissingHealth / 100f));
                }
                if ((scaling & Characters.Stats.Stat.missingMana) != 0)
                {

                    buff.Amount = (int)((buff.Amount) * Mathf.Pow(1.1f, mana.MissingMana / 100f));
                }

                if ((scaling & Characters.Stats.Stat.itemQuality) != 0 && sourceItem != null)
                {
                    // Quality is applied after every stat flag and is skipped without an item. Its
                    // result is truncated like the others, so small amounts can drop to 0.
                    buff.Amount = (int)(buff.Amount * sourceItem.QualityModifier);
                }
            }

            PostStatScalingEvents?.Invoke(buffs);

            // Fires once per call, not once per buff, and only after the post-scaling listeners.
            OnBuffCreatedEvents?.Invoke(gameObject);

            return buffs;
        }
    }
}
