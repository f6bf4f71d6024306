/*
 * Modifier asset that stores an encounter ID and leaves enemies untouched, so only the loot values
 * inherited from the base take effect.
 */
using UnityEngine;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName ="Difficulty/DifficultyModifier/EncounterDifficulty")]
    public class EncounterDifficulty : DifficultyModifier
    {
        [SerializeField] string encounterID;


        public string EncounterID { get => encounterID; set => encounterID = value; }

        public override void ModifyEnemy(Characters.Character enemy)
        {

        }
    }

}
