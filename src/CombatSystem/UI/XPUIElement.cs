/*
 * Fills one party member's XP row: a level text showing the level before the fight plus the levels
 * gained, an optional level-up label, and an XP bar toward the next level.
 */
using AdventureParty;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace CombatSystem.UI
{
    public class XPUIElement : MonoBehaviour
    {
        [SerializeField] private Image faceIcon;
        [SerializeField] private Text levelText;
        [SerializeField] private Image xpBar;
        [SerializeField] private Text levelUpText;
        
        public void SetUI(AdventurePartyMember member, int levels)
        {
            levelText.GetComponent<Localize>().Term = "menu.lvl";
            // The level before the fight is the current Level minus the levels gained; for
            // example, level 12 after gaining 2 shows 10 followed by +2.
            levelText.text += (member.Character.Level - levels).ToString();
            if (levels != 0)
            {
                levelUpText.GetComponent<Localize>().Term = "menu.levelUp";
                levelText.text += "+" + levels.ToString();
            }

            // At the cap XpForLevel is -1, so the bar is set full and the division below is
            // skipped.
            if (member.Character.Level == Characters.Character.MAXLEVEL)
            {
                xpBar.fillAmount = 1;
                return;
            }

            xpBar.fillAmount = ((float)member.Character.Xp) / member.Character.XpForLevel;
        }
    }
}
