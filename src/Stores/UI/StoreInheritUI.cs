/*
 * Lets the player give an inventory item to a store. The grid shows inventory items that match the
 * requirement; clicking one opens a confirmation, and confirming adds the item to the store,
 * removes it from the inventory and closes this UI. If the store already holds 5 or more entries,
 * a replacement grid of the store's items appears first. The chosen store item is destroyed and
 * removed before the new one is added, and cancelling hides that grid again.
 */
using System.Collections.Generic;
using Inventory;
using Inventory.UI;
using Library.UI;
using Synthesis;
using Synthesis.Recipes;
using UnityEngine;

namespace Stores.UI {
    public class StoreInheritUI : MonoBehaviour {
        [SerializeField] GeneralInventoryGridUI inventoryGrid;
        Store store;
        [SerializeField] private GameObject confirmPrefab;
        [SerializeField] GeneralInventoryGridUI replacementGrid;
        GameObject confirmationInstance;

        public void SetUI(Store store, RecipeRequirement requirement) {
            this.store = store;
            inventoryGrid.SetUI(requirement.ReturnOnlyMatches(InventoryObject.Instance.ItemsInInventory), OnClick, null);
        }

        void OnClick(InventoryItemElement inventoryItemElement) {
            // Five entries is the store's slot limit for this flow.
            if (store.storeItems.Count < 5) {
                confirmationInstance = Instantiate(confirmPrefab);
                confirmationInstance.GetComponent<ConfirmationPopup>().SetUI("inherit.confirm", () => {
                    Inherit(inventoryItemElement);
                    Destroy(gameObject);
                }, null);
            }
            else {
                replacementGrid.gameObject.SetActive(true);
                List<Item> items = new List<Item>();
                foreach (var item in store.storeItems) {
                    items.Add(item.item);
                }
                replacementGrid.SetUI(items, (InventoryItemElement replacedItemElement) => {
                    confirmationInstance = Instantiate(confirmPrefab);
                    confirmationInstance.GetComponent<ConfirmationPopup>().SetUI("confirm.inherit", () => {
                        //remove the item the player chooses to remove from the store
                        for (int item = 0; item < store.storeItems.Count; item++) {
                            // Compares by reference; this works because the replacement grid was
                            // built from the store's own Item objects.
                            if (store.storeItems[item].item == replacedItemElement.TargetInventoryItem) {
                                Destroy(replacedItemElement.TargetInventoryItem);
                                store.storeItems.RemoveAt(item);
                            }
                        }
                        //run the behavior for inherit
                        Inherit(inventoryItemElement);
                        Destroy(gameObject);
                    }, () => {
                        replacementGrid.gameObject.SetActive(false);
                    });
                }, null);
            }
        }

        void Inherit(InventoryItemElement inventoryItemElement) {
            // The new entry's count starts at int's default of 0, so StoreNPC shows no copies of
            // it until a restock raises the count.
            Store.StoreItem storeItem = new Store.StoreItem();
            storeItem.item = inventoryItemElement.TargetInventoryItem;
            store.storeItems.Add(storeItem);
            // The same Item object moves from the inventory to the store rather than being copied.
            InventoryObject.Instance.ItemsInInventory.Remove(inventoryItemElement.TargetInventoryItem);
        }

        void Update() {

        }
    }
}
