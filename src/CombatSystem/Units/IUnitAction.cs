using System;
using System.Collections.Generic;
using UnityEngine;

using CombatSystem.Units.PlayerLogic;
using CombatSystem.UI;

namespace CombatSystem.Units
{
    /// <summary>
    /// Something a unit can do on its turn: attack, skill, item, run, or a menu that leads to them.
    /// </summary>
    public interface IUnitAction
    {
        /// <summary>
        /// Tells whether the given unit may choose this action right now. Both PickTarget and
        /// StartActing end by handing the turn delay to their OnFinish callback.
        /// </summary>
        bool IsUsable(GameObject unit);

        /// <summary>
        /// Lets the player choose the targets, then acts. <paramref name="OnUndo"/> goes back to the menu, <paramref name="OnFinish"/> ends the turn with a delay.
        /// </summary>
        void PickTarget(Action OnUndo, PlayerTargetting targetting, Action<int> OnFinish);

        /// <summary>
        /// Acts on the given targets and calls <paramref name="OnFinish"/> with the turn delay when done.
        /// </summary>
        void StartActing(GameObject Source, GameObject PrimaryTarget, List<GameObject> OtherTargets, Action<int> OnFinish);

        /// <summary>
        /// Fills the skill button that shows this action.
        /// </summary>
        void ModifyButton(GameObject unit, PlayerSkillUIElement element);
    }
}
