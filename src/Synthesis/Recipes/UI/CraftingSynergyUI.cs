/*
 * Runs the screen where ingredients are stacked into a SynthesisItem and an assistant's crafting
 * abilities are chosen. SetUI must be called first: it links the item back to this component, sets
 * the cost budget, spawns one toggle element per ingredient and opens the assistant grid. Each
 * ingredient click either stacks or unstacks that item and refreshes the preview. Once every
 * ingredient is stacked, pressing Return opens the trait screen once.
 */
using System.Collections.Generic;
using UnityEngine;
using Synthesis.Recipes;
using UnityEngine.UI;
using AdventureParty;
using Synthesis.Traits;
using Synthesis.Recipes.CraftingAbilities;

namespace Synthesis.Recipes.UI {
    public class CraftingSynergyUI : MonoBehaviour {

        IngredientSelectionUI previousUI;

        Recipe currentRecipe;

        public SynthesisItem CurrentItem { get { return currentItem; } set { currentItem = value; } }

        SynthesisItem currentItem;


        [SerializeField] Transform ingredientElementParent;
        [SerializeField] GameObject ingredientElementPrefab;

        [SerializeField] Text itemCostField;
        [SerializeField] SynthesisItemPreviewUI previewUI;

        [SerializeField] CraftingAbilities.UI.CraftingAbilityUI abilityUI;

        List<Item> unselectedItems = new List<Item>();
        List<Item> selectedItems = new List<Item>();

        List<Item> unusedIngredients;
        List<GameObject> ingredientElements = new List<GameObject>();

        [SerializeField] GameObject traitUIPrefab;

        GameObject nextUi;

        [SerializeField] AdventureParty.UI.CharacterGridSelect gridSelect;
        List<AdventurePartyMember> assistantList;
        /// <summary>
        /// Cycled by SelectAssitant; originalAssistantIndex holds the one picked from the grid, and
        /// ResetAssistant returns to it.
        /// </summary>
        int assistantIndex;
        int originalAssistantIndex;

        public void SetUI(Recipe _currentRecipe, IngredientSelectionUI _previousUI, SynthesisItem _currentItem) {
            currentRecipe = _currentRecipe;
            previousUI = _previousUI;

            CurrentItem = _currentItem;

            unselectedItems.AddRange(CurrentItem.Ingredients);

            // The budget grows with crafting level, e.g. level 5 allows a cost of 25.
            CurrentItem.MaxCost = PlayerParty.Instance.PlayerCraftingLevel + 20;
            CurrentItem.CostRemaining = CurrentItem.MaxCost;

            // Must come before ClearStats so the item can call ResetAssistant on this component.
            CurrentItem.SynergyUI = this;

            CurrentItem.ClearStats();
            PreviewUISet();            

            unusedIngredients = new List<Item>();
            unusedIngredients.AddRange(CurrentItem.Ingredients);

            //Spawn
            for(int i = 0; i < unusedIngredients.Count; i++) {
                GameObject element = GameObject.Instantiate(ingredientElementPrefab, ingredientElementParent);
                ingredientElements.Add(element);

                Item item = unusedIngredients[i];
                IngredientElementForSynergy ingredientElement = element.GetComponent<IngredientElementForSynergy>();
                ingredientElement.SetUI(item);

                // The closure uses the captured item and element, and membership in
                // unusedIngredients decides whether a click adds or removes.
                element.GetComponentInChildren<Button>().onClick.AddListener(() => {
                    if(unusedIngredients.Contains(item)) {
                        AddItem(item, ingredientElement);
                    }
                    else {
                        RemoveItem(item, ingredientElement);

                    }
                });
            }

            assistantList = PlayerParty.Instance.UnlockedCharacters;
            // The first unlocked character is left out of the assistant choices.
            assistantList.RemoveAt(0);
            gridSelect.SetUI(assistantList, null, SelectAssistant);
        }

        private void Update() {
            // nextUi keeps the trait screen from being opened more than once.
            if(Input.GetKeyDown(KeyCode.Return) && unusedIngredients.Count == 0 && nextUi == null) {
                nextUi = GameObject.Instantiate(traitUIPrefab, transform.parent);
                nextUi.GetComponent<TraitUI>().SetUI(currentRecipe, CurrentItem);
            }

            // Refreshed every frame because abilities can change the remaining cost at any time.
            itemCostField.text = "IC: " + CurrentItem.CostRemaining;
        }
        
        void AddItem(Item item, IngredientElementForSynergy ingredientElement) {
            unusedIngredients.Remove(item);

            CurrentItem.AddOrRemoveItem(item);
            previewUI.SetUI(CurrentItem);

            ingredientElement.SelectItem();
        }

        void RemoveItem(Item item, IngredientElementForSynergy ingredientElement) {
            unusedIngredients.Add(item);

            CurrentItem.RemoveStackItem(item);
            previewUI.SetUI(CurrentItem);

            ingredientElement.UnselectItem();

            //Items stacked after it leave the stack with it
            for(int i = 0; i < ingredientElements.Count; i++) {
                Item later = CurrentItem.Ingredients[i];
                if(!CurrentItem.ContainsStackItem(later) && !unusedIngredients.Contains(later)) {
                    unusedIngredients.Add(later);
                    ingredientElements[i].GetComponent<IngredientElementForSynergy>().UnselectItem();
                }
            }
        }

        void PreviewUISet() {
            previewUI.SetUI(CurrentItem);
        }

        void UpdateItemPointField() {
            itemCostField.text = CurrentItem.CostRemaining.ToString();
        }

        void SelectAssistant(AdventurePartyMember assistant) {
            assistantIndex = assistantList.FindIndex((AdventurePartyMember obj) => obj == assistant);
            originalAssistantIndex = assistantIndex;

            List<CraftingAbility> currentAbilities = new List<CraftingAbility>();
            // Only abilities whose friendship requirement the assistant meets are offered.
            foreach(AdventurePartyMember.CraftingAbilityUnlock unlock in assistant.AbilityUnlocks) {
                if(unlock.requiredFriendshipLevel <= assistant.FriendshipLevel) {
                    currentAbilities.Add(unlock.ability);
                }
            }

            // PreviewUISet is passed so that ability changes can refresh the preview.
            abilityUI.SetUI(currentAbilities, PreviewUISet, CurrentItem, assistant.FaceIcon);

            // Removes the whole selection grid after the first choice.
            GameObject.Destroy(gridSelect.transform.parent.gameObject);
        }

        public void SelectAssitant(int indexChange) {
            // Wraps in both directions, and adding the count keeps negative remainders in range.
            // Example: 3 assistants, index 0, change -1 gives 2.
            assistantIndex = ((assistantIndex + indexChange) % assistantList.Count + assistantList.Count) % assistantList.Count;

            AdventurePartyMember assistant = assistantList[assistantIndex];

            List<CraftingAbility> currentAbilities = new List<CraftingAbility>();
            foreach(AdventurePartyMember.CraftingAbilityUnlock unlock in assistant.AbilityUnlocks) {
                if(unlock.requiredFriendshipLevel <= assistant.FriendshipLevel) {
                    currentAbilities.Add(unlock.ability);
                }
            }

            abilityUI.SetUI(currentAbilities, PreviewUISet, CurrentItem, assistant.FaceIcon);
        }

        public void ResetAssistant() {
            assistantIndex = originalAssistantIndex;
        }
    }
}
