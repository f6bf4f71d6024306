using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// Multiplies the amount of every heal hit the item makes.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/HealMultiplierTrait")]
    public class HealMultiplierTrait : Trait, IItemHealModifyingTrait
    {
        [SerializeField] private float healMultiplier = 1f;

        public void ModifyHeals(List<CombatSystem.Heal> heals)
        {
            foreach (CombatSystem.Heal heal in heals)
            {
                foreach (CombatSystem.Heal.HealHit hit in heal.Hits)
                {
                    hit.Amount *= healMultiplier;
                }
            }
        }
    }
}
