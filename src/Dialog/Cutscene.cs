using System.Collections.Generic;
using UnityEngine;

namespace Dialog {
    // Dialog is going to have the skeleton data here...
    // The implementation is going to come elsewhere!
    [CreateAssetMenu(menuName = "Dialog/Cutscene")]
    public class Cutscene : ScriptableObject {

        [SerializeField] List<DialogScreen> dialogScreens;
        public List<DialogScreen> DialogScreens { get => dialogScreens; set => dialogScreens = value; }
    }

    [System.Serializable]
    public class DialogScreen {
        public string characterNameKey;
        public string textKey;
        public Sprite backGroundImage;
        /// <summary>
        /// Four portrait slots by default; an array saved in the asset replaces this size.
        /// </summary>
        public Sprite[] characterPortraits = new Sprite[4];
    }
}
