/*
 * Lists inventory items that match a requirement as selectable rows. Each row calls the given
 * select callback on click and shows the item in the detail panel on inspect. A search bar filters
 * the rows whenever its text changes, and the text "Search..." is treated as a placeholder rather
 * than a query.
 */
using System;
using System.Collections.Generic;
using Inventory;
using Inventory.UI;
using Synthesis.Traits;
using UnityEngine;
using UnityEngine.UI;

namespace Synthesis.Recipes.CraftingAbilities.UI {
    public class ExtraIngredientSelectionUI : MonoBehaviour {
        [SerializeField] private Transform ingredientElementParent;
        [SerializeField] private GameObject ingredientListElementPrefab;
        private List<GameObject> currentIngredientList = new List<GameObject>();
        /// <summary>
        /// SetUI adds to this with +=, so repeated SetUI calls on one instance build up callbacks.
        /// </summary>
        private Action<InventoryItemElement> IngredientSelectCallback;
        [SerializeField] InputField searchBar;
        private string lastFrameSearch = "";
        [SerializeField] ItemDetailUI detailUI;

        public void SetUI(RecipeRequirement requirement, Action<InventoryItemElement> Callback) {
            // The cast picks the Item overload and clears the detail panel.
            detailUI.SetUI((Item)null);
            IngredientSelectCallback += Callback;
            PopulateList(requirement);
        }

        void Update() {
            // Clears the placeholder as soon as the field gains focus.
            if (searchBar.isFocused && searchBar.text == "Search...") {
                searchBar.text = "";
            }
            // Filtering runs only on frames where the text differs from the last filtered text.
            if ((searchBar.text != "Search...") && (searchBar.text != lastFrameSearch)) {
                lastFrameSearch = searchBar.text;
                foreach (GameObject obj in currentIngredientList) {
                    Item item = obj.GetComponent<InventoryItemElement>().TargetInventoryItem;
                    // Case-sensitive substring match against localization keys, not displayed
                    // text; an empty query matches every item, so clearing the search shows all
                    // rows.
                    if (item.NameKey.Contains(lastFrameSearch)) {
                        obj.SetActive(true);
                    }
                    else {
                        List<Trait> traits = new List<Trait>();
                        traits.AddRange(item.Traits);
                        traits.AddRange(item.InherentTraits);
                        bool matches = false;
                        foreach (Trait trait in traits) {
                            // Otherwise an item stays visible if any regular or inherent trait's
                            // name or description key contains the query.
                            if (trait.NameKey.Contains(lastFrameSearch) || trait.DescriptionKey.Contains(lastFrameSearch)) {
                                matches = true;
                            }
                        }
                        obj.SetActive(matches);
                    }
                }
            }
        }

        public void PopulateList(RecipeRequirement category) {
            currentIngredientList.Clear();
            foreach (Item item in InventoryObject.Instance.ItemsInInventory) {
                if (category.Matches(item)) {
                    GameObject obj = Instantiate(ingredientListElementPrefab, ingredientElementParent);
                    // Rows receive the delegate as it stands now, which is why SetUI adds the
                    // callback before populating.
                    obj.GetComponent<InventoryItemElement>().Set(item, IngredientSelectCallback, InspectIngredient);
                    currentIngredientList.Add(obj);
                }
            }
        }

        public void InspectIngredient(InventoryItemElement item) {
            detailUI.SetUI(item.TargetInventoryItem);
        }
    }
}
