using UnityEngine;

namespace Library.Transforms {
    /// <summary>
    /// Holds this object's world rotation at its value on wake.
    /// </summary>
    public class KeepWorldRotation : MonoBehaviour {

        private Quaternion StartRotation;

        void Awake() {
            StartRotation = transform.rotation;
        }

        /// <summary>
        /// LateUpdate runs after Update, so rotation inherited from a turning parent this frame is
        /// undone.
        /// </summary>
        void LateUpdate() {
            transform.rotation = StartRotation;
        }

    }

}
