using UnityEngine;

namespace Library.Art {
    /// <summary>
    /// Pulses a renderer's color between two colors, each half of the cycle lasting
    /// interpolateTimer seconds.
    /// </summary>
    public class MaterialColorWithFlash : MonoBehaviour {

        [SerializeField] private Color color;
        [SerializeField] private Color flashColor;
        /// <summary>
        /// Time taken to interpolate from one color to the other
        /// </summary>
        [SerializeField] private float interpolateTimer;

        private float timer;

        public Color Color { get => color; set => color = value; }
        public Color FlashColor { get => flashColor; set => flashColor = value; }

        void Awake() {
            GetComponent<Renderer>().material.color = Color;
        }

        // Update is called once per frame
        void Update() {
            timer += Time.deltaTime;
            Color a = Color;
            Color b = FlashColor;
            // Example: with interpolateTimer 0.5 and timer 0.75, the timer is in the second half,
            // so the blend runs from the flash color back toward the base color and is halfway, at
            // 0.25/0.5.
            if(timer % (interpolateTimer * 2) > interpolateTimer) {
                a = FlashColor;
                b = Color;
            }

            GetComponent<Renderer>().material.color = Color.Lerp(a, b, (timer % interpolateTimer) / interpolateTimer);
        }

    }

}
