using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.Units.ActionEffects
{
    /// <summary>
    /// One effect of an action (damage, heal, buff, ...), run as a coroutine when a unit acts.
    /// </summary>
    public interface IActionEffect
    {
        /// <summary>
        /// Runs the effect on its targets and calls <paramref name="OnComplete"/> once when it is done.
        /// </summary>
        /// <param name="Source"> The unit that acts.</param>
        /// <param name="PrimaryTarget"> The chosen target.</param>
        /// <param name="SecondaryTargets"> The other targets the restriction covers.</param>
        /// <param name="OnComplete"> Called once when the effect is done.</param>
        /// <param name="sourceItem"> The item used, or null for a skill.</param>
        IEnumerator Action(GameObject Source, GameObject PrimaryTarget, List<GameObject> SecondaryTargets, System.Action OnComplete, Synthesis.Item sourceItem);
    }
}
