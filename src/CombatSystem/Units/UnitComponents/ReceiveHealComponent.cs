/*
 * Applies an incoming heal to a unit's health, its mana or both, after pre- and post-defense
 * listeners have had a chance to change it. Healing a dead unit goes through the health setter,
 * which PlayerDeathComponent watches to revive it.
 */
using UnityEngine;
using CombatSystem.UI;
using System;

namespace CombatSystem.Units.UnitComponents
{
    public class ReceiveHealComponent : MonoBehaviour
    {
        private HealthComponent health;
        private ManaComponent mana;
        private StatsComponent stats;


        private Action<Heal> preDefenseEvents = null;
        private Action<Heal> postDefenseEvents = null;

        public Action<Heal> PreDefenseEvents
        {
            get
            {
                return preDefenseEvents;
            }

            set
            {
                preDefenseEvents = value;
            }
        }
        public Action<Heal> PostDefenseEvents
        {
            get
            {
                return postDefenseEvents;
            }

            set
            {
                postDefenseEvents = value;
            }
        }

        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }

        /// <summary>
        /// Receives an heal and applies defensive modifiers
        /// </summary>
        /// <param name="heal"> The heal</param>
        public void ReceiveHeal(Heal heal)
        {
            // Dead units only accept heals flagged TargetsDead.
            if (!heal.TargetsDead && GetComponent<HealthComponent>().Dead)
            {
                return;
            }
            PreDefenseEvents?.Invoke(heal);
            PostDefenseEvents?.Invoke(heal);

            // Calculates heal we'll take and adds it to our health or mana
            foreach (Heal.HealHit healHit in heal.Hits)
            {
                // The exponent built up by HealFactoryComponent becomes a factor of 1.24 per
                // point; an exponent of 0 leaves Amount unchanged.
                healHit.Amount *= Mathf.Pow(1.24f, healHit.MultiplyingExponent);

                // Heal always at least 1
                healHit.Amount = Mathf.Max(1, healHit.Amount);

                // The target is a bit mask, so with both bits set the same amount goes to health
                // and to mana.
                if ((healHit.resourceTarget & ResourceTarget.Health) != 0)
                {
                    health.CurrentHealth += (int)healHit.Amount;
                }
                if ((healHit.resourceTarget & ResourceTarget.Mana) != 0)
                {
                    mana.CurrentMana += (int)healHit.Amount;
                }
            }
            heal.OnHealReceived?.Invoke(gameObject, heal);
        }
    }
}
