/*
 * Holds the working state of one synthesis: the chosen recipe, its ingredients, and a crafting
 * stack of items and crafting abilities applied in order. Calculate rebuilds every stat from
 * scratch by clearing them and replaying the stack, so adding or removing an entry goes through a
 * full recalculation. Crafting abilities change the stats through ApplyCraftingAbility during that
 * replay. MakeAResultItem then turns the final stats into a new item copied from the recipe's
 * result, and the optional CraftingSynergyUI link receives ResetAssistant on every stat clear.
 */
using I2.Loc;
using System.Collections.Generic;
using Synthesis.Traits;
using UnityEngine;
using UnityEngine.UI;
using Inventory;

namespace Synthesis.Recipes {
    public class SynthesisItem {
        public Recipe Recipe { get { return recipe; } set { recipe = value; } }
        private Recipe recipe;

        List<Item> ingredients = new List<Item>();

        int redAmount; public int RedAmount { get { return redAmount; } set { redAmount = value; } }
        int blueAmount; public int BlueAmount { get { return blueAmount; } set { blueAmount = value; } }
        int yellowAmount; public int YellowAmount { get { return yellowAmount; } set { yellowAmount = value; } }
        int purpleAmount; public int PurpleAmount { get { return purpleAmount; } set { purpleAmount = value; } }

        int abilityQuality; public int AbilityQuality { get { return abilityQuality; } set { abilityQuality = value; } }
        int ingredientQuality; public int IngredientQuality { get { return ingredientQuality; } set { ingredientQuality = value; } }

        /// <summary>
        /// Total quality is the averaged ingredient quality plus whatever abilities add.
        /// </summary>
        public int Quality { get { return AbilityQuality + IngredientQuality; } }

        int cost; public int Cost { get { return cost; } set { cost = value; } }
        int craftingValueBonus; public int CraftingValueBonus { get { return craftingValueBonus; } set { craftingValueBonus = value; } }

        /// <summary>
        /// Ordered: removing an entry also drops everything after it.
        /// </summary>
        List<UnityEngine.Object> craftingStack = new List<UnityEngine.Object>();

        public List<Item> Ingredients { get { return ingredients; } set { ingredients = value; } }

        Traits.Trait inheritedTrait; public Traits.Trait InheritedTrait { get { return inheritedTrait; } set { inheritedTrait = value; } }

        public int BonusItems { get { return bonusItems; } set { bonusItems = value; } }
        public int MaxCost { get { return maxCost; } set { maxCost = value; } }
        public int CostRemaining { get { return costRemaining; } set { costRemaining = value; } }

        int bonusItems;
        int maxCost = 999;
        int costRemaining;

        UI.CraftingSynergyUI synergyUI;
        public UI.CraftingSynergyUI SynergyUI { get { return synergyUI; } set { synergyUI = value; } }

        /// <summary>
        /// A preview object not yet in the stack is replayed last and counted in the divisor,
        /// showing the result of adding it. A preview already in the stack stops the replay at its
        /// first occurrence, showing the stats as if it and everything after it were removed.
        /// </summary>
        public void Calculate(Object previewItem = null) {
            bool assumeItemInStack = false;
            // The divisor starts from all ingredients, not only the stacked ones. Example: 3
            // ingredients, two stacked with quality 40 and 50, no preview, gives 90 / 3 = 30.
            int itemsIncludingStack = Ingredients.Count;
            if(!craftingStack.Contains(previewItem) && previewItem != null) {
                itemsIncludingStack++;
            }
            else if(previewItem != null) {
                assumeItemInStack = true;//If clicking ToE
            }
              
            List<Object> calcList = new List<Object>();
            calcList.AddRange(craftingStack);

            if(previewItem != null) {
                calcList.Add(previewItem);
            }

            ClearStats();
            foreach(Object obj in calcList) {
                if(previewItem == obj && assumeItemInStack)
                    break;

                CalculateStackItem(obj);
            }

            // Avoids dividing by zero when there are no ingredients.
            if(itemsIncludingStack == 0) {
                IngredientQuality = 0;
                return;
            }
            // Integer division, so the average truncates.
            IngredientQuality /= itemsIncludingStack;
        }

        public void AddOrRemoveItem(Object stackItem) {
            if(craftingStack.Contains(stackItem)) {
                RemoveStackItem(stackItem);
                return;
            }
            else {
                craftingStack.Add(stackItem);
                Calculate();
            }
        }

        void CalcOnlyNewItem(Object stackItem) {
            CalculateStackItem(stackItem);
        }

        void CalculateStackItem(Object stackItem) {
            Item item = stackItem as Item;

            if(item != null) {
                // Cost is charged before the check, so an item that overflows the budget still
                // lowers CostRemaining but adds nothing. Example: MaxCost 25 and three items
                // costing 10 leave 15, then 5, then -5, and the third is ignored.
                CostRemaining -= item.ItemCost;
                if(CostRemaining < 0) {
                    return;
                }

                IngredientQuality += item.Quality;
                RedAmount += ((item.CraftingTypes & Item.CraftingType.Red) != 0 ? item.CraftingValue : 0);
                BlueAmount += ((item.CraftingTypes & Item.CraftingType.Blue) != 0 ? item.CraftingValue : 0);
                YellowAmount += ((item.CraftingTypes & Item.CraftingType.Yellow) != 0 ? item.CraftingValue : 0);
                PurpleAmount += ((item.CraftingTypes & Item.CraftingType.Purple) != 0 ? item.CraftingValue : 0);
            }

            CraftingAbilities.CraftingAbility ability = stackItem as CraftingAbilities.CraftingAbility;

            if(ability != null) {
                // Abilities receive this object and can change any of its stats directly.
                ability.ApplyCraftingAbility(this, synergyUI);
            }
        }

        public void RemoveStackItem(Object stackItem) {
            int indexOfSI = craftingStack.FindIndex((Object si) => si == stackItem);
            craftingStack.RemoveRange(indexOfSI, craftingStack.Count - (indexOfSI));
            Calculate();
        }

        public bool ContainsStackItem(Object stackItem) {
            return craftingStack.Contains(stackItem);
        }

        /// <summary>
        /// The recalculation inside ResetStack runs before the ingredients are added, so the stats
        /// reflect an empty stack until Calculate is called again.
        /// </summary>
        public void IngredientsAsStack() {
            ResetStack();
            craftingStack.AddRange(ingredients);
        }

        public void ResetStack() {
            craftingStack.Clear();
            Calculate();
        }
        public void ClearStats() {
            IngredientQuality = 0;
            AbilityQuality = 0;
            RedAmount = 0;
            BlueAmount = 0;
            YellowAmount = 0;
            PurpleAmount = 0;
            Cost = 0;
            CraftingValueBonus = 0;
            BonusItems = 0;

            // Restores the full budget for the replay that follows.
            CostRemaining = MaxCost;

            synergyUI?.ResetAssistant();
        }

        public Item MakeAResultItem(List<Trait> traits) {
            // Works on a fresh copy so the recipe's resulting item is not modified.
            Item item = GameObject.Instantiate(recipe.ResultingItem);

            item.CraftingValue += CraftingValueBonus;

            item.Traits.Clear();
            if(traits != null) {
                item.Traits.AddRange(traits);
            }

            item.InherentTraits.Clear();
            // For each option, the color total chosen by its required crafting type is compared
            // with the thresholds from the last index down. The first threshold not above the
            // total picks the trait at the same index, and a null trait there yields none.
            // Example: thresholds 10, 20, 30 with red 25 select index 1. A type matching none of
            // the four colors compares against 0.
            foreach(Recipe.InherentTraitOption option in recipe.InherentTraits) {
                int compareValue = 0;
                if(option.RequiredCraftingType == Item.CraftingType.Red) {
                    compareValue = redAmount;
                }
                if(option.RequiredCraftingType == Item.CraftingType.Blue) {
                    compareValue = blueAmount;
                }
                if(option.RequiredCraftingType == Item.CraftingType.Yellow) {
                    compareValue = yellowAmount;
                }
                if(option.RequiredCraftingType == Item.CraftingType.Purple) {
                    compareValue = purpleAmount;
                }

                for(int i = option.ValueThresholds.Count - 1; i >= 0; i--) {
                    if(option.ValueThresholds[i] <= compareValue) {
                        Trait inherentProduces = option.InherentResults[i];
                        if(inherentProduces == null)
                            break;

                        item.InherentTraits.Add(inherentProduces);
                        break;
                    }
                }
            }

            // Quality is capped at Item.MAXQUALITY, and the cost discount never drives ItemCost
            // below zero.
            item.Quality = Mathf.Min(Item.MAXQUALITY, Quality);
            item.ItemCost = Mathf.Max(0, item.ItemCost - Cost);


            // Ingredient traits, inherent first, act on the result before the result's own traits
            // run, so time traits see changes made by ingredient traits.
            foreach(Item i in ingredients) {
                List<Trait> iTraits = new List<Trait>();
                iTraits.AddRange(i.InherentTraits);
                iTraits.AddRange(i.Traits);

                foreach(Trait t in iTraits) {
                    (t as ISynthesisIngredientTrait)?.ModifySynthesisItem(item);
                }
            }
            foreach(Trait t in item.InherentTraits) {
                (t as ISynthesisTimeTrait)?.ModifyItem(item);
            }
            foreach(Trait t in item.Traits) {
                ISynthesisTimeTrait currentTrait = t as ISynthesisTimeTrait;
                if(currentTrait == null)
                    continue;

                currentTrait.ModifyItem(item);
            }

            
            return item;
        }
    }
}
