/*
 * Lists the inventory's combat consumables and lets the player use one. SetUI stores the undo,
 * targeting and finish callbacks and fills the list with items that meet the requirement. A click
 * hands the item's action to targeting and hides the panel. Undo from targeting shows the panel
 * again, and finishing counts down the item's uses.
 */
using System.Collections.Generic;
using Inventory.UI;
using UnityEngine;
using Synthesis;
using UnityEngine.UI;
using Synthesis.Recipes;
using CombatSystem.Units.PlayerLogic;

namespace CombatSystem.UI
{
    public class CombatItemUI : MonoBehaviour
    {
        [SerializeField]
        private Transform ingredientElementParent;
        [SerializeField]
        private GameObject ingredientListElementPrefab;
        [SerializeField]
        private RecipeRequirement ConsumableRequirement;

        [SerializeField]
        private ItemDetailUI detailUI;
        private List<GameObject> currentIngredientList = new List<GameObject>();
        private List<Item> currentlyAvailableItems = new List<Item>();
        private System.Action OnUndo;
        private System.Action<int> OnItemFinish;
        private PlayerTargetting targetting;

        #region Ingredient
        public void PopulateList(List<Item> items)
        {
            foreach (var item in currentIngredientList)
            {
                Destroy(item);
            }

            currentIngredientList.Clear();
            foreach (var item in items)
            {
                var element = Instantiate(ingredientListElementPrefab, ingredientElementParent);
                // Each element gets OnElementClick to use the item and InspectIngredient to show
                // its details.
                element.GetComponent<InventoryItemElement>().Set(item, OnElementClick, InspectIngredient);
                currentIngredientList.Add(element);
            }
        }
        public void InspectIngredient(InventoryItemElement item)
        {
            detailUI.SetUI(item.TargetInventoryItem);
        }
        #endregion

        public void SetUI(System.Action OnUndo, PlayerTargetting targetting, System.Action<int> OnItemFinish)
        {
            this.OnUndo = OnUndo;
            this.targetting = targetting;
            this.OnItemFinish = OnItemFinish;
            List<Item> copy = new List<Item>(Inventory.InventoryObject.Instance.ItemsInInventory);
            foreach (var item in copy)
            {
                if (ConsumableRequirement.Matches(item))
                {
                    currentlyAvailableItems.Add(item);
                }
            }
            PopulateList(currentlyAvailableItems);
            detailUI.SetUI((Item)null);
        }

        /// <summary>
        /// Reports whether SetUI found no matching consumables.
        /// </summary>
        public bool CleanUp()
        {
            return currentlyAvailableItems.Count == 0;
        }
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnUndo?.Invoke();
                Destroy(gameObject);
            }
        }

        #region private Methods
        private void OnElementClick(InventoryItemElement item)
        {
            var consumable = item.TargetInventoryItem as CombatConsumableItem;
            consumable.Action.SourceItem = consumable;

            // The finish callback is OnItemFinish combined with a use counter, so OnItemFinish
            // runs first and then one use is spent. Reactivate is the undo path that brings the
            // hidden panel back. For example, an item with 2 uses keeps 1 after this use; on the
            // next use it is removed from the inventory and destroyed.
            consumable.Action.PickTarget(Reactivate, targetting, (OnItemFinish + ((int a) => 
            { 
                var use = --consumable.Uses; 
                if(use == 0) 
                { 
                    Inventory.InventoryObject.Instance.ItemsInInventory.Remove(consumable); 
                    Destroy(consumable); 
                }
            })));
            // The panel is hidden rather than destroyed so that a cancelled target pick can
            // reactivate it.
            gameObject.SetActive(false);
        }
        private void Reactivate()
        {
            gameObject.SetActive(true);
        }
        #endregion
    }
}
