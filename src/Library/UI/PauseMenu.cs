using UnityEngine;
using UnityEngine.UI;
using GameTime.UI;
using GameTime;

namespace Library.UI {
    /// <summary>
    /// Wires the pause menu's buttons so that each one spawns its screen from a prefab when
    /// clicked: the inventory, party, status and map screens.
    /// </summary>
    public class PauseMenu : MonoBehaviour {

        [SerializeField] private Button inventoryButton;
        [SerializeField] private Button partyButton;
        [SerializeField] private Button statusButton;
        [SerializeField] private Button questsButton;
        [SerializeField] private Button mapButton;

        [SerializeField] private GameObject inventoryCanvasPrefab;
        private GameObject inventoryCanvasInstance;

        [SerializeField] private GameObject partyUIPrefab;
        private GameObject partyUIInstance;

        [SerializeField] private GameObject statusUIPrefab;
        private GameObject statusUIInstance;

        [SerializeField] private GameObject mapUIPrefab;
        private GameObject mapUIInstance;

        private void Awake() {
            inventoryButton.onClick.AddListener(() => {
                // The inventory canvas is created at the scene root. The party, status and map
                // screens are parented under this menu, so they are destroyed along with it.
                inventoryCanvasInstance = Instantiate(inventoryCanvasPrefab);
            });

            partyButton.onClick.AddListener(() => {
                partyUIInstance = Instantiate(partyUIPrefab, transform);
            });

            statusButton.onClick.AddListener(() => {
                statusUIInstance = Instantiate(statusUIPrefab, transform);
            });

            mapButton.onClick.AddListener(() => {
                mapUIInstance = Instantiate(mapUIPrefab, transform);
            });
        }
    }

}
