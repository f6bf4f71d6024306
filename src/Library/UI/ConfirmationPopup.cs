using System;
using UnityEngine;
using UnityEngine.UI;

namespace Library.UI {
    /// <summary>
    /// Shows a yes/no prompt whose text is an I2 localization term. Each button runs the caller's
    /// action and then destroys the popup.
    /// </summary>
    public class ConfirmationPopup : MonoBehaviour {

        [SerializeField] private Text textField;
        [SerializeField] private Button yesButton;
        [SerializeField] private Button noButton;

        private Action yesEvents;
        private Action noEvents;

        public Action YesEvents { get => yesEvents; set => yesEvents = value; }
        public Action NoEvents { get => noEvents; set => noEvents = value; }

        private void Start() {
            yesButton.onClick.AddListener(Yes);
            noButton.onClick.AddListener(No);
        }

        /// <summary>
        /// Handlers are appended, so the caller's action runs before DestroyObject, and calling
        /// SetUI twice stacks both sets of handlers.
        /// </summary>
        public void SetUI(string text, Action onYes, Action onNo) {
            textField.GetComponent<I2.Loc.Localize>().Term = text;
            YesEvents += onYes;
            YesEvents += DestroyObject;
            NoEvents += onNo;
            NoEvents += DestroyObject;
        }

        private void Yes() {
            YesEvents?.Invoke();
        }

        private void No() {
            NoEvents?.Invoke();
        }

        private void DestroyObject() {
            Destroy(gameObject);
        }
    }

}
