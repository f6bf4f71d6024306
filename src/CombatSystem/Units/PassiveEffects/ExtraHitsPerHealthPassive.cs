/*
 * Before stat scaling, adds extra hits to each non-DoT attack. The number of hits is the source
 * unit's health, current or missing, divided by healthPerHit and truncated. Health is read from
 * the first attack's Source, so every attack in one call gets the same count. ApplyToUnit and
 * RemoveFromUnit add and remove the handler on the attack factory's PreStatScalingEvents.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ExtraHitsPerHealthPassive")]
    public class ExtraHitsPerHealthPassive : PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] private bool damageAsMultiplier;
        [SerializeField] private Attack.DamageType damageType;
        [SerializeField] private ResourceTarget resourceTarget;
        [SerializeField] private bool healthMissing;
        [SerializeField] private float healthPerHit;
        [SerializeField] private bool healthAsPercentage;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PreStatScalingEvents += ApplyToAttack;
        }

        public override void RemoveFromUnit(GameObject Unit)
        {
            AttackFactoryComponent afc = Unit.GetComponent<AttackFactoryComponent>();
            afc.PreStatScalingEvents -= ApplyToAttack;
        }

        private void ApplyToAttack(List<Attack> attacks, bool preview)
        {
            // Returns before attacks[0] is read, so an empty list is a no-op.
            if (attacks.Count == 0)
                return;

            HealthComponent hc = attacks[0].Source.GetComponent<HealthComponent>();
            // As a percentage, health is a fraction from 0 to 1: 30 of 120 gives 0.25.
            float health = healthAsPercentage ? ((float)hc.CurrentHealth / hc.CurrentMaxHealth) : hc.CurrentHealth;
            if (healthMissing)
            {
                // Missing health is the maximum minus current: 0.25 becomes 0.75, and 30 of 120
                // becomes 90.
                health = -health + (healthAsPercentage ? 1 : hc.CurrentMaxHealth);
            }
            // Truncated toward zero: 90 missing health with healthPerHit 40 gives 2 hits. Less
            // than one step of health gives none.
            int count = (int)(health / healthPerHit);

            float dmg = damage;
            foreach (Attack a in attacks)
            {
                if (a.DoT)
                {
                    continue;
                }
                // All the hits added to one attack share the same damage. In multiplier mode it's
                // based on the hits present before any are added.
                if (damageAsMultiplier)
                {
                    dmg = 0;
                    foreach (Attack.AttackHit hit in a.Hits)
                    {
                        dmg += hit.Damage;
                    }
                    dmg *= damage;
                }
                for(int i = 0; i < count; i++)
                {
                    Attack.AttackHit h = new Attack.AttackHit();
                    h.Damage = dmg;
                    h.DamageType = damageType;
                    h.ResourceTargetType = resourceTarget;
                    a.Hits.Add(h);
                }
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
