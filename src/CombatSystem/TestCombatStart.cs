/*
 * Starts a test fight: on the first B press it refreshes the stats of the serialized player and
 * enemy characters, puts them into two new teams, hands these to the TurnOrderHandler, initializes
 * and starts combat with the set encounter, then removes itself so this runs once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Characters;

namespace CombatSystem
{
    public class TestCombatStart : MonoBehaviour
    {
        [SerializeField] TurnOrderHandler handler;
        [SerializeField] Encounters.EncounterObject encounter;

        public List<Character> PlayerCharacters;
        public List<Character> EnemyChracters;

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.B))
            {
                Team playerTeam = new Team();
                Team EnemyTeam = new Team();

                foreach (Character c in PlayerCharacters)
                {
                    c.SetCurrentStats();
                }
                foreach (Character c in EnemyChracters)
                {
                    c.SetCurrentStats();
                }

                playerTeam.UnitCharacters = PlayerCharacters;
                EnemyTeam.UnitCharacters = EnemyChracters;

                handler.Players = playerTeam;
                handler.Enemies = EnemyTeam;
                handler.InitCombat(encounter);
                handler.StartCombat();

                // Only this component is destroyed, which stops further key checks while the
                // handler keeps running.
                Destroy(this);
            }
        }
    }
}
