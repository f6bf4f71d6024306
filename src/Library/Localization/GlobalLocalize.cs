using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

namespace Library.Localization {
    /// <summary>
    /// Translates a term by setting it on the shared object's I2 Localize component and reading
    /// back that object's Text.
    /// </summary>
    public class GlobalLocalize : MonoBehaviour {

        private static GlobalLocalize instance;

        private void Awake() {
            // The latest Awake wins, and Localize works only after one Awake has run.
            instance = this;
        }

        public static string Localize(string input) {
            instance.GetComponent<Localize>().Term = input;
            return instance.GetComponent<Text>().text;
        }
    }

}
