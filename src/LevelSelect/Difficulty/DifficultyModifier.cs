/*
 * Base difficulty modifier asset carrying a loot quality bonus and a loot quantity factor. Its
 * ModifyEnemy does nothing; subclasses override it to change enemies.
 */
using UnityEngine;
using Characters;

namespace LevelSelect.Difficulty
{
    public class DifficultyModifier : ScriptableObject
    {
        [SerializeField] string nameId;
        [SerializeField] float lootQualityModfier;
        /// <summary>
        /// The defaults are neutral: 0 adds nothing to the quality sum and 1 leaves the quantity
        /// product unchanged.
        /// </summary>
        [SerializeField] float lootQuantityMultiplier = 1;


        public string NameId { get => nameId; set => nameId = value; }
        public float LootQualityModifier { get => lootQualityModfier; set => lootQualityModfier = value; }
        public float LootQuantityMultiplier { get => lootQuantityMultiplier; set => lootQuantityMultiplier = value; }

        public virtual void ModifyEnemy(Character enemy)
        {

        }

    }
}
