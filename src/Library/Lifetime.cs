/*
 * Counts the serialized lifetime down in seconds each frame and destroys the object once it
 * reaches zero.
 */
using UnityEngine;

namespace Library {
    public class Lifetime : MonoBehaviour {

        [SerializeField] private float lifetime;

        private void Update() {
            lifetime -= Time.deltaTime;
            if (lifetime <= 0) {
                Destroy(gameObject);
            }
        }
    }

}
