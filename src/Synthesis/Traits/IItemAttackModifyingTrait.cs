using System.Collections.Generic;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the attacks made with the item carrying it.
    /// </summary>
    public interface IItemAttackModifyingTrait
    {
        void ModifyAttacks(List<CombatSystem.Attack> attacks);
    }
}
