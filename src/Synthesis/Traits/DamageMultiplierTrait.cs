using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// Multiplies the damage of every hit the item makes.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/DamageMultiplierTrait")]
    public class DamageMultiplierTrait : Trait, IItemAttackModifyingTrait
    {
        [SerializeField] private float damageMultiplier = 1f;

        public void ModifyAttacks(List<CombatSystem.Attack> attacks)
        {
            foreach (CombatSystem.Attack attack in attacks)
            {
                foreach (CombatSystem.Attack.AttackHit hit in attack.Hits)
                {
                    hit.Damage *= damageMultiplier;
                }
            }
        }
    }
}
