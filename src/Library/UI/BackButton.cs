using UnityEngine;
using UnityEngine.UI;

namespace Library.UI {
    /// <summary>
    /// Closes a target UI object when the button on this object is clicked.
    /// </summary>
    public class BackButton : MonoBehaviour {

        [SerializeField] private GameObject uiToClose;

        private Button button;

        private void Awake() {
            button = GetComponent<Button>();
            button.onClick.AddListener(Close);
        }

        private void Update() {

        }

        private void Close() {
            // A target with EscapeToBack is closed through Back, so its callbacks run and it
            // leaves the escape stack; any other target is destroyed directly.
            EscapeToBack closer = uiToClose.GetComponent<EscapeToBack>();
            if(closer == null) {
                Destroy(uiToClose);
            } else {
                closer.Back();
            }
        }
    }

}
