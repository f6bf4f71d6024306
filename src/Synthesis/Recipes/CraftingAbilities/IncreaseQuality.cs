/*
 * Crafting ability asset that pays base costs and raises AbilityQuality by a flat amount plus the
 * multiplier's share of Quality.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/IncreaseQuality")]
    public class IncreaseQuality : CraftingAbility
    {
        [SerializeField] private int flatQualityIncrease;
        [SerializeField] private float multiplierQualityIncrease = 1;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.AbilityQuality += flatQualityIncrease;
            // Adds only the extra part of Quality times the multiplier, truncated: Quality 45 with
            // multiplier 1.5 adds (int)(67.5 − 45) = 22, and the default 1 adds nothing.
            item.AbilityQuality += (int)(item.Quality*multiplierQualityIncrease - item.Quality);
        }
    }

}
