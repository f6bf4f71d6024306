/*
 * Colors one synergy icon by whether its flags overlap the team's current synergy.
 */
using UnityEngine;
using Synthesis;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class PlayerSynergyUIElement : MonoBehaviour
    {
        [BitMask(typeof(Synergy))]
        [SerializeField]
        private Synergy synergy;
        [SerializeField]
        private Color activeColor;
        [SerializeField]
        private Color inactiveColor;
        [SerializeField]
        private Image icon;
        public void SetUI(Synergy currentSynergy)
        {
            // Any shared bit counts, so an icon holding two flags is active when the team has
            // either one.
            if((synergy & currentSynergy) != 0)
            {
                icon.color = activeColor;
            }
            else
            {
                icon.color = inactiveColor;
            }
        }
    }

}
