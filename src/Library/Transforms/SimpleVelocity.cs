using UnityEngine;

namespace Library.Transforms {
    /// <summary>
    /// Gives the Rigidbody a fixed velocity once on wake, and physics may change it afterwards.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class SimpleVelocity : MonoBehaviour {

        [SerializeField] private Vector3 velocity;

        private void Awake() {
            GetComponent<Rigidbody>().velocity = velocity;
        }

    }

}
