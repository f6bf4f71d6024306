/*
 * Builds heals for a unit and scales them by its stats. CreateHeal makes count heals of hitCount
 * hits each and lets pre-scaling listeners edit them. It then adds stat-based terms to each hit's
 * exponent and lets post-scaling listeners see the result. The exponent only becomes an amount
 * later, in ReceiveHealComponent, as Amount times 1.24 to that exponent. Awake caches the stats,
 * health and mana components that the scaling reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class HealFactoryComponent : MonoBehaviour
    {
        private Action<List<Heal>> preStatScalingEvents = null;
        private Action<List<Heal>> postStatScalingEvents = null;

        private StatsComponent stats;
        private HealthComponent health;
        private ManaComponent mana;

        public Action<List<Heal>> PreStatScalingEvents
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
        public Action<List<Heal>> PostStatScalingEvents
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

        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }

        /// <summary>
        /// scaling is a bit mask, and every set flag adds its stat divided by 100 to every hit. For
        /// example, attack 50 plus missingHealth 30 adds 0.8, so a hit of Amount 10 later heals 10
        /// × 1.24^0.8 ≈ 11.9, applied as 11. A count of zero still passes an empty list to both
        /// event slots.
        /// </summary>
        public List<Heal> CreateHeal(float baseHealRatio, ResourceTarget resourceTarget, Characters.Stats.Stat scaling
                                    , int count, int hitCount, Synthesis.Item sourceItem, bool targetsDead)
        {
            List<Heal> heals = new List<Heal>();

            for(int i = 0; i < count; i++)
            {
                Heal newHeal = new Heal();
                for (int j = 0; j < hitCount; j++)
                {
                    newHeal.Hits.Add(new Heal.HealHit());
                    // Each hit starts with the same base ratio and resource target.
                    newHeal.Hits[j].Amount = baseHealRatio;
                    newHeal.Hits[j].resourceTarget = resourceTarget;
                }
                newHeal.Source = gameObject;
                newHeal.SourceItem = sourceItem;
                newHeal.TargetsDead = targetsDead;
                heals.Add(newHeal);
            }
            

            // Runs before scaling, so Amounts or hits that listeners change here are scaled along
            // with the rest.
            PreStatScalingEvents?.Invoke(heals);

            foreach (Heal heal in heals)
            {
                if ((scaling & Characters.Stats.Stat.attack) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Attack / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.defense) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Defense / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.speed) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Speed / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.health) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Health / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.mana) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += stats.UnitStats.Mana / 100f;
                    }
                }


                // Current and missing health and mana are read live at creation time, not when the
                // heal lands.
                if ((scaling & Characters.Stats.Stat.currentHealth) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += health.CurrentHealth / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.currentMana) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += mana.CurrentMana / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.missingHealth) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += health.MissingHealth / 100f;
                    }
                }
                if ((scaling & Characters.Stats.Stat.missingMana) != 0)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.MultiplyingExponent += mana.MissingMana / 100f;
                    }
                }



                // Item quality multiplies Amount directly instead of adding to the exponent. It is
                // skipped when no item is given.
                if ((scaling & Characters.Stats.Stat.itemQuality) != 0 && sourceItem != null)
                {
                    foreach (Heal.HealHit hit in heal.Hits)
                    {
                        hit.Amount *= sourceItem.QualityModifier;
                    }
                }
            }

            // Listeners here see the final exponents of the heals that are returned to the caller.
            PostStatScalingEvents?.Invoke(heals);

            return heals;
        }
    }
}
