using System;
using UnityEngine;
using CombatSystem.Units.UnitComponents.BuffsAndDebuffs;
using CombatSystem.UI;

namespace CombatSystem.Units.PlayerLogic
{
    /// <summary>
    /// Class that handles creating the combat menu and having user interact with it.
    /// </summary>
    public class CreateMenuOnPlayerTurn : MonoBehaviour, IUnitTurnLogic
    {
        /// <summary>
        /// The menu that this action instantiates.
        /// </summary>
        [SerializeField] private GameObject menuPrefab;

        /// <summary>
        /// The instance of the <see cref="menuPrefab"/> this action instantiates.
        /// </summary>
        GameObject instance;

        /// <summary>
        /// Called when the <see cref="CombatMenu"/> created by this logic calls <see cref="CombatMenu.SetAttackEvent(Action)"/>.  Is called with a <see cref="Func{T}"/> called <c>Return</c> that returns the <see cref="CombatMenu"/>, and a <see cref="Func{T1, TResult}"/> that ends the turn and calls the next turn's start <see cref="UnitTurnTakingInterface"/>.  This loopback was intentional, since it allows you to, say, cancel the selected attack and return to the attack selection <see cref="CombatMenu"/>.
        /// </summary>
        private Action<Action, Action<int>> onAttackButtonPress;

        /// <summary>
        /// <inheritdoc cref="OnAttackButtonPress"/>
        /// </summary>
        private Action<Action, Action<int>> onSkillButtonPress;

        /// <summary>
        /// <inheritdoc cref="OnAttackButtonPress"/>
        /// </summary>
        private Action<Action, Action<int>> onItemButtonPress;

        /// <summary>
        /// <inheritdoc cref="OnAttackButtonPress"/>
        /// </summary>
        private Action<Action, Action<int>> onRunButtonPress;

        /// <summary>
        /// An <see cref="IUnitAction"/> that is <see langword="null"/> if there is no attack to return to.
        /// </summary>
        [SerializeField] private UnityEngine.Object attackAction;

        /// <summary>
        /// An <see cref="IUnitAction"/> that is <see langword="null"/> if nothing happens when you select <see cref="OnSkillButtonPress"/>.
        /// </summary>
        [SerializeField] private UnityEngine.Object skillAction;

        /// <summary>
        /// An <see cref="IUnitAction"/> that is <see langword="null"/> if nothing happens when you select <see cref="OnItemButtonPress"/>.
        /// </summary>
        [SerializeField] private UnityEngine.Object itemAction;

        /// <summary>
        /// An <see cref="IUnitAction"/> that is <see langword="null"/> if nothing happens when you select <see cref="OnRunButtonPress"/>.
        /// </summary>
        [SerializeField] private UnityEngine.Object runAction;

        #region Properties
        /// <summary>
        /// <inheritdoc cref="onAttackButtonPress"/>
        /// </summary>
        public Action<Action, Action<int>> OnAttackButtonPress
        { 
            get => onAttackButtonPress;
            set => onAttackButtonPress = value;
        }

        /// <summary>
        /// <inheritdoc cref="onSkillButtonPress"/>
        /// </summary>
        public Action<Action, Action<int>> OnSkillButtonPress
        { 
            get => onSkillButtonPress;
            set => onSkillButtonPress = value;
        }

        /// <summary>
        /// <inheritdoc cref="onItemButtonPress"/>
        /// </summary>
        public Action<Action, Action<int>> OnItemButtonPress
        {
            get => onItemButtonPress;
            set => onItemButtonPress = value;
        }

        /// <summary>
        /// <inheritdoc cref="onRunButtonPress"/>
        /// </summary>
        public Action<Action, Action<int>> OnRunButtonPress
        { 
            get => onRunButtonPress;
            set => onRunButtonPress = value;
        }

        /// <summary>
        /// <inheritdoc cref="attackAction"/>
        /// </summary>
        public UnityEngine.Object AttackAction
        { 
            get => attackAction;
            set => attackAction = value;
        }

        /// <summary>
        /// <inheritdoc cref="skillAction"/>
        /// </summary>
        public UnityEngine.Object SkillAction
        { 
            get => skillAction;
            set => skillAction = value;
        }

        /// <summary>
        /// <inheritdoc cref="itemAction"/>
        /// </summary>
        public UnityEngine.Object ItemAction
        { 
            get => itemAction;
            set => itemAction = value;
        }

        /// <summary>
        /// <inheritdoc cref="runAction"/>
        /// </summary>
        public UnityEngine.Object RunAction 
        { 
            get => runAction; 
            set => runAction = value;
        }
        #endregion

        /// <summary>
        /// Wires each button's event once. If an action field holds something that is not an
        /// IUnitAction, that event stays null and its button does nothing.
        /// </summary>
        private void Awake()
        {
            UnitTurnTakingInterface turn = GetComponent<UnitTurnTakingInterface>();

            // Cast every [SerializeField] variable to its proper type.
            IUnitAction iAttackAction = AttackAction as IUnitAction;
            // `as` yields null for any assigned object that does not implement IUnitAction, which
            // leaves that button unwired.
            IUnitAction iSkillAction = SkillAction as IUnitAction; //The actions need to be assigned before the player selects an attack button, and in the editor.
            IUnitAction iItemAction = ItemAction as IUnitAction;
            IUnitAction iRunAction = RunAction as IUnitAction;
            
            if(iAttackAction != null)
            {
                OnAttackButtonPress += (returnFunction, endTurn) => 
                {
                        // An unusable action ignores the press and leaves the main menu open.
                        if (iAttackAction.IsUsable(gameObject)) {
                        // The main menu is hidden before PickTarget, because PickTarget can open
                        // its own menu or finish at once. A Self restriction acts immediately.
                        Continue(returnFunction, endTurn);
                        // The finish callback is this unit's own EndTurn. The endTurn argument is
                        // not forwarded, and StartTurn passes this same EndTurn anyway.
                        iAttackAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
            
            if(iSkillAction != null)
            {
                OnSkillButtonPress += (returnFunction, endTurn) =>
                {
                    if (iSkillAction.IsUsable(gameObject)) {
                        Continue(returnFunction, endTurn);
                        iSkillAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
            
            if(iItemAction != null)
            {
                OnItemButtonPress += (returnFunction, endTurn) =>
                {
                    if (iItemAction.IsUsable(gameObject))
                    {
                        Continue(returnFunction, endTurn);
                        iItemAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
            
            if(iRunAction != null)
            {
                OnRunButtonPress += (returnFunction, endTurn) =>
                {
                    if (iRunAction.IsUsable(gameObject))
                    {
                        Continue(returnFunction, endTurn);
                        iRunAction.PickTarget(returnFunction, GetComponent<PlayerTargetting>(), turn.EndTurn);
                    }
                };
            }
        }

        /// <summary>
        /// Creates a <see cref="CombatMenu"/> containing the action defined in <see cref="attackAction"/>, <see cref="skillAction"/>, <see cref="itemAction"/>, and <see cref="runAction"/>.
        /// </summary>
        public void StartTurn()
        {
            // Runs at the start of each of this unit's turns.
            UnitTurnTakingInterface turn = GetComponent<UnitTurnTakingInterface>();
            //End the turn at once if the unit is dead.
            if (GetComponent<CombatSystem.Units.UnitComponents.HealthComponent>().Dead)
            {
                // A dead unit skips its turn with the default delay and never sees the menu.
                turn.EndTurn(turn.DefaultTurnDelay);
                return;
            }
            
            // The menu is built once and only reactivated on later turns, so each button gets its
            // listener only once.
            if (instance == null) 
            {
                instance = Instantiate(menuPrefab);
                PlayerCombatUI combatMenu = instance.GetComponent<PlayerCombatUI>();
                // The listener reads the property at click time, so handlers set after the menu is
                // built still run. Return is the undo callback, which reopens this menu.
                combatMenu.AttackButton.onClick.AddListener(() => OnAttackButtonPress?.Invoke(Return, turn.EndTurn));
                combatMenu.SkillsButton.onClick.AddListener(() => OnSkillButtonPress?.Invoke(Return, turn.EndTurn));
                combatMenu.ItemsButton.onClick.AddListener(() => OnItemButtonPress?.Invoke(Return, turn.EndTurn));
                combatMenu.RunButton.onClick.AddListener(() => OnRunButtonPress?.Invoke(Return, turn.EndTurn));
            }
            else
            {
                instance.SetActive(true);
            }
        }

        private void Continue(Action returnFunction, Action<int> endTurn)
        {
            // Hides the main menu while a submenu or targeting is active.
            instance.SetActive(false);
        }

        private void Return()
        {
            // Undo callback that shows the main menu again.
            instance.SetActive(true);
        }
    }
}
