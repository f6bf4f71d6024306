/*
 * Before stat scaling, appends one extra hit to every non-DoT attack the unit builds. The hit uses
 * the configured damage type and resource target. ApplyToUnit and RemoveFromUnit add and remove
 * ApplyToAttack on the attack factory's PreStatScalingEvents, and previews receive the hit too.
 */
using CombatSystem.Units.UnitComponents;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.PassiveEffects
{
    [CreateAssetMenu(menuName = "Combat/PassiveEffects/ExtraHitPassive")]
    public class ExtraHitPassive : PassiveEffect
    {
        /// <summary>
        /// Holds a flat amount, or with damageAsMultiplier a factor applied to the sum of the
        /// attack's hits.
        /// </summary>
        [SerializeField] public float damage;
        [SerializeField] private Attack.DamageType damageType;
        [SerializeField] private bool damageAsMultiplier;
        [SerializeField] private ResourceTarget resourceTarget;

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
            float dmg = damage;
            foreach (Attack a in attacks)
            {
                if (a.DoT)
                {
                    continue;
                }
                // The sum covers the hits present before the new one is added: hits of 10 and 30
                // with damage 0.25 give an extra hit of 10. In flat mode dmg never changes, so
                // every attack gets the same value.
                if (damageAsMultiplier)
                {
                    dmg = 0;
                    foreach (Attack.AttackHit hit in a.Hits)
                    {
                        dmg += hit.Damage;
                    }
                    dmg *= damage;
                }

                // Because this runs before stat scaling, the new hit is scaled along with the
                // attack's other hits.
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
