/*
 * Shows a SynthesisItem's quality and its four colour amounts. For each inherent trait element it
 * also shows the amount of the colour that element's trait option requires.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes.UI;
using Synthesis.Recipes;
using Inventory.UI;
using Inventory;
namespace Synthesis.Recipes.UI
{
    public class SynthesisItemPreviewUI : MonoBehaviour
    {
        [SerializeField] private Text qualityField;
        [SerializeField] private Text redAmountField;
        [SerializeField] private Text blueAmountField;
        [SerializeField] private Text yellowAmountField;
        [SerializeField] private Text purpleAmountField;

        [SerializeField] private List<SynthesisItemInherentElement> itemInherentElements;
        public void SetUI(SynthesisItem synthesisItem)
        {
            // Quality above Item.MAXQUALITY is shown as the maximum.
            qualityField.text = Mathf.Min(Item.MAXQUALITY, synthesisItem.Quality).ToString();
            redAmountField.text = synthesisItem.RedAmount.ToString();
            blueAmountField.text = synthesisItem.BlueAmount.ToString();
            yellowAmountField.text = synthesisItem.YellowAmount.ToString();
            purpleAmountField.text = synthesisItem.PurpleAmount.ToString();

            // Element i is paired with Recipe.InherentTraits[i], so the recipe needs at least as
            // many inherent traits as there are elements.
            for (int i = 0; i < itemInherentElements.Count; i++)
            {
                // Only the option's own colour counts: a Blue option with BlueAmount 12 gets 12,
                // and a type outside the four gets 0.
                int s = 0;
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Red)
                {
                    s = s + synthesisItem.RedAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Blue)
                {
                    s = s + synthesisItem.BlueAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Yellow)
                {
                    s = s + synthesisItem.YellowAmount;
                }
                if (synthesisItem.Recipe.InherentTraits[i].RequiredCraftingType == Item.CraftingType.Purple)
                {
                    s = s + synthesisItem.PurpleAmount;
                }
                itemInherentElements[i].SetUI(synthesisItem.Recipe.InherentTraits[i], s);
            }
        }
    }
}
