using UnityEngine;

namespace Library.UI {
    /// <summary>
    /// Opens the pause menu on Escape or the level select screen on M, but only while no
    /// EscapeToBack panel is open, so a key press that closes a panel does not also open a menu.
    /// </summary>
    public class Pause : MonoBehaviour {

        [SerializeField] private GameObject pauseUIPrefab;
        private GameObject pauseUIInstance;

        [SerializeField] private GameObject levelSelectUIPrefab;
        private GameObject levelSelectInstance;

        private static int menusOpen;

        public static int MenusOpen { get => menusOpen; set => menusOpen = value; }

        private void Update() {
            if (EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.Escape)) {
                pauseUIInstance = Instantiate(pauseUIPrefab);
            }

            if(EscapeToBack.uis.Count == 0 && Input.GetKeyDown(KeyCode.M)) {
                levelSelectInstance = Instantiate(levelSelectUIPrefab);
            }
        }
    }

}
