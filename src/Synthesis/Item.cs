using System;
using System.Collections.Generic;
using System.Linq;
using Synthesis.Traits;
using UnityEngine;

namespace Synthesis
{
    /// <summary>
    /// An item asset: a material, a piece of equipment or a consumable, with its crafting values and traits.
    /// Items in the inventory are clones of these assets.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Item")]
    public class Item : ScriptableObject
    {
        /// <summary>
        /// Upper bound on quality. Crafting clamps results to it, and QualityModifier divides by
        /// it.
        /// </summary>
        public const int MAXQUALITY = 100;

        /// <summary>
        /// Values are powers of two so that several material types can be combined on one item.
        /// </summary>
        [Flags]
        public enum MaterialType
        {
            Plant = 1,
            Mineral = 2,
            Animal = 4,
            Liquid = 8,
        }

        [Flags]
        public enum MaterialType2
        {
            Fuel = 1,
            Cloth = 2,
            Metal = 4,
            Gem = 8,
        }

        /// <summary>
        /// The colours an item adds its crafting value to when used as an ingredient.
        /// </summary>
        [Flags]
        public enum CraftingType
        {
            /// <summary>
            /// An ingredient with several colours adds its full crafting value to each of them; it
            /// is not split between them.
            /// </summary>
            Red = 1,
            Blue = 2,
            Yellow = 4,
            Purple = 8,
        }

        [SerializeField] private string nameKey;
        [SerializeField] private Sprite icon;
        [SerializeField, BitMask(typeof(MaterialType))] private MaterialType materialTypes;
        [SerializeField, BitMask(typeof(MaterialType2))] private MaterialType2 materialType2s;
        [SerializeField] private int quality;
        [SerializeField] private int craftingValue;
        [SerializeField] private int itemCost;
        [SerializeField] private CraftingType craftingTypes;
        [SerializeField] private int basePrice;
        /// <summary>
        /// MakeAResultItem clears and refills these lists on the copy it creates.
        /// </summary>
        [SerializeField] private List<Trait> traits = new List<Trait>();
        [SerializeField] private List<Trait> inherentTraits = new List<Trait>();
        [SerializeField] private Trait affixTrait;

        public string NameKey { get { return nameKey; } }
        public Sprite Icon { get { return icon; } }
        public MaterialType MaterialTypes { get { return materialTypes; } }
        public MaterialType2 MaterialType2s { get { return materialType2s; } }
        public int Quality { get { return quality; } set { quality = value; } }
        public int CraftingValue { get { return craftingValue; } set { craftingValue = value; } }
        public int ItemCost { get { return itemCost; } set { itemCost = value; } }
        public CraftingType CraftingTypes { get { return craftingTypes; } set { craftingTypes = value; } }
        public List<Trait> Traits { get { return traits; } }
        public List<Trait> InherentTraits { get { return inherentTraits; } }

        /// <summary>
        /// The trait this item adds to a weapon when used as an affix material, or null.
        /// </summary>
        public Trait AffixTrait { get { return affixTrait; } }

        /// <summary>
        /// Scales the item's combat numbers by its quality: 1 at quality 0, 2 at <see cref="MAXQUALITY"/>.
        /// </summary>
        public float QualityModifier { get { return 1f + (float)Quality / MAXQUALITY; } }

        /// <summary>
        /// The price of the item in a store: its base price scaled by its quality.
        /// </summary>
        public int StorePrice { get { return Mathf.RoundToInt(basePrice * QualityModifier); } }

        /// <summary>
        /// Applies the traits that modify the item itself (<see cref="ISynthesisTimeTrait"/>), as crafting does.
        /// </summary>
        public void ApplyTraits()
        {
            // Inherent traits run before the regular ones, the same order used when crafting a
            // result.
            foreach (Trait trait in InherentTraits)
            {
                (trait as ISynthesisTimeTrait)?.ModifyItem(this);
            }
            foreach (Trait trait in Traits)
            {
                (trait as ISynthesisTimeTrait)?.ModifyItem(this);
            }
        }

        /// <summary>
        /// True when the other item is the same item: same name, quality and traits.
        /// </summary>
        public bool IsEquivalent(Item other)
        {
            // Traits are compared in order, so the same traits in another order make the items
            // differ. Crafting value, cost and material types are not compared.
            return other != null && NameKey == other.NameKey && Quality == other.Quality &&
                Traits.SequenceEqual(other.Traits) && InherentTraits.SequenceEqual(other.InherentTraits);
        }
    }
}
