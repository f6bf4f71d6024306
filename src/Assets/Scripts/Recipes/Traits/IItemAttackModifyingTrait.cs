using System.Collections.Generic;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the attacks made with the item carrying it.
    /// </summary>
    public interface IItemAttackModifyingTrait
    {
        /// <summary>
        /// Changes the attacks the item makes.
        /// </summary>
        void ModifyAttacks(List<CombatSystem.Attack> attacks);
    }
}
