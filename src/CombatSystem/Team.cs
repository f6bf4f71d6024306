/*
 * Holds one side of a fight as a ScriptableObject: the characters chosen for it, the unit objects
 * spawned from them, the dead units and a synergy. Initialize spawns each character at the next
 * free spawn point and links every spawned unit to both teams.
 */
using System.Collections.Generic;
using UnityEngine;

using Characters;

namespace CombatSystem
{
    using Units.UnitComponents;

    public class Team : ScriptableObject
    {
        public List<Character> UnitCharacters { get { return unitCharacters; } set { unitCharacters = value; } }
        List<Character> unitCharacters = new List<Character>();

        public List<GameObject> UnitInstances { get { return unitInstances; } set { unitInstances = value; } }
        List<GameObject> unitInstances = new List<GameObject>();
        public List<GameObject> DeadUnitInstances { get { return deadUnitInstances; } set { deadUnitInstances = value; } }
        List<GameObject> deadUnitInstances = new List<GameObject>();

        
        Synergy currentSynergy;
        public Synergy CurrentSynergy { get { return currentSynergy; } set { currentSynergy = value; } }

        /// <summary>
        /// Appends to UnitInstances without clearing it, so a second call would add the units
        /// again.
        /// </summary>
        public List<GameObject> Initialize(List<Transform> spawnPositions, Team enemyTeam)
        {
            List<Transform> spawn = new List<Transform>(spawnPositions);

            //instantiate all units
            for (int i = 0; i < UnitCharacters.Count; i++)
            {
                // Adding null to both instance lists keeps indexes aligned with UnitCharacters and
                // raises the unit and dead counts equally, so the count comparison in
                // TurnOrderHandler.CheckIfDone is unaffected.
                if (UnitCharacters[i] == null)
                {
                    UnitInstances.Add(null);
                    DeadUnitInstances.Add(null);
                    continue;
                }

                // Spawn points are taken in order from a copy, leaving the caller's list
                // untouched; there must be at least as many points as non-null characters, or
                // spawn[0] throws.
                Transform spawnPos = spawn[0];
                spawn.Remove(spawnPos);
                GameObject go = Instantiate(UnitCharacters[i].CombatPrefab, spawnPos.position, spawnPos.rotation);
                go.name = UnitCharacters[i].CharacterNameKey;
                go.transform.parent = spawnPos;

                // The prefab needs a TeamComponent, and both team links are set before ApplyToUnit
                // runs on the new unit.
                go.GetComponent<TeamComponent>().OurTeam = this;
                go.GetComponent<TeamComponent>().EnemyTeam = enemyTeam;
                UnitCharacters[i].ApplyToUnit(go);

                UnitInstances.Add(go);
            }

            return UnitInstances;
        }
    }
}
