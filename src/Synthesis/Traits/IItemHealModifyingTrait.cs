using System.Collections.Generic;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the heals made with the item carrying it.
    /// </summary>
    public interface IItemHealModifyingTrait
    {
        void ModifyHeals(List<CombatSystem.Heal> heals);
    }
}
