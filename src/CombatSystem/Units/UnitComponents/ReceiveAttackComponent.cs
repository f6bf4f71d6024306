/*
 * Applies an incoming attack in fixed stages: pre-defense listeners, the defense modifier,
 * post-defense listeners and redirect listeners. Damage is then applied to health with floating
 * text, and the received callbacks run last. Every listener stage runs before any damage lands, so
 * listeners can still change the hits.
 */
using UnityEngine;
using CombatSystem.UI;
using System;

namespace CombatSystem.Units.UnitComponents
{
    public class ReceiveAttackComponent : MonoBehaviour
    {
        private HealthComponent health;
        private StatsComponent stats;


        private Action<Attack> preDefenseEvents = null;
        private Action<Attack> postDefenseEvents = null;

        private Action<Attack> redirectEvents = null;

        private Action<GameObject> onAttackReceivedEvents = null;


        public Action<Attack> PreDefenseEvents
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
        public Action<Attack> PostDefenseEvents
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
        public Action<Attack> RedirectEvents
        {
            get
            {
                return redirectEvents;
            }

            set
            {
                redirectEvents = value;
            }
        }

        public Action<GameObject> OnAttackReceivedEvents
        {
            get
            {
                return onAttackReceivedEvents;
            }

            set
            {
                onAttackReceivedEvents = value;
            }
        }

        private void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
        }

        /// <summary>
        /// Receives an attack and applies defensive modifiers
        /// </summary>
        /// <param name="attack"> The attack</param>
        public void ReceiveAttack(Attack attack)
        {
            PreDefenseEvents?.Invoke(attack);


            foreach (Attack.AttackHit attackHit in attack.Hits)
            {
                if (attackHit.DamageType == Attack.DamageType.Physical
                    || attackHit.DamageType == Attack.DamageType.Fire
                    || attackHit.DamageType == Attack.DamageType.Water)
                {
                    // Only physical, fire and water hits are reduced by defense; other types skip
                    // it.
                    attackHit.MultiplyingExponent -= stats.UnitStats.Defense / 100f;
                }
                
            }

            PostDefenseEvents?.Invoke(attack);

            RedirectEvents?.Invoke(attack);

            Vector3 offset = Vector3.zero;
            // Calculates damage we'll take and subtracts from our health
            foreach (Attack.AttackHit attackHit in attack.Hits)
            {
                // Damage is scaled by 1.5 per point of exponent. For example, Damage 20 with
                // defense 50 and no other terms gives exponent -0.5, and 20 / 1.2247 ≈ 16.3,
                // applied as 16.
                attackHit.Damage *= Mathf.Pow(1.5f, attackHit.MultiplyingExponent);

                // Damage always at least 1
                attackHit.Damage = Mathf.Max(1, attackHit.Damage);
                // Capping at Int32.MaxValue keeps the int cast below in range, and with the floor
                // of 1 every hit costs at least one health.
                if (attackHit.Damage > Int32.MaxValue)
                {
                    attackHit.Damage = Int32.MaxValue;
                }

                health.CurrentHealth -= (int)attackHit.Damage;
                if (attackHit.DamageType == Attack.DamageType.Physical)
                {
                    // Text appears only for the three listed types, but the offset below still
                    // rises for every hit.
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)attackHit.Damage).ToString() + " HP", Color.white);
                }
                if (attackHit.DamageType == Attack.DamageType.Fire)
                {
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)attackHit.Damage).ToString() + " HP", Color.red + Color.yellow);
                }
                if (attackHit.DamageType == Attack.DamageType.Water)
                {
                    FloatingCombatTextMaker.Instance.MakeText(transform.position + offset, "-" + ((int)attackHit.Damage).ToString() + " HP", Color.blue);
                }
                // Each hit's text stacks 0.8 units above the previous one.
                offset += Vector3.up * 0.8f;
            }

            OnAttackReceivedEvents?.Invoke(gameObject);
            // Fires after all hits land, even if health reached zero on the way and death
            // listeners have already run.
            attack.OnAttackReceived?.Invoke(gameObject, attack);
        }
    }
}
