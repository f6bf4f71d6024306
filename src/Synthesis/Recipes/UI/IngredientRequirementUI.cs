/*
 * Fills one ingredient line of a recipe with its name, icon and needed quantity, plus a warning
 * icon when the inventory holds too few matching items.
 */
using Inventory;
using UnityEngine;
using UnityEngine.UI;


namespace Synthesis.Recipes.UI {
    public class IngredientRequirementUI : MonoBehaviour {

        [SerializeField] Image ingredientIcon;
        [SerializeField] Text ingredientNameField;
        [SerializeField] Text quantityField;
        [SerializeField] Image notEnoughIngredientIcon;

        public void SetUI(RecipeRequirement requirement, int quantity) {
            // A null requirement blanks the whole line.
            if(requirement == null) {
                quantityField.text = "";
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = "";
                ingredientIcon.enabled = false;
                notEnoughIngredientIcon.enabled = false;
                return;
            }

            quantityField.text = "x" + quantity;

            // Uses the required item name as the localization term when one is set.
            if(requirement.RequiredName == "") {
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = requirement.DescriptionKey;
            }
            else {
                ingredientNameField.GetComponent<I2.Loc.Localize>().Term = requirement.RequiredName;
            }
            ingredientIcon.sprite = requirement.icon;
            ingredientIcon.enabled = true;

            // Counts the inventory items that pass Matches. Example: needing 3 with only 2 matches
            // shows the warning.
            if(quantity > requirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory).Count) {
                notEnoughIngredientIcon.enabled = true;
            }
            else {
                notEnoughIngredientIcon.enabled = false;
            }
        }
    }
}
