/*
 * Holds a unit's Stats and passes the old and new values to listeners on every replacement. The
 * old value is null the first time, which HealthComponent and ManaComponent use to seed
 * themselves.
 */
using UnityEngine;
using Characters;
using System;

namespace CombatSystem.Units.UnitComponents
{
    public class StatsComponent : MonoBehaviour
    {
        private Stats unitStats;

        public Action<Stats, Stats> OnStatsChange = null;

        public Stats UnitStats
        {
            get
            {
                return unitStats;
            }

            set
            {
                OnStatsChange?.Invoke(unitStats, value);
                unitStats = value;
            }
        }

        // Sets our stats from a copy of the given stats
        public void SetStats(Stats stats)
        {
            this.UnitStats = Instantiate<Stats>(stats);
            // Also pushes Speed to the turn taker, which must be on the same object.
            GetComponent<UnitTurnTakingInterface>().Speed = stats.Speed;
        }
    }
}
