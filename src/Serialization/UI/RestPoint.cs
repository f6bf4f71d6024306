/*
 * Adds a rest entry to this object's interactable menu. The entry calls the party's Rest with 24,
 * then reloads the current scene.
 */
using Overworld.TopDownCharacterControls.Clickables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Serialization.UI
{
    public class RestPoint : MonoBehaviour
    {
        GameObject instance;


        private void Start()
        {
            CreateOverworldInteractableMenuOnClick createOverworldInteractableMenuOnClick = GetComponent<CreateOverworldInteractableMenuOnClick>();

            createOverworldInteractableMenuOnClick.Actions.Add(Rest);
            // The name is added right after its action, so both stay at the same index.
            createOverworldInteractableMenuOnClick.ButtonNames.Add("button.rest");
        }

        void Rest()
        {
            AdventureParty.PlayerParty.Instance.Rest(24);

            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
