/*
 * Crafting ability asset that pays the base colour costs and then calls SelectAssitant on the
 * synergy UI with a configured value.
 */
namespace Synthesis.Recipes.CraftingAbilities
{
    using UnityEngine;
    using Synthesis.Recipes.UI;
    using Synthesis.Recipes;

    [CreateAssetMenu(menuName = "Synthesis/CraftingAbilities/ChangeAssistant")]
    public class ChangeAssistant : CraftingAbility
    {
        [SerializeField] private int assistantChangeValue;
        public override void ApplyCraftingAbility(SynthesisItem item, CraftingSynergyUI synergyUI)
        {
            base.ApplyCraftingAbility(item, synergyUI);
            // Unlike the other abilities shown, this one acts on the synergy UI rather than on the
            // item.
            synergyUI.SelectAssitant(assistantChangeValue);
        }
    }
}
