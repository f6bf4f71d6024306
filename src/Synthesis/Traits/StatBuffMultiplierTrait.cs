using System.Collections.Generic;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using UnityEngine;

namespace Synthesis.Traits
{
    /// <summary>
    /// Multiplies the amount of every stat buff the item makes.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Traits/StatBuffMultiplierTrait")]
    public class StatBuffMultiplierTrait : Trait, IItemStatBuffModifyingTrait
    {
        [SerializeField] private float buffMultiplier = 1f;

        public void ModifyBuffs(List<StatBuff> buffs)
        {
            foreach (StatBuff buff in buffs)
            {
                buff.Amount *= buffMultiplier;
            }
        }
    }
}
