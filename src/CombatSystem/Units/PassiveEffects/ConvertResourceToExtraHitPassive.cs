/*
 * Before stat scaling, spends health or mana from the owning unit to append one extra hit to each
 * non-DoT attack the unit builds. The cost is paid only if the unit can afford it. ApplyToUnit
 * stores the unit and subscribes ApplyToAttack to the attack factory's PreStatScalingEvents, and
 * RemoveFromUnit unsubscribes it. The extra hit deals a flat amount or a fraction of the attack's
 * existing hits, with the configured damage type and resource target.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ConvertResourceToExtraHitPassive")]
    public class ConvertResourceToExtraHitPassive : PassiveEffect
    {
        [SerializeField] public float damage;
        [SerializeField] private Attack.DamageType damageType;
        [SerializeField] private bool damageAsMultiplier;
        [SerializeField] private ResourceTarget resourceTarget;

        [SerializeField] private ResourceTarget resourceCost;
        [SerializeField] private float cost;
        [SerializeField] private bool costAsMultiplier;

        /// <summary>
        /// Set by ApplyToUnit and read on every ApplyToAttack. The asset keeps only the last unit
        /// it was applied to.
        /// </summary>
        private GameObject Unit;

        public override void ApplyToUnit(GameObject Unit, Synthesis.Item item = null)
        {
            this.Unit = Unit;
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

            // These stay zero when resourceCost is neither Health nor Mana, so the check below
            // returns early for any non-negative cost.
            float resourceAmount = 0;
            float resourceMax = 0;

            if(resourceCost == ResourceTarget.Health)
            {
                HealthComponent hc = Unit.GetComponent<HealthComponent>();
                resourceAmount = hc.CurrentHealth;
                resourceMax = hc.CurrentMaxHealth;
            }
            if(resourceCost == ResourceTarget.Mana)
            {
                ManaComponent mc = Unit.GetComponent<ManaComponent>();
                resourceAmount = mc.CurrentMana;
                resourceMax = mc.CurrentMaxMana;
            }

            // With costAsMultiplier the cost is a fraction of the maximum: a cost of 0.25 against
            // 200 max mana gives 50.
            float costAmount = cost;
            if (costAsMultiplier)
                costAmount *= resourceMax;

            // The unit must hold strictly more than the truncated cost, so paying can never bring
            // it to zero: 50 mana against a cost of 50 returns here. A list made only of DoT
            // attacks returns as well, and so does an empty list, since TrueForAll is true for it.
            if (resourceAmount <= (int)costAmount || attacks.TrueForAll(a => a.DoT))
                return;

            // A preview passes the same check and gets the extra hits below, but nothing is
            // deducted.
            if (resourceCost == ResourceTarget.Health && !preview)
            {
                HealthComponent hc = Unit.GetComponent<HealthComponent>();
                hc.CurrentHealth -= (int)costAmount;
            }
            if (resourceCost == ResourceTarget.Mana && !preview)
            {
                ManaComponent mc = Unit.GetComponent<ManaComponent>();
                mc.CurrentMana -= (int)costAmount;
            }

            // Actually do stuff
            float dmg = damage;
            foreach (Attack a in attacks)
            {
                if (a.DoT)
                {
                    continue;
                }
                // In multiplier mode dmg is recomputed for each attack: hits summing to 40 with
                // damage 0.5 give a 20 extra hit. Otherwise every attack gets the flat damage.
                if (damageAsMultiplier)
                {
                    dmg = 0;
                    foreach (Attack.AttackHit hit in a.Hits)
                    {
                        dmg += hit.Damage;
                    }
                    dmg *= damage;
                }

                Attack.AttackHit h = new Attack.AttackHit();
                h.Damage = dmg;
                h.DamageType = damageType;
                h.ResourceTargetType = resourceTarget;
                a.Hits.Add(h);
            }
        }

        public override void ApplyItemBuff(Synthesis.Item Item)
        {
        }
    }
}
