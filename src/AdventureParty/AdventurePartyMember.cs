/*
 * Holds one party member's settings as an editor-created asset: whether they are unlocked, the
 * Character they wrap, a friendship level, a face icon, and crafting abilities that each carry a
 * required friendship level. Its gathering boosts scale item drop counts. The friendship level
 * feeds into that scaling, so raising friendship raises drops only through boosts with a nonzero
 * friendship multiplier.
 */
using Characters;
using Synthesis;
using System;
using System.Collections.Generic;
using Synthesis.Recipes.CraftingAbilities;
using UnityEngine;

namespace AdventureParty
{
    [CreateAssetMenu(menuName = "AdventureParty/AdventurePartyMember")]
    public class AdventurePartyMember : ScriptableObject
    {
        [SerializeField] private bool unlocked;
        [SerializeField] private Character character;
        [SerializeField] List<GatheringBoost> gatheringBoosts = new List<GatheringBoost>();

        /// <summary>
        /// One boost entry, applied when a drop's material lists contain either of its two material
        /// types.
        /// </summary>
        [Serializable]
        private class GatheringBoost
        {
            [SerializeField] private Item.MaterialType materialType;
            [SerializeField] private Item.MaterialType2 materialType2;
            [SerializeField] private float multiplier;
            [SerializeField] private float friendshipMultiplier;

            public Item.MaterialType MaterialType { get => materialType; set => materialType = value; }
            public Item.MaterialType2 MaterialType2 { get => materialType2; set => materialType2 = value; }
            public float Multiplier { get => multiplier; set => multiplier = value; }
            public float FriendshipMultiplier { get => friendshipMultiplier; set => friendshipMultiplier = value; }
        }

        public bool Unlocked { get => unlocked; set => unlocked = value; }
        public Character Character { get => character; set => character = value; }

        /// <summary>
        /// Each matching boost multiplies the running count, so several matches compound, and the
        /// float result is truncated toward zero. Example: 3 drops, multiplier 2 and friendship
        /// multiplier 0.1 at level 5 give 3 × 2 × 1.5 = 9. A matching boost with multiplier 0
        /// zeroes the count.
        /// </summary>
        public int GetModifiedDropCount(int originalDropCount, List<Item.MaterialType> materialTypes, List<Item.MaterialType2> materialType2s)
        {
            float newVal = originalDropCount;
            foreach (GatheringBoost g in this.gatheringBoosts)
            {
                if (materialTypes.Contains(g.MaterialType) || materialType2s.Contains(g.MaterialType2))
                {
                    newVal *= g.Multiplier;
                    newVal *= (1 + g.FriendshipMultiplier * FriendshipLevel);
                }
            }
            return (int)newVal;
        }
        [SerializeField] int friendshipLevel;
        public int FriendshipLevel { get => friendshipLevel; set => friendshipLevel = value; }
        [SerializeField] Sprite faceIcon;
        public Sprite FaceIcon { get => faceIcon; set => faceIcon = value; }

        [Serializable]
        public class CraftingAbilityUnlock
        {
            public CraftingAbility ability;
            public int requiredFriendshipLevel;
        }

        [SerializeField] List<CraftingAbilityUnlock> abilities;
        public List<CraftingAbilityUnlock> AbilityUnlocks { get => abilities; set => abilities = value; }
    }
}
