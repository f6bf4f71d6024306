/*
 * Modifier asset that raises an enemy's level to at least Floor and never lowers it. Level 4 with
 * floor 7 becomes 7; level 9 stays 9.
 */
using UnityEngine;

namespace LevelSelect.Difficulty.DifficultyModifiers
{
    [CreateAssetMenu(menuName = "Difficulty/DifficultyModifier/LevelFloorDifficulty")]
    public class LevelFloorDifficulty : DifficultyModifier
    {
        [SerializeField] int floor;

        public int Floor { get => floor; set => floor = value; }

        public override void ModifyEnemy(Characters.Character enemy)
        {
            enemy.Level = Mathf.Max(enemy.Level, floor);
        }
    }

}
