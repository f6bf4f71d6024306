using UnityEngine;

namespace Library.Transforms {
    /// <summary>
    /// Keeps this object at the world offset from its target measured on wake; the target's
    /// rotation is not followed.
    /// </summary>
    public class FollowPosition : MonoBehaviour {

        [SerializeField] private Transform target;
        private Vector3 offset;

        private void Awake() {
            offset = transform.position - target.transform.position;
        }

        // Update is called once per frame
        void Update() {
            transform.position = target.transform.position + offset;
        }

    }

}
