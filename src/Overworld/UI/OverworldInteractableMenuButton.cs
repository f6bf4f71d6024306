/*
 * Sets a button's localization term and adds the action as one more click listener, so repeated
 * calls stack listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Overworld.UI
{
    public class OverworldInteractableMenuButton : MonoBehaviour
    {
        [SerializeField] Button button;
        [SerializeField] I2.Loc.Localize text;

        public void SetUI(UnityAction action, string buttonName)
        {
            text.Term = buttonName;
            button.onClick.AddListener(action);
        }
    }
}
