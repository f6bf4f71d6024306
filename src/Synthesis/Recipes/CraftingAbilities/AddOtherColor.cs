/*
 * Crafting ability asset that pays its colour costs through the base class and then adds four
 * configured boosts to the item's red, blue, yellow and purple amounts.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;
    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/AddOtherColor")]
    public class AddOtherColor : CraftingAbility
    {
        [SerializeField] private int redBoost;
        [SerializeField] private int blueBoost;
        [SerializeField] private int yellowBoost;
        [SerializeField] private int purpleBoost;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            // Paying comes first, so a colour that is both charged and boosted ends at amount
            // minus cost plus boost. For example, red 5 with RedCost 2 and redBoost 3 gives 6.
            base.ApplyCraftingAbility(item, synergyUI);
            item.RedAmount += redBoost;
            item.BlueAmount += blueBoost;
            item.YellowAmount += yellowBoost;
            item.PurpleAmount += purpleBoost;
        }
    }

}
