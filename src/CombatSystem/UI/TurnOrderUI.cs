/*
 * Keeps the list of combat units ordered by who acts next and mirrors that order onto a fixed row
 * of face icons. SetUI and UpdateUI sort the units with each unit's IsBefore. PreviewAction
 * instead shows the acting unit in the first icon and re-sorts as if that unit had acted with the
 * given delay. Any comparison involving the acting unit then uses PreviewIsBefore.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CombatSystem.Units;

namespace CombatSystem.UI
{
    /// <summary>
    /// Holds and dynamically updates the units based on who is before whom
    /// </summary>
    public class TurnOrderUI : MonoBehaviour
    {
        public static TurnOrderUI Instance;
        private List<GameObject> units; //the units lined up ready to act. Sorted
        [SerializeField] private List<TurnOrderFaceIcon> faceIcons = null;

        void Awake()
        {
            // The most recently awakened instance becomes the shared one.
            Instance = this;
        }


        public void SetUI(List<GameObject> Units)
        {
            // Sort replaces units with a new list, so the caller's own list is not reordered.
            units = Units;
            UpdateUI();
        }

        private void UpdateElements(bool skipOne = false)
        {
            // With skipOne, the first icon is left alone and units shift right by one. Example:
            // five icons show units 0–3 in icons 1–4. Icons beyond the unit count are cleared.
            for (int i = 0; i < faceIcons.Count - (skipOne ? 1 : 0); i++)
            {
                int iconToUpdate = i;
                if (skipOne)
                {
                    iconToUpdate = i + 1;
                }
                if (units.Count > i)
                {
                    faceIcons[iconToUpdate].SetUI(units[i]);
                }
                else
                {
                    faceIcons[iconToUpdate].SetUI(null);
                }

            }
        }


        public void PreviewAction(GameObject currentUnit, int delay)
        {
            faceIcons[0].SetUI(currentUnit);
            // The preview order replaces the stored order until the next UpdateUI.
            Sort(currentUnit, delay);
            UpdateElements(true);
        }

        public void UpdateUI()
        {
            Sort();
            UpdateElements(false);
        }

        private void Sort(GameObject currentUnit = null, int delay = 0)
        {
            //Handling Delay when taking action
            //insertion sort? Most units will already be sorted, only new unit will be problematic
            var sortedUnits = new List<GameObject>();
            // Insertion sort: each unit goes before the first already-sorted unit it comes before,
            // or at the end if it comes before none. Null entries are dropped.
            for (int i = 0; i < units.Count; i++)
            {
                GameObject unit = units[i];
                bool inserted = false;
                if (unit == null)
                {
                    continue;
                }

                for (int j = 0; j < sortedUnits.Count; j++)
                {
                    if (currentUnit == unit)
                    {

                        inserted = unit.GetComponent<UnitTurnTakingInterface>()
                            .PreviewIsBefore(delay,sortedUnits[j].GetComponent<UnitTurnTakingInterface>());
                    }
                    else if (sortedUnits[j] == currentUnit)
                    {

                        // When the already-sorted unit is the acting one, the comparison is made
                        // from its side and negated, so the delay still applies to the acting
                        // unit.
                        inserted = !sortedUnits[j].GetComponent<UnitTurnTakingInterface>()
                            .PreviewIsBefore(delay,unit.GetComponent<UnitTurnTakingInterface>());
                    }
                    else
                    {
                        inserted = unit.GetComponent<UnitTurnTakingInterface>()
                            .IsBefore(sortedUnits[j].GetComponent<UnitTurnTakingInterface>());
                    }

                    if (inserted)
                    {
                        sortedUnits.Insert(j, unit);
                        break;
                    }
                }
                if (!inserted)
                {
                    sortedUnits.Add(unit);
                }
            }
            units = sortedUnits;
        }



    }
}
