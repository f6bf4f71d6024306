using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    /// <summary>
    /// The player's combat menu with its Attack, Skills, Items and Run buttons.
    /// </summary>
    public class PlayerCombatUI : MonoBehaviour
    {
        [SerializeField] private Button attackButton;
        [SerializeField] private Button skillsButton;
        [SerializeField] private Button itemsButton;
        [SerializeField] private Button runButton;

        /// <summary>
        /// The Attack button.
        /// </summary>
        public Button AttackButton { get => attackButton; }

        /// <summary>
        /// The Skills button.
        /// </summary>
        public Button SkillsButton { get => skillsButton; }

        /// <summary>
        /// The Items button.
        /// </summary>
        public Button ItemsButton { get => itemsButton; }

        /// <summary>
        /// The Run button.
        /// </summary>
        public Button RunButton { get => runButton; }
    }
}
