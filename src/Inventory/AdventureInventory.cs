/*
 * Holds the items gathered during an adventure. AddItemsToInventory moves all of them into the
 * shared InventoryObject item list.
 */
using System.Collections.Generic;
using Synthesis;

namespace Inventory
{
    public class AdventureInventory
    {
        List<Item> items = new List<Item>();
        private int capacity;

        public List<Item> Items { get => items; set => items = value; }
        public int Capacity { get => capacity; set => capacity = value; }

        public void AddItemsToInventory()
        {
            // Clearing right after the copy means a second call adds nothing, so the same items
            // are never deposited twice.
            InventoryObject.Instance.ItemsInInventory.AddRange(Items);
            Items.Clear();
        }
    } 

}
