/*
 * Gives a unit its place in the turn order. A running turn index grows by each turn's delay; the
 * unit with the lowest index acts next, and higher speed breaks ties. TakeTurn keeps the handler's
 * callback, fires start listeners, ends at once for a dead unit or else starts every
 * IUnitTurnLogic in its children; EndTurn adds the delay and calls the kept callback.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units
{
    using CombatSystem.Units.ActionRequirements;
    using CombatSystem.Units.ActionEffects;
    using CombatSystem.Units.PlayerLogic;
    using CombatSystem.Units.UnitComponents;

    public class UnitTurnTakingInterface : MonoBehaviour
    {
        System.Action callback;

        Action<GameObject> onTurnStart;
        public Action<GameObject> OnTurnStart { get { return onTurnStart; } set { onTurnStart = value; } }
        Action<GameObject> onTurnEnd;
        public Action<GameObject> OnTurnEnd { get { return onTurnEnd; } set { onTurnEnd = value; } }

        int defaultTurnDelay;
        public int DefaultTurnDelay { get { return defaultTurnDelay; } }

        int speed;

        public int Speed
        {
            set
            {
                // Delay halves for every 500 speed: 10485760 / 2^((speed+1)/500). Speed 0 gives
                // about 10,471,000 and speed 499 gives 5,242,880.
                defaultTurnDelay = (int)(1048576 * 10 / Mathf.Pow(2, (value + 1) / 500f));
                speed = value;
            }
        }

        /// <summary>
        /// Starts at 0 for every unit, so the first round is ordered by speed alone.
        /// </summary>
        int currentTurnIndex;

        public void TakeTurn(System.Action TurnOverCallback)
        {
            Debug.Log(name + " start turn");
            callback = TurnOverCallback;

            if (OnTurnStart != null)
                OnTurnStart(gameObject);

            if (GetComponent<HealthComponent>().Dead)
            {
                EndTurn(DefaultTurnDelay);
                return;
            }

            IUnitTurnLogic[] logic = GetComponentsInChildren<IUnitTurnLogic>();
            foreach(IUnitTurnLogic l in logic)
            {
                l.StartTurn();
            }
        }

        public void EndTurn(int delay)
        {
            // The index moves before the callback, so the handler's next sort sees the new
            // position; OnTurnEnd listeners run only after the next-round chain started by
            // callback returns.
            currentTurnIndex += delay;

            Debug.Log(name + " end turn");
            callback();

            if (OnTurnEnd != null)
                OnTurnEnd(gameObject);
        }

        public bool IsBefore (UnitTurnTakingInterface other)
        {
            if (currentTurnIndex < other.currentTurnIndex)
                return true;

            if (currentTurnIndex == other.currentTurnIndex
                    && speed > other.speed)
                return true;

            return false;
        }

        /// <summary>
        /// Shifts this unit's index by the delay just long enough to ask IsBefore, then restores
        /// it, answering whether it would still go first after that delay.
        /// </summary>
        public bool PreviewIsBefore(int delay, UnitTurnTakingInterface other)
        {
            bool ret = false;

            currentTurnIndex += delay;
            ret = IsBefore(other);
            currentTurnIndex -= delay;

            return ret;
        }
    }
}
