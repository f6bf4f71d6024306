/*
 * Drives ingredient picking for one recipe, and StartUI must run first to store the recipe, fill
 * one toggle per requirement and zero a counter per toggle index. SwitchCategory lists the
 * unequipped inventory items that match the chosen requirement. Clicks go to SelectIngredient,
 * which adds items to or removes them from the shared SynthesisItem while keeping each
 * requirement's count at or below its Quantity. When the picks equal the sum of all quantities, a
 * CraftingSynergyUI is spawned; otherwise the view moves to the next requirement still needing
 * items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Inventory;
using Inventory.UI;
using AdventureParty;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Synthesis.Traits;
using Library.UI;

namespace Synthesis.Recipes.UI
{
    public class IngredientSelectionUI : MonoBehaviour
    {

        /// <summary>
        /// Spawned list elements for the requirement on show. PopulateList destroys and rebuilds
        /// them, and the search filter walks them.
        /// </summary>
        private List<GameObject> currentIngredientList = new List<GameObject>();

        /// <summary>
        /// Every picked item across all requirements; its count is compared with the summed
        /// quantities to decide when picking is complete.
        /// </summary>
        private List<Item> selectedIngredients = new List<Item>();
        /// <summary>
        /// Maps requirement index to the number of items picked for it. StartUI adds a zero entry
        /// for every toggle, including toggles past the recipe's requirements, and uses Add, so it
        /// can run only once per instance.
        /// </summary>
        private Dictionary<int, int> selectedIngredientCategories = new Dictionary<int, int>();
        /// <summary>
        /// Maps each item to the requirement index it was picked under, so deselecting decrements
        /// the right counter even while another requirement is on show.
        /// </summary>
        private Dictionary<Item, int> selectedIngredientCategory = new Dictionary<Item, int>();

        private Recipe recipe;
        /// <summary>
        /// −1 means no requirement is listed; PopulateList sets it back to −1 when given a null
        /// category.
        /// </summary>
        private int currentCategoryIndex = -1;

        [SerializeField] private List<IngredientRequirementToggle> toggles;
        [SerializeField] private SynthesisItemPreviewUI targetItemPreview;
        [SerializeField] private ItemDetailUI ingredientDetail;

        [SerializeField] private Transform ingredientElementParent;
        [SerializeField] private GameObject ingredientListElementPrefab;
        [SerializeField] private GameObject craftingSynergyUI;

        [SerializeField] private SearchBar searchBar;

        public SynthesisItem SynthesisItem
        {
            get { return synthesisItem; }
            set { synthesisItem = value; }
        }
        /// <summary>
        /// The same instance goes to the preview and to the synergy UI, so changes made by any of
        /// them are shared.
        /// </summary>
        private SynthesisItem synthesisItem = new SynthesisItem();

        private void Start()
        {
            // Each text change re-filters the existing elements in place; nothing is rebuilt.
            searchBar.OnTextChange += OnSearchChange;
        }

        private void OnSearchChange(string search)
        {
            // Each element is hidden first and shown again if its item's name key or localized
            // name contains the search text. An empty search matches every string and shows all
            // elements.
            foreach (var obj in currentIngredientList)
            {
                var item = obj.GetComponent<InventoryItemElement>().TargetInventoryItem;
                obj.SetActive(false);
                if (item.NameKey.ToLower().Contains(search) || Library.Localization.GlobalLocalize.Localize(item.NameKey).ToLower().Contains(search))
                {
                    // Logs the match to the console only when the search text is exactly craft.
                    if (search == "craft")
                        print(item.NameKey + " is item");
                    obj.SetActive(true);
                    continue;
                }
                // Traits and InherentTraits are searched together, and the first matching trait is
                // enough to show the element.
                List<Trait> totaltraits = new List<Trait>();
                totaltraits.AddRange(item.Traits);
                totaltraits.AddRange(item.InherentTraits);
                foreach (var trait in totaltraits)
                {
                    if (trait.NameKey.ToLower().Contains(search) || Library.Localization.GlobalLocalize.Localize(trait.NameKey).ToLower().Contains(search))
                    {
                        if (search == "craft")
                            print(item.NameKey + ", " + trait.NameKey);
                        obj.SetActive(true);
                        break;
                    }
                }

            }
        }

        public void StartUI(Recipe target)
        {
            recipe = target;
            SynthesisItem.Recipe = recipe;
            ingredientDetail.SetUI((Item)null);
            for (int i = 0; i < toggles.Count; i++)
            {
                // Toggles past the recipe's requirement count get a null requirement and quantity
                // 0.
                if (i < recipe.Requirements.Count)
                    toggles[i].SetUI(recipe.Requirements[i].Requirement, i, recipe.Requirements[i].Quantity);
                else
                    toggles[i].SetUI(null, i, 0);

                selectedIngredientCategories.Add(i, 0);
            }
            // The first preview is drawn by the coroutine at the end of the frame rather than
            // here.
            StartCoroutine(delayedUiStart());
        }

        IEnumerator delayedUiStart()
        {
            yield return new WaitForEndOfFrame();
            targetItemPreview.SetUI(SynthesisItem);
        }

        public void SwitchCategory(int index)
        {
            // The index is stored before the range check, so an index past the requirements
            // becomes current while the old list stays on show.
            currentCategoryIndex = index;
            if (recipe.Requirements.Count <= index)
                return;
            PopulateList(recipe.Requirements[index].Requirement, currentCategoryIndex);
            // Resets the search text for the newly built list.
            searchBar.Clear();
        }

        public void PopulateList(RecipeRequirement category, int index)
        {
            foreach (var item in currentIngredientList)
            {
                Destroy(item);
            }
            currentIngredientList.Clear();

            // A null requirement leaves the list empty and marks no requirement as current.
            if (category == null)
            {
                currentCategoryIndex = -1;
                return;
            }

            foreach (var item in InventoryObject.Instance.ItemsInInventory)
            {
                if (!category.Matches(item))
                    continue;
                // Equipped items are never offered as ingredients.
                if (PlayerParty.Instance.ItemIsEquipped(item))
                    continue;

                GameObject temp = Instantiate(ingredientListElementPrefab, ingredientElementParent);
                temp.GetComponent<InventoryItemElement>().Set(item, SelectIngredient, InspectIngredient);
                currentIngredientList.Add(temp);
                // Items picked earlier are highlighted again, so picks survive switching between
                // requirements.
                if (IsSelected(item))
                {
                    temp.GetComponent<InventoryItemElement>().Select();
                }
            }
        }
        private bool IsSelected(Item item)
        {
            return selectedIngredients.Contains(item);
        }

        public void SelectIngredient(InventoryItemElement item)
        {
            // Clicking a picked item deselects it, whichever requirement is on show.
            if (selectedIngredients.Contains(item.TargetInventoryItem))
            {
                selectedIngredients.Remove(item.TargetInventoryItem);
                int category = selectedIngredientCategory[item.TargetInventoryItem];
                selectedIngredientCategories[category]--;
                synthesisItem.Ingredients.Remove(item.TargetInventoryItem);
                item.Toggle();
                toggles[category].UpdateText(selectedIngredientCategories[category], recipe.Requirements[category].Quantity);
                return;
            }
            // A full requirement ignores further picks, so counts never exceed each Quantity.
            if (selectedIngredientCategories.ContainsKey(currentCategoryIndex) && selectedIngredientCategories[currentCategoryIndex] == recipe.Requirements[currentCategoryIndex].Quantity)
                return;
            item.Toggle();
            selectedIngredientCategories[currentCategoryIndex]++;
            toggles[currentCategoryIndex].UpdateText(selectedIngredientCategories[currentCategoryIndex], recipe.Requirements[currentCategoryIndex].Quantity);
            selectedIngredients.Add(item.TargetInventoryItem);
            selectedIngredientCategory[item.TargetInventoryItem] = currentCategoryIndex;
            SynthesisItem.Ingredients.Add(item.TargetInventoryItem);



            // Sum of all requirement quantities; for example, quantities 2, 1 and 1 need 4 picks.
            int totalQuantity = 0;
            foreach (var requirement in recipe.Requirements)
            {
                totalQuantity += requirement.Quantity;
            }
            if (selectedIngredients.Count == totalQuantity)
            {
                // Spawned as a child of this object and handed the recipe, this instance and the
                // shared SynthesisItem; ResetStack runs after that handoff.
                GameObject temp = Instantiate(craftingSynergyUI, transform);
                temp.GetComponent<CraftingSynergyUI>().SetUI(recipe,this, SynthesisItem);
                SynthesisItem.ResetStack();
                return;
            }
            // Moves on, wrapping round, until a requirement below its Quantity is found. With
            // quantities 2, 1 and 1, index 0 at 2 and index 1 at 1, it visits 1 and then 2. Fewer
            // picks than the total and no count above its Quantity guarantee a requirement that is
            // not full, so the loop ends; Quantity 0 counts as full.
            while (selectedIngredientCategories[currentCategoryIndex] == recipe.Requirements[currentCategoryIndex].Quantity)
            {
                SwitchCategory((currentCategoryIndex + 1) % recipe.Requirements.Count);
            }
            synthesisItem.IngredientsAsStack();
            
        }
        public void InspectIngredient(InventoryItemElement item)
        {
            // The inspected item goes through SynthesisItem.Calculate before the preview is
            // redrawn, so the preview reflects that call.
            SynthesisItem.Calculate(item.TargetInventoryItem);

            ingredientDetail.SetUI(item.TargetInventoryItem);
            targetItemPreview.SetUI(SynthesisItem);
        }
    }
}
