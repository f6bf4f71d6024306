/*
 * Moves PurpleCost from purple into each of red, blue and yellow. For example, PurpleCost 2 turns
 * purple 5 and red 1 into purple 3 and red 3.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    public class ConvertPurpleToOthers : CraftingAbility
    {
        /// <summary>
        /// Replaces the base payment, so red, blue and yellow costs are not deducted.
        /// </summary>
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            item.PurpleAmount -= PurpleCost;
            item.RedAmount += PurpleCost;
            item.BlueAmount += PurpleCost;
            item.YellowAmount += PurpleCost;
        }
    }

}
