using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    /// <summary>
    /// The player's combat menu with its Attack, Skills, Items and Run buttons.
    /// </summary>
    public class PlayerCombatUI : MonoBehaviour
    {
        /// <summary>
        /// The buttons are set only in the inspector, and the properties give read-only access to
        /// them.
        /// </summary>
        [SerializeField] private Button attackButton;
        [SerializeField] private Button skillsButton;
        [SerializeField] private Button itemsButton;
        [SerializeField] private Button runButton;

        public Button AttackButton { get => attackButton; }
        public Button SkillsButton { get => skillsButton; }
        public Button ItemsButton { get => itemsButton; }
        public Button RunButton { get => runButton; }
    }
}
