/*
 * Spawns one button per name and pairs actions[i] with buttonNames[i]. actions needs at least as
 * many entries as there are names, and buttons from earlier calls stay in place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Overworld.UI
{
    public class OverworldInteractableMenu : MonoBehaviour
    {
        [SerializeField] GameObject buttonPrefab;
        [SerializeField] Transform buttonParent;

        public void SetUI(List<UnityAction> actions, List<string> buttonNames)
        {
            for (int i = 0; i < buttonNames.Count; i++)
            {
                GameObject button = Instantiate(buttonPrefab, buttonParent);
                button.GetComponent<OverworldInteractableMenuButton>().SetUI(actions[i], buttonNames[i]);
            }
        }
    }
}
