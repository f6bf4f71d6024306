/*
 * Crafting ability asset that pays the base colour costs, then adds amount to the item's Cost, so
 * the sign sets the direction: amount −2 turns Cost 10 into 8.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/CostReduction")]
    public class CostReduction : CraftingAbility
    {
        [SerializeField] private int amount;

        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            item.Cost += amount;
        }
    }

}
