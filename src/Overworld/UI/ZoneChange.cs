/*
 * Adds a menu entry that switches to scene and advances the clock by hourChange. It does so only
 * if unlockKey is already unlocked when Awake runs.
 */
using Overworld.TopDownCharacterControls.Clickables;
using Unlocks;
using UnityEngine;
using UnityEngine.Events;

namespace Overworld.UI
{
    public class ZoneChange : MonoBehaviour
    {
        [SerializeField] CreateOverworldInteractableMenuOnClick menu;

        [SerializeField] string buttonNameKey;
        [SerializeField] string unlockKey = "default";

        [SerializeField] string scene;
        [SerializeField] int hourChange;

        private void Awake()
        {
            if (!UnlockManager.Unlocked(unlockKey)) return;

            // The action and the name are added together so both sit at the same index.
            menu.Actions.Add(OnMenuClick);
            menu.ButtonNames.Add(buttonNameKey);
        }

        void OnMenuClick()
        {
            LevelSwitch.GoToLevel(scene, hourChange);
        }
    }
}
