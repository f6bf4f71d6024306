/*
 * Crafting ability asset that adds a configured count to the item's BonusItems and then deducts
 * the base colour costs; TraitUI makes ItemsProduced plus BonusItems results.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/AdditionalQuantity")]
    public class AdditionalQuantity : CraftingAbility
    {
        [SerializeField] private int bonusQuanity;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            item.BonusItems += bonusQuanity;
            base.ApplyCraftingAbility(item, synergyUI);
        }
    }

}
