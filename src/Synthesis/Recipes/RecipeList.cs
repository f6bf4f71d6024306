/*
 * Groups recipes into an asset whose entries may be single recipes or further lists, so content
 * can be nested. GetRecipes flattens that tree depth-first, and the ID helpers and lookups walk
 * the same tree, either through the flattened list or by recursing into each nested list in entry
 * order. Entries of any other ScriptableObject type are skipped by every walk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Synthesis.Recipes {
    [CreateAssetMenu(menuName = "Synthesis/RecipeList")]
    public class RecipeList : ScriptableObject {
        [Tooltip("Can be a recipe or recipe list")]
        [SerializeField] private List<ScriptableObject> recipes;
        /// <summary>
        /// Counts direct entries only, so a nested list counts as one.
        /// </summary>
        public int ListCount { get { return recipes.Count; } }

        public List<Recipe> GetRecipes(bool sorted = false) {
            List<Recipe> recipesList = new List<Recipe>();

            foreach(ScriptableObject recipeObj in recipes) {
                Recipe recipe = recipeObj as Recipe;
                RecipeList recipeList = recipeObj as RecipeList;

                if(recipe != null) {
                    recipesList.Add(recipe);
                }
                else if(recipeList != null) {
                    // Nested lists are flattened unsorted; only the outer call's sorted flag
                    // orders the combined result.
                    recipesList.AddRange(recipeList.GetRecipes());
                }
            }

            if(sorted) {
                // Ascending by SerializationId across the whole flattened set.
                recipesList.Sort((r1, r2) => r1.SerializationId.CompareTo(r2.SerializationId));
            }

            return recipesList;
        }

        public void SetRecipeIDs() {
            Debug.LogError("Editor Only");
        }

        private int GetHighestId() {
            List<Recipe> recipesList = GetRecipes(true);

            // Stays -1 when there are no recipes.
            int id = -1;

            foreach(Recipe r in recipesList) {
                if(r.SerializationId > id) {
                    id = r.SerializationId;
                }
            }

            return id;
        }

        public void ResetRecipeIDs() {
            List<Recipe> recipesList = GetRecipes(true);

            foreach(Recipe r in recipesList) {
                r.SerializationId = -1;
            }
        }


        /// <summary>
        /// Searches entries in order, descending into a nested list at its position, and returns
        /// the SerializationId of the first recipe whose resulting item has the same NameKey; -1
        /// when none matches.
        /// </summary>
        public int GetItemIndexFromItem(Item item) {
            for(int i = 0; i < recipes.Count; i++) {
                RecipeList recipeList = recipes[i] as RecipeList;
                Recipe recipe = recipes[i] as Recipe;

                if(recipeList != null && recipeList.GetItemIndexFromItem(item) != -1)
                    return recipeList.GetItemIndexFromItem(item);
                if(recipe != null && recipe.ResultingItem != null && recipe.ResultingItem.NameKey == item.NameKey)
                    return recipe.SerializationId;
            }

            return -1;
        }

        /// <summary>
        /// Depth-first search in entry order that returns the first recipe whose SerializationId
        /// equals itemIndex, or null. After ResetRecipeIDs every id is -1, so asking for -1 returns
        /// the first recipe found.
        /// </summary>
        public Recipe GetRecipeFromIndex(int itemIndex) {
            foreach(ScriptableObject recipeObj in recipes) {
                RecipeList recipeList = recipeObj as RecipeList;
                Recipe recipe = recipeObj as Recipe;

                if(recipe != null && itemIndex == recipe.SerializationId) {
                    return recipe;
                }
                else if(recipeList != null) {
                    Recipe foundRecipe = recipeList.GetRecipeFromIndex(itemIndex);
                    if(foundRecipe != null) {
                        return foundRecipe;
                    }
                }
            }

            return null;
        }
    }
}
