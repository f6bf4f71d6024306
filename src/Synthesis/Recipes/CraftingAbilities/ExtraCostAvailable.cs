/*
 * Crafting ability asset that pays the base colour costs and then raises the item's CostRemaining
 * by extraCost; a negative value lowers it.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes;
    using Synthesis.Recipes.UI;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/ExtraCostAvailable")]

    public class ExtraCostAvailable : CraftingAbility
    {
        [SerializeField] private int extraCost;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.CostRemaining += extraCost;
        }
    }

}
