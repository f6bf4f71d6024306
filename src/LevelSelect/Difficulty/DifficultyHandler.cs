/*
 * Keeps global difficulty state in statics: a world level and a star level, each picking one
 * modifier from its list, plus a list of additive modifiers. Loot quality bonuses from all of
 * these are summed and loot quantity factors are multiplied. ModifyEnemy applies each modifier's
 * enemy change in a fixed order.
 */
using Characters;
using System.Collections.Generic;
using UnityEngine;

namespace LevelSelect.Difficulty
{
    public class DifficultyHandler
    {
        static List<DifficultyModifier> possibleWorldModifiers = new List<DifficultyModifier>();
        /// <summary>
        /// WorldLevel is a zero-based index and must lie within PossibleWorldModifiers. A null
        /// entry means that level adds nothing.
        /// </summary>
        static DifficultyModifier worldModifier
        {
            get => possibleWorldModifiers[worldLevel];
        }
        static int worldLevel = 0;
        public static List<DifficultyModifier> PossibleWorldModifiers { get => possibleWorldModifiers; set => possibleWorldModifiers = value; }
        public static int WorldLevel { get => worldLevel; set => worldLevel = value; }


        static List<DifficultyModifier> possibleStarModifiers = new List<DifficultyModifier>();
        static DifficultyModifier starModifier
        {
            // StarLevel is one-based, so star level 1 reads index 0.
            get => possibleStarModifiers[starLevel-1];
        }
        static int starLevel = 1;
        public static List<DifficultyModifier> PossibleStarModifiers { get => possibleStarModifiers; set => possibleStarModifiers = value; }
        public static int StarLevel { get => starLevel; set => starLevel = value; }



        static List<DifficultyModifier> additiveModifiers = new List<DifficultyModifier>();
        public List<DifficultyModifier> AdditiveModifiers { get => additiveModifiers; set => additiveModifiers = value; }

        public static float LootQualityModifier
        {
            get {
                // Starts at 1 and adds each bonus. A world bonus of 0.2 plus a star bonus of 0.1
                // gives 1.3, which the UI shows as 30.
                float mult = 1;
                if (worldModifier != null)
                {
                    mult += worldModifier.LootQualityModifier;
                }
                if (starModifier != null)
                {
                    mult += starModifier.LootQualityModifier;
                }
                foreach (DifficultyModifier modifier in additiveModifiers)
                {
                    mult += modifier.LootQualityModifier;
                }
                return mult;
            }
        }

        public static float LootQuantityMultiplier
        {
            get {
                // Factors multiply, so 1 is neutral and a 0 anywhere zeroes the result. A world
                // factor of 1.5 and a star factor of 2 give 3.
                float mult = 1;
                if (worldModifier != null)
                {
                    mult *= worldModifier.LootQuantityMultiplier;
                }
                if(starModifier != null)
                {
                    mult *= starModifier.LootQuantityMultiplier;
                }
                foreach (DifficultyModifier modifier in additiveModifiers)
                {
                    mult *= modifier.LootQuantityMultiplier;
                }
                return mult;
            }
        }

        public static void ModifyEnemy(Character enemy)
        {
            // Order matters for modifiers that read the current level. A level-3 enemy with a
            // world +2 becomes 5, then a star floor of 10 raises it to 10.
            worldModifier?.ModifyEnemy(enemy);
            starModifier?.ModifyEnemy(enemy);
            foreach (DifficultyModifier modifier in additiveModifiers)
            {
                modifier.ModifyEnemy(enemy);
            }
        }

    }

}
