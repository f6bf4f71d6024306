/*
 * Defines an enemy as a project asset: a Character, XP and money rewards, and loot settings.
 * MakeDrops rolls how many items to drop between a scaled minimum and maximum, lets the party
 * adjust that count, then draws each item from the loot table.
 */
using System.Collections.Generic;
using UnityEngine;
using Inventory.DropTables;
using AdventureParty;
using LevelSelect.Difficulty;
using Synthesis;

namespace Characters
{
    /// <summary>
    /// This is a data storage object, can be created onto disk by right clicking in the project menu
    /// </summary>
    [CreateAssetMenu(menuName = "Characters/Enemy")]
    public class Enemy : ScriptableObject
    {
        [SerializeField] Character character;
        [SerializeField] int xp;
        [SerializeField] int money;
        [SerializeField] DropTable lootTable;
        [SerializeField] int minimumDrops;
        [SerializeField] float recursiveDropChance;
        [SerializeField] int maximumDrops;
        public Character Character { get { return character; } set { character = value; } }
        public int Xp { get { return xp; } set { xp = value; } }
        public int Money { get { return money; } set { money = value; } }

        public List<Item> MakeDrops()
        {
            List<Item> drops = new List<Item>();
            int dropCount = (int)(minimumDrops * DifficultyHandler.LootQuantityMultiplier);
            // Starting from the scaled minimum, each roll at or under recursiveDropChance adds one
            // more drop, up to the scaled maximum; both bounds are truncated after scaling.
            // Example: minimum 1, maximum 3, multiplier 1 and chance 0.5 give 1 drop, and each 50%
            // success adds one more, capped at 3. A chance of 1 always reaches the maximum.
            for (int maxDropCount = (int)(maximumDrops * DifficultyHandler.LootQuantityMultiplier); dropCount < maxDropCount; dropCount++)
            {
                if (Random.Range(0f, 1f) > recursiveDropChance)
                {
                    break;
                }
            }
            // After the random roll, the party may change the final count based on the table's
            // material types.
            dropCount = PlayerParty.Instance.GetModifiedDropCount(dropCount, lootTable.MaterialTypes, lootTable.MaterialType2s);
            for (int i = 0; i < dropCount; i++)
            {
                drops.Add(lootTable.MakeItem());
            }

            return drops;
        }

    }
}
