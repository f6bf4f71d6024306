/*
 * Tracks a unit's current and maximum health, raises change and death events, and follows the
 * StatsComponent's stats. The first stats set fixes the max, the current value and the stored base
 * maximum, then removes any missing health carried in those stats. Later stat changes shift both
 * max and current by the same delta. On destroy, missing health is written back into OnGoingStats,
 * which must be assigned by then.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class HealthComponent : MonoBehaviour
    {
        [SerializeField]
        private int currentHealth = 0;
        [SerializeField]
        private int currentMaxHealth = 0;


        private int baseMax = 0;

        private Characters.Stats onGoingStats;

        private Action<GameObject, int, int> onHealthChange;
        private Action onDeath;

        public Characters.Stats OnGoingStats
        {
            get
            {
                return onGoingStats;
            }

            set
            {
                onGoingStats = value;
            }
        }
        public Action<GameObject, int, int> OnHealthChange
        {
            get
            {
                return onHealthChange;
            }

            set
            {
                onHealthChange = value;
            }
        }
        public int CurrentHealth
        {
            get
            {
                return currentHealth;
            }

            set
            {
                // Listeners get the old value and the new one clamped to 0..max. The stored value
                // is only clamped to max until the death check below.
                OnHealthChange?.Invoke(gameObject, currentHealth, Mathf.Max(0, Mathf.Min(value, CurrentMaxHealth)));
                currentHealth = Mathf.Min(value, CurrentMaxHealth);
                if (currentHealth <= 0)
                {
                    // Fires on every assignment that ends at or below zero, even when the unit is
                    // already dead. It fires before the value is reset to 0.
                    OnDeath?.Invoke();
                    currentHealth = 0;
                }
            }
        }
        public int MissingHealth
        {
            get
            {
                return CurrentMaxHealth - CurrentHealth;
            }
        }
        public int CurrentMaxHealth
        {
            get
            {
                return currentMaxHealth;
            }

            set
            {
                currentMaxHealth = value;
            }
        }
        public bool Dead
        {
            get
            {
                return currentHealth <= 0;
            }
        }
        public Action OnDeath
        {
            get
            {
                return onDeath;
            }

            set
            {
                onDeath = value;
            }
        }

        private void Awake()
        {
            GetComponent<StatsComponent>().OnStatsChange += OnStatsChange;
        }

        private void OnStatsChange(Characters.Stats Old, Characters.Stats New)
        {
            if (Old == null)
            {
                // Assignment runs right to left, so the max is set before CurrentHealth clamps to
                // it; Health 100 with 30 missing starts at 70.
                CurrentHealth = baseMax = CurrentMaxHealth = New.Health;
                CurrentHealth -= New.CurrentHealthMissing;
            }
            else
            {
                // For example, Health going from 100 to 120 with 70 current gives max 120 and
                // current 90.
                int deltaHealth = New.Health - Old.Health;
                CurrentMaxHealth += deltaHealth;
                CurrentHealth += deltaHealth;
            }
        }

        private void OnDestroy()
        {

            OnGoingStats.CurrentHealthMissing = Mathf.Max(0, baseMax - CurrentHealth);
            // Capping at baseMax - 1 means a unit that died with base max 100 records 99 missing
            // and starts the next fight at 1.
            OnGoingStats.CurrentHealthMissing = Mathf.Min(baseMax - 1, OnGoingStats.CurrentHealthMissing);
        }
    }
}
