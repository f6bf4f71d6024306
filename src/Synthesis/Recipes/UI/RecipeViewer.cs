/*
 * Displays a recipe's resulting item, how many it produces, and one line per requirement,
 * refreshed on Start and whenever UpdateUI is called after CurrentRecipe changes.
 */
using Inventory;
using Inventory.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.UI {
    public class RecipeViewer : MonoBehaviour {
        public Recipe CurrentRecipe { get { return currentRecipe; } set { currentRecipe = value; } }
        [SerializeField] Recipe currentRecipe;

        [SerializeField] Sprite defaultTargetSprite;
        [SerializeField] Text quantityField;
        [SerializeField] ItemDetailUI itemDetailUI;
        [SerializeField] List<IngredientRequirementUI> ingredientRequirements;

        void Start() {
            UpdateUI();
        }

        public void UpdateUI() {
            if(CurrentRecipe != null) {
                itemDetailUI.SetUI(currentRecipe.ResultingItem);
                quantityField.text = "x" + currentRecipe.ItemsProduced;
            }
            else {
                // The cast selects the Item overload of SetUI for the null case.
                itemDetailUI.SetUI((Item)null);
                quantityField.text = "";
            }

            // Row i shows the recipe's requirement i. Rows past the requirement count, or all rows
            // when there is no recipe, are blanked, and requirements beyond the row count are not
            // shown.
            for(int i = 0; i < ingredientRequirements.Count; i++) {
                if(CurrentRecipe == null || i >= CurrentRecipe.Requirements.Count) {
                    ingredientRequirements[i].SetUI(null, 0);
                }
                else {
                    ingredientRequirements[i].SetUI(CurrentRecipe.Requirements[i].Requirement, CurrentRecipe.Requirements[i].Quantity);
                }
            }
        }
    }
}
