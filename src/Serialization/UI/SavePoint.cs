/*
 * Adds save and load entries to this object's interactable menu. Each entry opens a new
 * SaveLoadGameUI panel in the matching mode.
 */
using Overworld.TopDownCharacterControls.Clickables;
using UnityEngine;
using UnityEngine.Events;

namespace Serialization.UI
{
    public class SavePoint : MonoBehaviour
    {
        [SerializeField] GameObject uiPrefab;

        GameObject instance;

        private void Start()
        {
            CreateOverworldInteractableMenuOnClick createOverworldInteractableMenuOnClick = GetComponent<CreateOverworldInteractableMenuOnClick>();

            // Both actions are added before both names, in the same order. Save and "button.save"
            // share one index, and Load and "button.load" share the next.
            createOverworldInteractableMenuOnClick.Actions.Add(Save);
            createOverworldInteractableMenuOnClick.Actions.Add(Load);
            createOverworldInteractableMenuOnClick.ButtonNames.Add("button.save");
            createOverworldInteractableMenuOnClick.ButtonNames.Add("button.load");
        }

        void Save()
        {
            instance = Instantiate(uiPrefab);
            instance.GetComponent<SaveLoadGameUI>().SetUI(true);
        }
        void Load()
        {
            instance = Instantiate(uiPrefab);
            instance.GetComponent<SaveLoadGameUI>().SetUI(false);
        }
    }
}
