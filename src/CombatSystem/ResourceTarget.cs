using System;

namespace CombatSystem
{
    /// <summary>
    /// Which resource an attack or heal acts on.
    /// </summary>
    [Flags]
    public enum ResourceTarget
    {
        /// <summary>
        /// Powers of two, so Health | Mana targets both resources at once.
        /// </summary>
        Health = 1,
        Mana = 2,
    }
}
