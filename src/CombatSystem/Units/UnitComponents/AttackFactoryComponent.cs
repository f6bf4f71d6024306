/*
 * Builds attacks for the unit it sits on and scales them by its stats. A caller gives either one
 * hit template to repeat or a list of hits, plus a set of stat flags; each of attackCount attacks
 * gets fresh copies of the hits. Pre-scaling listeners may change the attacks, then each flagged
 * stat adds its value divided by 100 to every hit's multiplier and item quality scales base
 * damage, then post-scaling listeners run, and end-of-attack listeners fire unless this is a
 * preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Synthesis;
using static Characters.Stats;

namespace CombatSystem.Units.UnitComponents
{
    public class AttackFactoryComponent : MonoBehaviour
    {
        Action<List<Attack>, bool> preStatScalingEvents;
        public Action<List<Attack>, bool> PreStatScalingEvents { get { return preStatScalingEvents; } set { preStatScalingEvents = value; } }
        Action<List<Attack>, bool> postStatScalingEvents;
        public Action<List<Attack>, bool> PostStatScalingEvents { get { return postStatScalingEvents; } set { postStatScalingEvents = value; } }

        Action<GameObject> onAttackEndEvents;
        public Action<GameObject> OnAttackEndEvents { get { return onAttackEndEvents; } set { onAttackEndEvents = value; } }

        StatsComponent stats;
        HealthComponent health;
        ManaComponent mana;

        /// <summary>
        /// Caches sibling components for the scaling steps; a flagged stat whose component is
        /// missing throws.
        /// </summary>
        void Awake()
        {
            stats = GetComponent<StatsComponent>();
            health = GetComponent<HealthComponent>();
            mana = GetComponent<ManaComponent>();
        }

        //first create normal attack
        public List<Attack> CreateAttack(float baseDamageRatio, Attack.DamageType damageType, Stat scaling, int attackCount, int hitCount, ResourceTarget resourceTargetType, Item sourceItem, bool DoT = false, bool preview = false)
        {
            // The same AttackHit object is added hitCount times, but the other overload copies
            // each entry into a new hit, so the attacks do not share it.
            Attack.AttackHit attackHit = new Attack.AttackHit();
            attackHit.Damage = baseDamageRatio;
            attackHit.DamageType = damageType;
            attackHit.ResourceTargetType = resourceTargetType;
            List<Attack.AttackHit> attackHits = new List<Attack.AttackHit>();
            for (int i = 0; i < hitCount; i++)
                attackHits.Add(attackHit);

            // With hitCount 0 the attacks have no hits; with attackCount 0 the list is empty, yet
            // the listeners still run.
            return CreateAttack(attackHits, scaling, attackCount, sourceItem, DoT, preview);
        }

        public List<Attack> CreateAttack(List<Attack.AttackHit> attackHits, Stat scaling, int attackCount, Item sourceItem, bool DoT, bool preview = false)
        {
            List<Attack> attacks = new List<Attack>();
            for (int i = 0; i < attackCount; i++)
            {
                Attack attack = new Attack();
                for (int j = 0; j < attackHits.Count; j++)
                {
                    // Only Damage, DamageType and ResourceTargetType are copied;
                    // MultiplyingExponent starts at 0 in every new hit.
                    attack.Hits.Add(new Attack.AttackHit());
                    attack.Hits[j].Damage = attackHits[j].Damage;
                    attack.Hits[j].DamageType = attackHits[j].DamageType;
                    attack.Hits[j].ResourceTargetType = attackHits[j].ResourceTargetType;
                }
                attack.Source = gameObject;
                attack.DoT = DoT;
                attack.SourceItem = sourceItem;
                attacks.Add(attack);
            }

            // Pre-scaling listeners see unscaled hits, and whatever they add to a multiplier is
            // kept, because the steps below use +=.
            if (PreStatScalingEvents != null)
                PreStatScalingEvents(attacks, preview);

            foreach (Attack attack in attacks)
            {
                // Flags are tested bit by bit, so several stats add up. Example:
                // attack|missingHealth with Attack 50 and MissingHealth 30 give each hit a
                // multiplier of 0.5 + 0.3 = 0.8.
                if ((scaling & Stat.attack) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += stats.UnitStats.Attack / 100f;
                }

                if ((scaling & Stat.defense) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += stats.UnitStats.Defense / 100f;
                }

                if ((scaling & Stat.speed) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += stats.UnitStats.Speed / 100f;
                }

                if ((scaling & Stat.health) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += stats.UnitStats.Health / 100f;
                }

                if ((scaling & Stat.mana) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += stats.UnitStats.Mana / 100f;
                }

                if ((scaling & Stat.currentHealth) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += health.CurrentHealth / 100f;
                }

                if ((scaling & Stat.currentMana) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += mana.CurrentMana / 100f;
                }

                if ((scaling & Stat.missingHealth) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += health.MissingHealth / 100f;
                }

                if ((scaling & Stat.missingMana) != 0)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.MultiplyingExponent += mana.MissingMana / 100f;
                }

                // Item quality multiplies base damage, not the multiplier, and is skipped when no
                // item is given.
                if ((scaling & Stat.itemQuality) != 0 && sourceItem != null)
                {
                    foreach (Attack.AttackHit hit in attack.Hits)
                        hit.Damage *= sourceItem.QualityModifier;
                }
            }

            // Post-scaling listeners see the final values and are passed the preview flag.
            if (PostStatScalingEvents != null)
                PostStatScalingEvents(attacks, preview);

            // End events are the only step skipped for previews, so a preview still runs both sets
            // of scaling events.
            if (OnAttackEndEvents != null && !preview)
                OnAttackEndEvents(gameObject);

            return attacks;
        }
    }
}
