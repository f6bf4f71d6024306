/*
 * Hides the Renderer on the same object when it wakes, leaving the object itself active.
 */
using UnityEngine;

namespace Library.Art {
    public class DisableRendererOnAwake : MonoBehaviour {
        void Awake() {
            GetComponent<Renderer>().enabled = false;
        }
    }

}
