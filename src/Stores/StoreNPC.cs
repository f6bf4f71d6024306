/*
 * Links a clickable NPC to a store. On Start it registers its inspector-set store with
 * StoreInventorySerialization, or, if a store with the same key is already registered, adopts that
 * one and restocks it for the full intervals elapsed since its last restock. It then adds a
 * "menu.store" entry to the click menu. Opening the menu gives StoreUI one copy of each item per
 * unit of its count, along with a callback that lowers the counts of bought items.
 */
using System;
using System.Collections.Generic;
using GameTime;
using Overworld.TopDownCharacterControls.Clickables;
using Stores.UI;
using Synthesis;
using UnityEngine;

namespace Stores {
    public class StoreNPC : MonoBehaviour {
        [SerializeField] private CreateOverworldInteractableMenuOnClick menu;
        [SerializeField] private Store store;
        [SerializeField] private GameObject menuPrefab;
        private GameObject menuInstance;
        /// <summary>
        /// Upper limit applied to each item's count after a restock.
        /// </summary>
        private const int itemCountMaximum = 5;
        public Store Store { get { return store; } set { store = value; } }

        void Start() {
            Store temp = StoreInventorySerialization.GetStore(Store.StoreKey);
            if (temp == null) {
                StoreInventorySerialization.AddStore(Store);
            }
            else {
                // The interval always comes from the inspector, because
                // StoreInventorySerialization does not save DaysPerRestock.
                temp.DaysPerRestock = store.DaysPerRestock;
                Store = temp;
                int daysSinceLast = GameTimeHandler.CurrentDateTime.PureDays - Store.LastRestockedDay;
                // Example: DaysPerRestock 3, last restock on day 10, today day 17 gives
                // daysSinceLast 7, two restocks, and LastRestockedDay 16, so the leftover day
                // counts toward the next restock.
                int daysPerRestockCount = daysSinceLast / Store.DaysPerRestock;
                Store.LastRestockedDay = GameTimeHandler.CurrentDateTime.PureDays - (daysSinceLast % Store.DaysPerRestock);
                foreach (var item in Store.storeItems) {
                    item.count += daysPerRestockCount;
                    // Because of the Min, a count above 5 is also lowered to 5 here.
                    item.count = Mathf.Min(itemCountMaximum, item.count);
                }
            }
            menu.Actions.Add(OnMenuClick);
            menu.ButtonNames.Add("menu.store");
        }

        public void OnMenuClick() {
            menuInstance = Instantiate(menuPrefab);
            List<Item> itemsForStore = new List<Item>();
            foreach (var item in Store.storeItems) {
                for (int instance = 0; instance < item.count; instance++) {
                    // Copies are handed to the UI so buying one does not touch the store's
                    // template Item.
                    itemsForStore.Add(Instantiate(item.item));
                    Debug.Log(itemsForStore[instance].Traits.Count);
                    Debug.Log(item.item.Traits.Count);
                }
            }
            menuInstance.GetComponent<StoreUI>().SetUI(itemsForStore, RemoveItemsFromInventory);
        }

        /// <summary>
        /// For each bought item, lowers by one the first entry that still has stock and is
        /// equivalent to it.
        /// </summary>
        private void RemoveItemsFromInventory(List<Item> items) {
            foreach (Item item in items) {
                foreach (var storeItem in Store.storeItems) {
                    if (storeItem.count > 0 && item.IsEquivalent(storeItem.item)) {
                        storeItem.count--;
                        break;
                    }
                }
            }
        }
    }
}
