/*
 * Modifier asset that shifts an enemy's level by a fractional amount.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName = "Difficulty/DifficultyModifier/LevelDifficulty")]
    public class LevelDifficulty : DifficultyModifier
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the older field name.
        /// </summary>
        [FormerlySerializedAs("levelMultiplier")] [SerializeField] float levelModifier;

        public float LevelModifier { get => levelModifier; set => levelModifier = value; }

        public override void ModifyEnemy(Characters.Character enemy)
        {
            base.ModifyEnemy(enemy);
            // The sum is truncated toward zero: level 5 plus 1.7 gives 6, and level 5 plus -1.5
            // gives 3.
            enemy.Level = (int)(enemy.Level + LevelModifier);
        }
    }


}
