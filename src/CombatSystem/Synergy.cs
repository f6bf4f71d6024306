using System;

namespace CombatSystem
{
    /// <summary>
    /// The synergy flags a team holds, which some effects require.
    /// </summary>
    [Flags]
    public enum Synergy
    {
        /// <summary>
        /// Powers of two, so a team can hold several synergies combined in one mask.
        /// </summary>
        First = 1,
        Second = 2,
        Third = 4,
        Fourth = 8,
    }
}
