/*
 * Shows the finished item and, on any key press, reloads the active scene to start over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Inventory.UI;

namespace Synthesis.Recipes.UI {
    public class FinalResultUI : MonoBehaviour {
        [SerializeField] ItemDetailUI detailUI;

        public void SetUI(Item finalItem) {
            detailUI.SetUI(finalItem);
        }

        private void Update() {
            if(Input.anyKeyDown) {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
