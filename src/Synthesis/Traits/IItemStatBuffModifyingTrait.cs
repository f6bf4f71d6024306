using System.Collections.Generic;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;

namespace Synthesis.Traits
{
    /// <summary>
    /// A trait that changes the stat buffs made with the item carrying it.
    /// </summary>
    public interface IItemStatBuffModifyingTrait
    {
        void ModifyBuffs(List<StatBuff> buffs);
    }
}
