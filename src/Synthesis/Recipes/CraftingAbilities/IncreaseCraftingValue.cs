/*
 * Crafting ability asset that pays the base costs, adds a flat amount to CraftingValueBonus, then
 * scales the whole bonus by a multiplier.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/IncreaseCraftingValue")]
    public class IncreaseCraftingValue : CraftingAbility
    {
        [SerializeField] private int flatCraftingValue;
        [SerializeField] private float multiplierCraftingValue = 1;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.CraftingValueBonus += flatCraftingValue;
            // The multiplier also scales bonus left by earlier abilities, and the result
            // truncates: bonus 10, flat 5 and multiplier 1.5 give (int)22.5 = 22.
            item.CraftingValueBonus = (int)(item.CraftingValueBonus * multiplierCraftingValue);
        }
    }
}
