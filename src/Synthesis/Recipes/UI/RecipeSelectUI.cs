/*
 * Lists the recipes for a category, giving each unlocked recipe whose result matches a row from
 * the prefab. Clicking a row opens a fresh ingredient selection panel for that recipe, and
 * hovering it shows the recipe in the viewer. Each call destroys the rows left by the previous
 * call first.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Recipes;
using Synthesis.Recipes.UI;
using Unlocks;
using Library.UI;
using UnityEngine.UI;
namespace Synthesis.Recipes.UI
{
    public class RecipeSelectUI : MonoBehaviour
    {
        [SerializeField] private RecipeList recipes;
        [SerializeField] private GameObject elementPrefab;
        [SerializeField] private Transform listParent;
        [SerializeField] private Toggle defaultMenu;

        [SerializeField] private GameObject IngredientSelectUI;

        [SerializeField] private RecipeViewer viewer;
        private List<GameObject> currentList = new List<GameObject>();

       
        public void PopulateList(RecipeRequirement category)
        {
            foreach (var item in currentList)
            {
                Destroy(item);
            }
            currentList.Clear();

            foreach (var recipe in recipes.GetRecipes(false))
            {
                // Recipes not unlocked by their UnlockKey are skipped before the category test.
                if (!UnlockManager.Unlocked(recipe.UnlockKey))
                    continue;
                if (category.Matches(recipe.ResultingItem))
                {
                    GameObject temp = Instantiate(elementPrefab, listParent);
                    temp.GetComponent<RecipeSelectElementUI>().SetUI(recipe);
                    // Each loop pass has its own recipe variable, so every button and hover
                    // handler keeps the recipe of its own row.
                    temp.GetComponent<Button>().onClick.AddListener(() => MakeIngredientSelectUI(recipe));
                    OnHoverGeneric hovery = temp.GetComponent<OnHoverGeneric>();
                    hovery.OnHoverEvents += () =>
                    {
                        viewer.CurrentRecipe = recipe;
                        viewer.UpdateUI();
                    };
                    currentList.Add(temp);
                }
            }

        }
        private void MakeIngredientSelectUI(Recipe recipe)
        {
            // A new panel is made per click under this object's first child, so its StartUI always
            // runs on a fresh instance.
            GameObject temp = Instantiate(IngredientSelectUI, transform.GetChild(0));
            temp.GetComponent<IngredientSelectionUI>().StartUI(recipe);
        }
    }

}
