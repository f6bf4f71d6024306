/*
 * Tracks a unit's current and maximum mana and raises a change event. It follows the
 * StatsComponent's stats the same way health does: the first stats seed the values minus carried
 * missing mana, and later ones shift max and current by the stat delta. On destroy, missing mana
 * is written back into OnGoingStats.
 */
using System;
using UnityEngine;

namespace CombatSystem.Units.UnitComponents
{
    public class ManaComponent : MonoBehaviour
    {
        [SerializeField]
        private int currentMana = 0;
        [SerializeField]
        private int currentMaxMana = 0;


        private int baseMax = 0;

        private Characters.Stats onGoingStats;
        private Action<GameObject, int, int> onManaChanged;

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
        public Action<GameObject, int, int> OnManaChanged
        {
            get
            {
                return onManaChanged;
            }

            set
            {
                onManaChanged = value;
            }
        }
        public int CurrentMana
        {
            get
            {
                return currentMana;
            }

            set
            {
                // Only the maximum is applied as a bound here; no lower bound is applied.
                OnManaChanged?.Invoke(gameObject, currentMana, Mathf.Min(value, currentMaxMana));
                currentMana = Mathf.Min(value, currentMaxMana);
            }
        }
        public int MissingMana
        {
            get
            {
                return CurrentMaxMana - CurrentMana;
            }
        }
        public int CurrentMaxMana
        {
            get
            {
                return currentMaxMana;
            }

            set
            {
                currentMaxMana = value;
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
                CurrentMana = baseMax = CurrentMaxMana = New.Mana;
                CurrentMana -= New.CurrentManaMissing;
            }
            else
            {
                // For example, Mana going from 50 to 60 with 20 current gives max 60 and current
                // 30.
                int deltaMana = New.Mana - Old.Mana;
                CurrentMaxMana += deltaMana;
                CurrentMana += deltaMana;
            }
        }

        private void OnDestroy()
        {
            // Unlike health, no upper cap is applied, so the full gap from baseMax is stored.
            OnGoingStats.CurrentManaMissing = Mathf.Max(0, baseMax - CurrentMana);
        }
    }
}
