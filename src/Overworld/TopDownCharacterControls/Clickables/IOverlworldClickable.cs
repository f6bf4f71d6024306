using UnityEngine;

namespace Overworld.TopDownCharacterControls.Clickables
{
    /// <summary>
    /// Implemented by the overworld click handlers here, each gated by a distance check.
    /// </summary>
    public interface IOverlworldClickable
    {
        /// <summary>
        /// Handles the player's click; returns true if it took the click, then calls onDone when it gives control back
        /// </summary>
        bool Click(GameObject player, System.Action onDone);
    }
}
