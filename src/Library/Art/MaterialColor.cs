/*
 * Tints this object's own material instance with the configured color once on wake.
 */
using UnityEngine;

namespace Library.Art {
    public class MaterialColor : MonoBehaviour {

        [SerializeField] private Color color;

        void Awake() {
            GetComponent<Renderer>().material.color = color;
        }
    }

}
