/*
 * Keeps one static list of Store objects that every StoreNPC shares and looks up by key, and
 * writes that list to a binary file stream and reads it back. Save writes the store count and
 * then, for each store, the UTF-8 key length and key bytes, the item count, the item block from
 * InventoryObject.ConvertItemsToBytes, one int count per item and the last restock day. Load
 * clears the list and reads the stores back in that same order, so the two sides must change
 * together. Ints are packed with Buffer.BlockCopy and read with BitConverter, so both use the
 * machine's byte order.
 */
using System.Collections.Generic;
using System.IO;
using GameTime;
using Inventory;
using Inventory.Serialization;
using Synthesis;
using Synthesis.Recipes;
using UnityEngine;

namespace Stores {
    public static class StoreInventorySerialization {
        /// <summary>
        /// Being static, this list outlives any single StoreNPC, so a store found here keeps its
        /// stock when its NPC is created again.
        /// </summary>
        static List<Store> stores = new List<Store>();

        /// <summary>
        /// Linear scan that returns the first store with a matching key, or null if there is none;
        /// StoreNPC uses the null result to decide whether to register its own store.
        /// </summary>
        public static Store GetStore(string key) {
            foreach (Store store in stores) {
                if (store.StoreKey == key) {
                    return store;
                }
            }
            return null;
        }

        public static void AddStore(Store store) {
            // Stamping the current day means a newly registered store starts its restock timer
            // from the moment it is first seen.
            store.LastRestockedDay = GameTimeHandler.CurrentDateTime.PureDays;
            stores.Add(store);
        }

        public static void Save(FileStream file, RecipeList recipes, TraitSerializationList traits) {
            //number of stores
            int[] storeCounts = { stores.Count };
            byte[] storeCountBytes = new byte[4];
            // BlockCopy copies the raw four bytes of the int into the buffer; BitConverter.ToInt32
            // reverses this in Load.
            System.Buffer.BlockCopy(storeCounts, 0, storeCountBytes, 0, storeCountBytes.Length);
            file.Write(storeCountBytes, 0, storeCountBytes.Length);
            //save individual stores
            foreach (Store store in stores) {
                WriteStore(store, file, recipes, traits);
            }
        }

        private static void WriteStore(Store store, FileStream file, RecipeList recipes, TraitSerializationList traits) {
            //for key
            int[] keyLength = { System.Text.Encoding.UTF8.GetByteCount(store.StoreKey) };
            byte[] keyLengthBytes = new byte[4];
            System.Buffer.BlockCopy(keyLength, 0, keyLengthBytes, 0, keyLengthBytes.Length);
            file.Write(keyLengthBytes, 0, keyLengthBytes.Length);
            byte[] key = new byte[store.StoreKey.Length * 2];
            key = System.Text.Encoding.UTF8.GetBytes(store.StoreKey);
            file.Write(key, 0, key.Length);
            //for storeItems
            int[] itemCount = { store.storeItems.Count };
            byte[] itemCountBytes = new byte[4];
            System.Buffer.BlockCopy(itemCount, 0, itemCountBytes, 0, itemCountBytes.Length);
            file.Write(itemCountBytes, 0, itemCountBytes.Length);
            // Items and counts go to the file as two separate blocks, so they are split into
            // parallel lists where index i in each belongs to the same StoreItem.
            List<Item> items = new List<Item>();
            List<int> counts = new List<int>();
            for (int storeItem = 0; storeItem < store.storeItems.Count; storeItem++) {
                items.Add(store.storeItems[storeItem].item);
                counts.Add(store.storeItems[storeItem].count);
            }
            //severial different types of bytes are required
            byte[] itemBytes = InventoryObject.ConvertItemsToBytes(items, recipes, traits);
            file.Write(itemBytes, 0, itemBytes.Length);
            // Counts form one block of 4 bytes per item; for example, 3 items give 12 bytes.
            byte[] countBytes = new byte[counts.Count * 4];
            System.Buffer.BlockCopy(counts.ToArray(), 0, countBytes, 0, countBytes.Length);
            file.Write(countBytes, 0, countBytes.Length);
            int[] lastRestockedDay = { store.LastRestockedDay };
            byte[] lastRestockedDayBytes = new byte[4];
            System.Buffer.BlockCopy(lastRestockedDay, 0, lastRestockedDayBytes, 0, lastRestockedDayBytes.Length);
            file.Write(lastRestockedDayBytes, 0, lastRestockedDayBytes.Length);
        }

        /// <summary>
        /// Reads from the stream's current position and leaves it just past the last store, so
        /// callers must call Save and Load at the same point in the file.
        /// </summary>
        public static void Load(FileStream file, RecipeList recipes, TraitSerializationList traits) {
            byte[] storeCountBytes = new byte[4];
            file.Read(storeCountBytes, 0, storeCountBytes.Length);
            int storeCount = System.BitConverter.ToInt32(storeCountBytes, 0);
            // Replacing the in-memory list means StoreNPCs that start after loading pick up the
            // loaded stock.
            stores.Clear();
            for (int store = 0; store < storeCount; store++) {
                stores.Add(LoadStore(file, recipes, traits));
            }
        }

        private static Store LoadStore(FileStream file, RecipeList recipes, TraitSerializationList traits) {
            Store store = new Store();
            byte[] keyLengthBytes = new byte[4];
            file.Read(keyLengthBytes, 0, keyLengthBytes.Length);
            // The key buffer is sized from the stored UTF-8 byte count written by WriteStore.
            byte[] keyBytes = new byte[System.BitConverter.ToInt32(keyLengthBytes, 0)];
            file.Read(keyBytes, 0, keyBytes.Length);
            store.StoreKey = System.Text.Encoding.UTF8.GetString(keyBytes, 0, keyBytes.Length);
            byte[] itemCountBytes = new byte[4];
            file.Read(itemCountBytes, 0, itemCountBytes.Length);
            int itemCount = System.BitConverter.ToInt32(itemCountBytes, 0);
            // Assumes every item takes itemIntCount ints of 4 bytes; for example, if itemIntCount
            // were 10, three items would need a 120-byte block.
            byte[] itemBytes = new byte[InventoryObject.itemIntCount * itemCount * 4];
            file.Read(keyLengthBytes, 0, keyLengthBytes.Length);
            file.Read(itemBytes, 0, itemBytes.Length);
            List<Item> items = InventoryObject.ConvertBytesToItems(itemBytes, recipes, traits);
            byte[] countsBytes = new byte[4 * itemCount];
            file.Read(countsBytes, 0, countsBytes.Length);
            int[] counts = new int[itemCount];
            // Copies the raw count bytes back into ints, mirroring the BlockCopy in WriteStore.
            System.Buffer.BlockCopy(countsBytes, 0, counts, 0, countsBytes.Length);
            store.storeItems = new List<Store.StoreItem>();
            for (int storeItem = 0; storeItem < itemCount; storeItem++) {
                Store.StoreItem addedItem = new Store.StoreItem();
                addedItem.item = items[storeItem];
                addedItem.count = counts[storeItem];
                store.storeItems.Add(addedItem);
            }
            byte[] lastRestockBytes = new byte[4];
            file.Read(lastRestockBytes, 0, lastRestockBytes.Length);
            // Restoring this day lets StoreNPC count the days that passed between sessions.
            store.LastRestockedDay = System.BitConverter.ToInt32(lastRestockBytes, 0);
            return store;
        }
    }
}
