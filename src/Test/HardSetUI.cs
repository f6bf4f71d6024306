using UnityEngine;

namespace Test {
    public class HardSetUI : MonoBehaviour {

        // Start is called before the first frame update
        void Start() {
            // Forces 1920x1080 fullscreen once at start, overriding the player's settings.
            Screen.SetResolution(1920, 1080, true);
        }

        // Update is called once per frame
        void Update() {

        }

    }

}
