/*
 * Overworld object that, when clicked in range, opens a new menu with one button per entry in
 * Actions and ButtonNames plus an exit button. It gives control back once the menu closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Overworld.UI;
using Library.UI;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class CreateOverworldInteractableMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        [SerializeField] GameObject menuPrefab;
        GameObject menuInstance;
        System.Action onDoneCallback;
        [SerializeField] float distance = 100000;
        public List<UnityAction> Actions { get => actions; set => actions = value; }
        List<UnityAction> actions = new List<UnityAction>();
        public List<string> ButtonNames { get => buttonNames; set => buttonNames = value; }
        List<string> buttonNames = new List<string>();

        //On Click, spawn menu UI, don't give control back to the player until it is destroyed.
        public bool Click(GameObject player, System.Action onDone)
        {
            if((player.transform.position - this.transform.position).sqrMagnitude < distance * distance)
            {
                menuInstance = Instantiate(menuPrefab);
                List<UnityAction> mergedActions = new List<UnityAction>();
                // Both lists gain one entry at the end, so the exit entry is always last, and the
                // lists keep equal length as long as Actions and ButtonNames match.
                mergedActions.AddRange(Actions);
                mergedActions.Add(ExitMenu);
                List<string> mergedButtons = new List<string>();
                mergedButtons.AddRange(ButtonNames);
                mergedButtons.Add("menu.exit");
                menuInstance.GetComponent<OverworldInteractableMenu>().SetUI(mergedActions, mergedButtons);
                menuInstance.GetComponent<EscapeToBack>().OnEscape += ExitMenu;
                onDoneCallback = onDone;
                
            }
            
            // Also true when a menu from an earlier click still exists, even if this click was out
            // of range.
            return menuInstance != null;
        }

        private void ExitMenu()
        {
            Destroy(menuInstance);
            // Cleared after the call so the callback fires only once. OnDestroy uses it to release
            // the player if this object is destroyed while a menu is open.
            onDoneCallback?.Invoke();
            onDoneCallback = null;
        }

        private void OnDestroy()
        {
            onDoneCallback?.Invoke();
        }

    }
}
