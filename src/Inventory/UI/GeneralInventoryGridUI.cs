/*
 * Builds a grid of item buttons from a list, filters it live from a search bar and shows hovered
 * items in a detail panel. SetUI stores the list and the click callback, then rebuilds every cell,
 * optionally marking some as preselected. Each cell reports clicks back to the caller's callback
 * and hovers to the detail panel. The search toggles the visibility of the existing cells without
 * rebuilding them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Library.UI;
using Synthesis;
using Synthesis.Traits;


namespace Inventory.UI
{
    public class GeneralInventoryGridUI : MonoBehaviour
    {
        [SerializeField]
        private SearchBar searchBar;
        [SerializeField]
        private GameObject itemElement;
        [SerializeField]
        private Transform itemParent;
        [SerializeField]
        private ItemDetailUI detailUI;

        private List<Item> baseItemList = new List<Item>();
        private List<GameObject> currentItemList = new List<GameObject>();

        /// <summary>
        /// Set by SetUI and invoked when a cell is clicked; it must be set before any click
        /// arrives.
        /// </summary>
        private Action<InventoryItemElement> OnElementClick;



        private void Awake()
        {
            searchBar.OnTextChange += OnSearchChange;
            // The cast picks the Item overload, which blanks the detail panel until something is
            // hovered.
            detailUI.SetUI((Item)null);
        }

        public void SetUI(List<Item> items, Action<InventoryItemElement> OnElementClick, Predicate<Item> IsPreSelected = null)
        {
            this.OnElementClick = OnElementClick;
            // Keeps the caller's list reference, so later changes to that list appear on the next
            // rebuild.
            baseItemList = items;
            PopulateList(IsPreSelected);
        }

        /// <summary>
        /// Hides each cell, then shows it again if the item's name key or localized name, or any
        /// trait's key or localized name, contains the search. The item and trait text is
        /// lowercased before the comparison, while the search text is used as given.
        /// </summary>
        private void OnSearchChange(string search)
        {
            foreach (GameObject inventoryItem in currentItemList)
            {
                Item item = inventoryItem.GetComponent<InventoryItemElement>().TargetInventoryItem;
                inventoryItem.SetActive(false);
                if (item.NameKey.ToLower().Contains(search) || Library.Localization.GlobalLocalize.Localize(item.NameKey).ToLower().Contains(search))
                {
                    inventoryItem.SetActive(true);
                    continue;
                }
                List<Trait> traits = new List<Trait>();
                traits.AddRange(item.Traits);
                traits.AddRange(item.InherentTraits);
                foreach (Trait trait in traits)
                {
                    if (trait.NameKey.ToLower().Contains(search) || Library.Localization.GlobalLocalize.Localize(trait.NameKey).ToLower().Contains(search))
                    {
                        inventoryItem.SetActive(true);
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Destroys the previous cells before creating new ones, so repeated SetUI calls do not
        /// stack cells. New cells start visible no matter what the search bar currently holds.
        /// </summary>
        private void PopulateList(Predicate<Item> IsPreSelected)
        {
            //Clear list
            foreach (GameObject g in currentItemList)
            {
                Destroy(g);
            }
            currentItemList.Clear();

            //Populate new list
            foreach (Item item in baseItemList)
            {
                GameObject obj = Instantiate(itemElement, itemParent);
                // Clicks go to SelectItem and hovers go to InspectItem.
                obj.GetComponent<InventoryItemElement>().Set(item, SelectItem, InspectItem);
                currentItemList.Add(obj);

                if (IsPreSelected != null)
                {
                    if (IsPreSelected(item))
                    {
                        obj.GetComponent<InventoryItemElement>().Select();
                    }
                }
            }
        }

        private void InspectItem(InventoryItemElement item)
        {
            detailUI.SetUI(item.TargetInventoryItem);
        }

        private void SelectItem(InventoryItemElement item)
        {
            OnElementClick(item);
        }

    }
}
