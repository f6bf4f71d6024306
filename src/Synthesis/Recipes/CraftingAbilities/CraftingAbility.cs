/*
 * Base ScriptableObject for crafting abilities that holds four colour costs plus localisation keys
 * and cost display data. It checks whether an item's colour amounts cover those costs, and by
 * default pays them by subtracting. Subclasses override ApplyCraftingAbility and mostly call the
 * base to pay before adding their own effect. Apply does not run the check itself.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes;
    using Synthesis.Recipes.UI;
    public class CraftingAbility : ScriptableObject
    {
        [SerializeField] private int redCost;
        public int RedCost { get => redCost; set => redCost = value; }
        [SerializeField] private int blueCost;
        public int BlueCost { get => blueCost; set => blueCost = value; }
        [SerializeField] private int yellowCost;
        public int YellowCost { get => yellowCost; set => yellowCost = value; }
        [SerializeField] private int purpleCost;
        public int PurpleCost { get => purpleCost; set => purpleCost = value; }


        [SerializeField] private string nameKey;
        public string NameKey { get => nameKey; set => nameKey = value; }
        [SerializeField] private string descriptionKey;
        public string DescriptionKey { get => descriptionKey; set => descriptionKey = value; }
        [SerializeField] private string costText;
        public string CostText { get => costText; set => costText = value; }
        [SerializeField] private Color costColor = Color.black;
        public Color CostColor { get => costColor; set => costColor = value; }
        /// <summary>
        /// A zero cost always passes, even when the item's amount is negative. For example, RedCost
        /// 3 fails with RedAmount 2 and passes with 3.
        /// </summary>
        public virtual bool CheckCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            if (item.RedAmount < RedCost && RedCost != 0)
                return false;
            if (item.BlueAmount < BlueCost && BlueCost != 0)
                return false;
            if (item.YellowAmount < YellowCost && YellowCost != 0)
                return false;
            if (item.PurpleAmount < PurpleCost && PurpleCost != 0)
                return false;
            return true;
        }
        /// <summary>
        /// Subtracts every cost without checking, so amounts can drop below zero when Check was not
        /// consulted first.
        /// </summary>
        public virtual void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            item.RedAmount -= RedCost;
            item.BlueAmount -= BlueCost;
            item.YellowAmount -= YellowCost;
            item.PurpleAmount -= PurpleCost;
        }
        /// <summary>
        /// Always true in the base class; subclasses may override it to gate availability.
        /// </summary>
        public virtual bool IsUnlocked()
        {
            return true;
        }
    }
}
