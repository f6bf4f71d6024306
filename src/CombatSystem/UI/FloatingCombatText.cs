/*
 * Sets the text of one floating combat number. The primary label gets the given color, and four
 * secondary labels repeat the same text while keeping whatever colors they already have.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class FloatingCombatText : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private Text primaryText;
        [SerializeField]
        private Text secondaryText1;
        [SerializeField]
        private Text secondaryText2;
        [SerializeField]
        private Text secondaryText3;
        [SerializeField]
        private Text secondaryText4;
        #endregion

        #region Methods
        public void SetText(string text, Color primaryColor)
        {
            primaryText.color = primaryColor;
            primaryText.text = text;
            secondaryText1.text = text;
            secondaryText2.text = text;
            secondaryText3.text = text;
            secondaryText4.text = text;
        }
        #endregion
    }
}
