/*
 * Runs a turn-based fight: InitCombat spawns both teams and gathers their units, then StartCombat
 * fills the turn-order UI and begins the rounds. Each round checks for a win or loss, sorts the
 * units so the one due soonest goes first and gives it OnRoundUpdate as the callback for when its
 * turn ends, so rounds chain through unit callbacks rather than a loop. The encounter is told the
 * outcome, and the handler then destroys itself.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CombatSystem.Units;

namespace CombatSystem
{
    using CombatSystem.Encounters;
    using UI;

    public class TurnOrderHandler : MonoBehaviour
    {
        Team players;
        public Team Players { get { return players; } set { players = value; } }
        Team enemies;
        public Team Enemies { get { return enemies; } set { enemies = value; } }

        [SerializeField] List<Transform> playerSpawnPositions;
        [SerializeField] List<Transform> enemySpawnPositions;

        public List<GameObject> AllUnits { get { return allUnits; } set { allUnits = value; } }
        List<GameObject> allUnits = new List<GameObject>();

        EncounterObject encounterObject;


        /// <summary>
        /// Sets up teams and combat system prefabs initially
        /// </summary>
        public void InitCombat(EncounterObject encounterObject)
        {
            this.encounterObject = encounterObject;

            // Players are added first, and the sort in GetNextUnit keeps ties in their earlier
            // order, so with equal index and speed players act before enemies.
            AllUnits.AddRange(Players.Initialize(playerSpawnPositions, Enemies));
            AllUnits.AddRange(Enemies.Initialize(enemySpawnPositions, Players));

            // Null entries from empty character slots are dropped; i-- rechecks the index the next
            // element shifted into.
            for (int i = 0; i < AllUnits.Count; i++)
            {
                if (AllUnits[i] == null)
                {
                    AllUnits.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Actually starts combat turn order
        /// </summary>
        public void StartCombat()
        {
            TurnOrderUI.Instance.SetUI(AllUnits);

            OnRoundUpdate();
        }


        void OnRoundUpdate()
        {
            if (CheckIfDone())
                return;

            // TakeTurn keeps OnRoundUpdate and calls it from EndTurn, so each round starts inside
            // the previous unit's EndTurn; a dead unit ends at once, so the next round runs
            // recursively before UpdateUI here.
            GetNextUnit().TakeTurn(OnRoundUpdate);

            TurnOrderUI.Instance.UpdateUI();
        }

        /// <summary>
        /// Counts are compared, not contents: a side is beaten once its dead list is as long as its
        /// instance list. Enemies are checked first, so if both sides are beaten at once the player
        /// wins.
        /// </summary>
        bool CheckIfDone()
        {
            if (Enemies.UnitInstances.Count == Enemies.DeadUnitInstances.Count)
            {
                encounterObject.OnPlayerWin();
                Destroy(gameObject);
                return true;
            }
            if (Players.UnitInstances.Count == Players.DeadUnitInstances.Count)
            {
                encounterObject.OnEnemyWin();
                Destroy(gameObject);
                return true;
            }
            return false;
        }

        public void Flee()
        {
            encounterObject.OnFlee();
            Destroy(gameObject);
        }

        /// <summary>
        /// Insertion sort: each unit goes before the first listed unit it IsBefore, else to the
        /// end, so ties keep their order. Example: indexes A=100, B=50, C=50 with C faster give
        /// [A], then [B,A], then [C,B,A], and C acts.
        /// </summary>
        UnitTurnTakingInterface GetNextUnit()
        {
            List<GameObject> updatedList = new List<GameObject>();
            for (int allUnitsIndex = 0; allUnitsIndex < AllUnits.Count; allUnitsIndex++)
            {
                GameObject unit = AllUnits[allUnitsIndex];
                bool Inserted = false;
                if (unit == null)
                    continue;
                else
                {
                    for (int i = 0; i < updatedList.Count; i++)
                    {
                        Inserted = unit.GetComponent<UnitTurnTakingInterface>().IsBefore(updatedList[i].GetComponent<UnitTurnTakingInterface>());
                        if (Inserted)
                        {
                            updatedList.Insert(i, unit);
                            break;
                        }
                    }
                    if (!Inserted)
                        updatedList.Add(unit);
                }
            }

            AllUnits = updatedList;

            // Needs at least one unit; dead units are not filtered here, and their TakeTurn ends
            // the turn at once.
            return AllUnits[0].GetComponent<UnitTurnTakingInterface>();
        }
    }
}
