/*
 * Serializable data for one store: a key that identifies it, the stocked items with a count for
 * each, the restock interval in days and the day of the last restock.
 */
using System.Collections.Generic;
using Synthesis;
using UnityEngine;

namespace Stores {
    [System.Serializable]
    public class Store {
        public string StoreKey;
        public List<StoreItem> storeItems;
        [SerializeField] private int daysPerRestock;
        private int lastRestockedDay;

        public int DaysPerRestock { get { return daysPerRestock; } set { daysPerRestock = value; } }
        public int LastRestockedDay { get { return lastRestockedDay; } set { lastRestockedDay = value; } }

        [System.Serializable]
        public class StoreItem {
            public Item item;
            public int count;
        }
    }
}
