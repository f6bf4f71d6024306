/*
 * Opens a new menu when clicked in range, and calls back when that menu reports escape.
 */
using UnityEngine;

namespace Overworld.TopDownCharacterControls.Clickables
{
    public class OpenCloseMenuOnClick : MonoBehaviour, IOverlworldClickable
    {
        [SerializeField] GameObject menuPrefab;
        GameObject menuInstance;
        System.Action whenDoneCallback;
        [SerializeField] float distance = 100000;
        //On Click, spawn menu UI, don't give control back to the player until it is destroyed.
        public bool Click(GameObject player, System.Action onDone)
        {
            if ((player.transform.position - this.transform.position).sqrMagnitude < distance * distance)
            {
                menuInstance = Instantiate(menuPrefab);
                // The lambda reads the field when escape happens, so assigning the callback on the
                // next line still works.
                menuInstance.GetComponent<Library.UI.EscapeToBack>().OnEscape += () => whenDoneCallback.Invoke();
                whenDoneCallback = onDone;
            }
           
            
            // Also true when a menu from an earlier click still exists, even if this click was out
            // of range.
            return menuInstance != null;
        }

    }
}
