using System;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.UI;

namespace CombatSystem.Units.PlayerLogic
{
    /// <summary>
    /// <inheritdoc cref="IUnitAction"/>
    /// </summary>
    public class CreateSkillMenuAction : MonoBehaviour, IUnitAction
    {
        /// <summary>
        /// The menu this action creates for the player to interact with.
        /// </summary>
        [SerializeField] private GameObject skillMenuPrefab;

        /// <summary>
        /// The list of actions this class's <see cref="SkillMenu"/> contains.
        /// </summary>
        private List<UnityEngine.Object> actions = new List<UnityEngine.Object>();

        /// <inheritdoc cref="actions"/>
        public List<UnityEngine.Object> Actions { get => actions; set => actions = value; }

        /// <summary>
        /// The instance of the <see cref="skillMenuPrefab"/> this action creates.
        /// </summary>
        private GameObject instance;

        /// <summary>
        /// An event that this class's <see cref="CombatMenu"/> can invoke.  It's an event because buttons want an <see cref="Action"/>.
        /// </summary>
        private Action onButtonPress; 

        /// <inheritdoc cref="IUnitAction.IsUsable(GameObject)"/>
        public bool IsUsable(GameObject unit)
        {
            return true;
        }

        private void Continue()
        {
            instance.SetActive(false);
        }

        private void Return()
        {
            Debug.Log("F?");
            instance.SetActive(true);
        }

        /// <inheritdoc cref="IUnitAction.PickTarget(Action, PlayerTargetting, Action{int})"/>
        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            // Choosing a skill hides this skill menu.
            onButtonPress = Continue;
            // Delegates are immutable, so this builds a new local delegate and leaves the caller's
            // copy unchanged. On undo the caller's callback runs first, then Return reopens the
            // skill menu.
            OnUndo += Return;

            //Options Menu creation.
            instance = Instantiate(skillMenuPrefab, transform);
            
            // Actions is not serialized and starts empty, so it has to be filled before PickTarget
            // or the menu has no entries.
            var iActions = new List<IUnitAction>();

            foreach (var item in Actions)
            {
                // Entries that do not implement IUnitAction are added as null.
                iActions.Add(item as IUnitAction);
            }

            instance.GetComponent<PlayerSkillUI>().SetUI(onButtonPress, iActions, OnUndo, targetting, OnFinish);
        }

        /// <inheritdoc cref="IUnitAction.StartActing(GameObject, GameObject, List{GameObject}, Action{int})"/>
        public void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish)
        {
            Debug.LogError("Problem");
        }

        /// <summary>
        /// Changes the button's name to be appropriate.
        /// </summary>
        /// <param name="unit"> The <see cref="GameObject"/> containing this action. </param>
        /// <inheritdoc cref="IUnitAction.ModifyButton(GameObject, CombatSystem.UI.PlayerSkillUIElement)"/>
        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            element.NameField.text = "Skill";
        }
    }
}
