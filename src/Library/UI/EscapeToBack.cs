using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

namespace Library.UI {

    /// <summary>
    /// Keeps a static stack of open UI panels so that Escape closes only the most recently enabled
    /// one. Closing runs OnEscape and then destroys or hides the panel at the end of the frame.
    /// </summary>
    public class EscapeToBack : MonoBehaviour {

        private Action onEscape;
        [SerializeField] private bool hide;
        /// <summary>
        /// Ordered by enable time, so the last entry is the panel that answers Escape; Pause reads
        /// the count to tell whether any panel is open.
        /// </summary>
        public static List<EscapeToBack> uis = new List<EscapeToBack>();

        public Action OnEscape { get => onEscape; set => onEscape = value; }
        public bool Hide { get => hide; set => hide = value; }

        #region Unity Methods

        private void OnEnable() {
            uis.Add(this);
        }

        private void Update() {
            if (Input.GetKeyDown(KeyCode.Escape) && uis[uis.Count - 1] == this) {
                Back();
            }
        }
        #endregion

        public void Back() {
            OnEscape?.Invoke();
            DefaultEscape();
        }

        private void DefaultEscape() {
            if (!Hide) {
                // Waiting for the end of the frame keeps the panel in uis while other scripts run
                // Update, so Pause does not react to the same Escape press.
                StartCoroutine(WaitTillEnd(() => {
                    Destroy(this.gameObject);
                }));
            } else {
                StartCoroutine(WaitTillEnd(() => {
                    gameObject.SetActive(false);
                    // Deactivating an object does not call OnDestroy, so it is called here to
                    // leave the stack; OnEnable adds the panel again if it is shown later.
                    OnDestroy();
                }));
            }
        }

        private IEnumerator WaitTillEnd(Action action) {
            yield return new WaitForEndOfFrame();
            action.Invoke();
        }

        private void OnDestroy() {
            uis.Remove(this);
        }
    }

}
