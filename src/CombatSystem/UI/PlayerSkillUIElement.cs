/*
 * Wires one skill button to an action. The action may restyle the element through its name, cost
 * and button properties. The button starts disabled when the action is unusable for the acting
 * unit, and a click starts target picking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class PlayerSkillUIElement : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private Text nameField;
        [SerializeField]
        private Text costField;
        [SerializeField]
        private Button button;
        #endregion

        #region Properties
        public Text NameField { get => nameField; set => nameField = value; }
        public Text CostField { get => costField; set => costField = value; }
        public Button Button { get => button; set => button = value; }
        #endregion

        #region Methods
        public void SetUI(System.Action onButtonPress, Units.IUnitAction action, System.Action OnUndo, Units.PlayerLogic.PlayerTargetting targetting, System.Action<int> OnFinish)
        {
            action.ModifyButton(targetting.gameObject, this);
            if(!action.IsUsable(targetting.gameObject))
            {
                button.interactable = false;
            }

            button.onClick.AddListener(() => 
            {
                // Usability is checked again at click time, so a button that was usable at setup
                // does nothing if the action has since become unusable.
                if (action.IsUsable(targetting.gameObject))
                {
                    onButtonPress?.Invoke();
                    action.PickTarget(OnUndo, targetting, OnFinish);
                }
            });
        }


        public void SetSynergyRequired(Synergy requiredSynergy)
        {

        }
        #endregion
    }
}
