/*
 * Fills one recipe row with the result's localized name, a count of inventory items sharing the
 * result's name key, and a craftable or cannot-craft icon. The one-step-removed icon is always
 * hidden here.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.UI
{
    public class RecipeSelectElementUI : MonoBehaviour
    {
        [SerializeField] private Image CraftableIcon;
        [SerializeField] private Image CannotCraftIcon;
        [SerializeField] private Image OneStepRemovedCraftable;
        [SerializeField] private Text NameField;
        [SerializeField] private Text QuantityField;

        public void SetUI(Recipe recipe)
        {
            NameField.GetComponent<Localize>().Term = recipe.ResultingItem.NameKey;
            int quantity =0;
            // Counts every inventory item whose name key equals the result's.
            foreach(var item in Inventory.InventoryObject.Instance.ItemsInInventory)
            {
                if (item.NameKey == recipe.ResultingItem.NameKey)
                    quantity++;
            }

            QuantityField.text = "x" +quantity;
            OneStepRemovedCraftable.enabled = false;
            
            bool hasIngredients = true;

            foreach (var ingredient in recipe.Requirements)
            {
                // A requirement fails when fewer inventory items match than its Quantity, for
                // example Quantity 2 with one match. The first failure ends the check, and a
                // recipe with no requirements counts as craftable.
                if (ingredient.Quantity > ingredient.Requirement.ReturnOnlyMatches(Inventory.InventoryObject.Instance.ItemsInInventory).Count)
                {
                    hasIngredients = false;
                    break;
                }
            }
            // Only one of the two icons is disabled; the other keeps its prefab state.
            if(hasIngredients)
            {
                CannotCraftIcon.enabled = false;
                return;
            }
            CraftableIcon.enabled = false; 
        }

    }

}
