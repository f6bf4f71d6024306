using System.Collections.Generic;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the heals made with the item carrying it.
    /// </summary>
    public interface IItemHealModifyingTrait
    {
        /// <summary>
        /// Changes the heals the item makes.
        /// </summary>
        void ModifyHeals(List<CombatSystem.Heal> heals);
    }
}
