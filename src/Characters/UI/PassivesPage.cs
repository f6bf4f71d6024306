/*
 * Fills status elements in order: a skill element for each unlocked skill among the character's
 * first four, then one for each of the first three passives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Characters.UI
{
    public class PassivesPage : MonoBehaviour
    {
        [SerializeField] private List<StatusSkillElement> elements;

        public void SetUI(Character character)
        {
            int elementIndex = 0;
            for (int i = 0; i < 4; i++)
            {
                if (character.Skills[i].IsUnlocked())
                {
                    elements[elementIndex].SetUISkill(character.Skills[i].TargetUnitAction as CombatSystem.Units.IUnitAction);
                    elementIndex++;
                }
            }

            // Passives start right after the last unlocked skill, so up to seven elements are
            // needed.
            for (int i = 0; i < 3; i++)
            {
                elements[elementIndex].SetUIPassive(character.Passives[i]);

                elementIndex++;
            }
        }
    }
}
