using System;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.UI;
using Synthesis;

namespace CombatSystem.Units.PlayerLogic
{
    /// <summary>
    /// <inheritdoc cref="IUnitAction"/>
    /// </summary>
    public class CreateItemMenuAction : MonoBehaviour, IUnitAction
    {
        /// <summary>
        /// The menu this action creates for the player to interact with.
        /// </summary>
        [SerializeField] private GameObject itemMenuPrefab;

        /// <summary>
        /// The instance of the <see cref="itemMenuPrefab"/> this action creates.
        /// </summary>
        private GameObject itemMenuInstance;

        /// <inheritdoc cref="IUnitAction.IsUsable(GameObject)"/>
        public bool IsUsable(GameObject unit)
        {
            // The Item button is always offered.
            return true;
        }

        /// <inheritdoc cref="IUnitAction.PickTarget(Action, PlayerTargetting, Action{int})"/>
        public void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish)
        {
            //Options Menu creation.
            itemMenuInstance = Instantiate(itemMenuPrefab, transform);
            // The undo, targeting and finish callbacks go straight to the menu, so the menu
            // decides when the turn ends.
            itemMenuInstance.GetComponent<CombatItemUI>().SetUI(OnUndo, targetting, OnFinish);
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
        /// <inheritdoc cref="IUnitAction.ModifyButton(GameObject, PlayerSkillUIElement)"/>
        public void ModifyButton(GameObject unit, PlayerSkillUIElement element)
        {
            element.NameField.text = "Item";
        }
    }
}
