/*
 * Shows a list of items to collect and moves each item the player claims into the shared
 * inventory. It closes itself through EscapeToBack once nothing is left. SetUI appends items to
 * currentlyAvailableItems, and every change rebuilds the element list through a coroutine that
 * runs at end of frame. Clicking an element, pressing Return and the claim-all button all lead to
 * OnElementClick.
 */
using System.Collections;
using System.Collections.Generic;
using Inventory.UI;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;

namespace Overworld.UI
{
    public class CollectionNodeUI : MonoBehaviour
    {
        [SerializeField] Transform ingredientElementParent;
        [SerializeField] GameObject ingredientListElementPrefab;
        [SerializeField] ItemDetailUI detailUI;
        [SerializeField] Button claimAllButton;

        /// <summary>
        /// currentElementList holds the spawned element objects, while currentlyAvailableItems
        /// holds the items not yet claimed; the two are rebuilt to match only when PopulateRoutine
        /// runs.
        /// </summary>
        List<GameObject> currentElementList = new List<GameObject>();

        List<Item> currentlyAvailableItems = new List<Item>();

        private void Start()
        {
            claimAllButton.onClick.AddListener(ClaimAll);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                ClaimAll();
            }
        }

        public void PopulateList(List<Item> items)
        {
            StartCoroutine(PopulateRoutine(items));
        }

        IEnumerator PopulateRoutine(List<Item> items)
        {
            // The rebuild waits for end of frame, so several PopulateList calls in one frame each
            // clear and rebuild in turn, and the last one leaves the final list.
            yield return new WaitForEndOfFrame();

            foreach (GameObject go in currentElementList) Destroy(go);
            currentElementList.Clear();

            foreach (Item item in items)
            {
                GameObject element = Instantiate(ingredientListElementPrefab, ingredientElementParent);
                element.GetComponent<InventoryItemElement>().Set(item, OnElementClick, InspectIngredient);
                currentElementList.Add(element);
            }

            if (items.Count != 0)
            {
                // Inspecting the first item here replaces the null detail that SetUI shows in the
                // meantime.
                InspectIngredientItem(items[0]);
            }
        }
        public void InspectIngredient(InventoryItemElement item)
        {
            InspectIngredientItem(item.TargetInventoryItem);
        }
        void InspectIngredientItem(Item item)
        {
            detailUI.SetUI(item);
        }

        public void SetUI(List<Item> items)
        {
            // Items are appended, not replaced: SetUI with {A} and then with {B} lists A followed
            // by B.
            currentlyAvailableItems.AddRange(items);

            PopulateList(currentlyAvailableItems);

            detailUI.SetUI((Item)null);
        }

        public bool IsEmpty()
        {
            return currentlyAvailableItems.Count == 0;
        }

        private void OnElementClick(InventoryItemElement item)
        {
            // Remove takes out only the first matching entry, so duplicate items are claimed one
            // at a time.
            currentlyAvailableItems.Remove(item.TargetInventoryItem);

            Inventory.InventoryObject.Instance.ItemsInInventory.Add(item.TargetInventoryItem);

            PopulateList(currentlyAvailableItems);

            if (currentlyAvailableItems.Count == 0)
            {
                Close();
            }
        }

        public void ClaimAll()
        {
            bool nothingToClaim = currentElementList.Count == 0;
            // Each element is taken off currentElementList before OnElementClick runs, so the loop
            // ends even though the rebuild that call starts is deferred.
            while (currentElementList.Count != 0)
            {
                GameObject element = currentElementList[0];
                currentElementList.RemoveAt(0);
                OnElementClick(element.GetComponent<InventoryItemElement>());
                Destroy(element);
            }

            //the last claimed element already closed the menu
            if (nothingToClaim || !IsEmpty())
            {
                Close();
            }
        }

        void Close()
        {
            GetComponent<Library.UI.EscapeToBack>().Hide = false;
            GetComponent<Library.UI.EscapeToBack>().Back();
        }
    }
}
