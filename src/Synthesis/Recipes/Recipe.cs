using System;
using System.Collections.Generic;
using Synthesis.Traits;
using UnityEngine;

namespace Synthesis.Recipes
{
    /// <summary>
    /// A recipe: the ingredients it needs, the item it makes, and the inherent traits the crafted item gets
    /// from the colour totals of the synthesis.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Recipe")]
    public class Recipe : ScriptableObject
    {
        /// <summary>
        /// One ingredient requirement of a recipe and how many items must meet it.
        /// </summary>
        [Serializable]
        public class RequirementEntry
        {
            [SerializeField] private RecipeRequirement requirement;
            /// <summary>
            /// How many selected ingredients must satisfy this requirement. Defaults to 1.
            /// </summary>
            [SerializeField] private int quantity = 1;

            public RecipeRequirement Requirement { get { return requirement; } }
            public int Quantity { get { return quantity; } }
        }

        /// <summary>
        /// The inherent traits a colour can give: the trait at index i once the colour total reaches ValueThresholds[i].
        /// </summary>
        [Serializable]
        public class InherentTraitOption
        {
            /// <summary>
            /// Only a single colour picks a colour total. Any other value compares the thresholds
            /// against 0.
            /// </summary>
            [SerializeField] private Item.CraftingType requiredCraftingType;
            /// <summary>
            /// Parallel to inherentResults, with thresholds expected in ascending order.
            /// MakeAResultItem scans from the last threshold and takes the first one the total
            /// reaches.
            /// </summary>
            [SerializeField] private List<int> valueThresholds = new List<int>();
            [SerializeField] private List<Trait> inherentResults = new List<Trait>();

            public Item.CraftingType RequiredCraftingType { get { return requiredCraftingType; } }
            public List<int> ValueThresholds { get { return valueThresholds; } }
            public List<Trait> InherentResults { get { return inherentResults; } }
        }

        /// <summary>
        /// Defaults to -1. The setter lets an id be assigned after the asset is created.
        /// </summary>
        [SerializeField] private int serializationId = -1;
        [SerializeField] private Item resultingItem;
        [SerializeField] private int itemsProduced = 1;
        [SerializeField] private int hoursSpent;
        [SerializeField] private string unlockKey;
        [SerializeField] private List<RequirementEntry> requirements = new List<RequirementEntry>();
        [SerializeField] private List<InherentTraitOption> inherentTraits = new List<InherentTraitOption>();

        public int SerializationId { get { return serializationId; } set { serializationId = value; } }
        public Item ResultingItem { get { return resultingItem; } }
        public int ItemsProduced { get { return itemsProduced; } }
        public int HoursSpent { get { return hoursSpent; } }
        public string UnlockKey { get { return unlockKey; } }
        public List<RequirementEntry> Requirements { get { return requirements; } }
        public List<InherentTraitOption> InherentTraits { get { return inherentTraits; } }
    }
}
