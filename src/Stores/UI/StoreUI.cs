/*
 * Runs a shop screen where the player toggles shop items to buy and their own non-equipment items
 * to sell. CurrentTab tracks the net amount owed. Buying adds the store price times
 * storePriceModifier, rounded up; selling subtracts the price times playerPriceModifier, rounded
 * up. Return opens a confirmation popup that is handed Transaction, which moves the items, charges
 * the tab against Money and reports the purchases through the callback.
 */
using Inventory.UI;
using Library.UI;
using System;
using System.Collections.Generic;
using Synthesis;
using UnityEngine;
using UnityEngine.UI;

namespace Stores.UI
{
    public class StoreUI : MonoBehaviour
    {
        [SerializeField] GeneralInventoryGridUI shopGrid;
        [SerializeField] GeneralInventoryGridUI playerGrid;

        [SerializeField] GameObject confirmationPrefab;
        GameObject confirmationInstance;

        [SerializeField] Text tabText;
        [SerializeField] Image tabIcon;

        [SerializeField] Sprite positiveTab;
        [SerializeField] Sprite negativeTab;

        [SerializeField] float storePriceModifier = 1.2f;
        [SerializeField] float playerPriceModifier = 0.7f;

        /// <summary>
        /// These are pending selections; the inventory does not change until Transaction runs.
        /// </summary>
        List<Item> itemsThePlayerIsBuying = new List<Item>();
        List<Item> itemsThePlayerIsSelling = new List<Item>();

        public List<Item> ItemsThePlayerIsBuying { get => itemsThePlayerIsBuying; set => itemsThePlayerIsBuying = value; }
        public List<Item> ItemsThePlayerIsSelling { get => itemsThePlayerIsSelling; set => itemsThePlayerIsSelling = value; }

        public float StorePriceModifier { get => storePriceModifier; set => storePriceModifier = value; }
        public float PlayerPriceModifier { get => playerPriceModifier; set => playerPriceModifier = value; }
        public float CurrentTab { get => currentTab; set => currentTab = value; }

        Action<List<Item>> transactionCallback;

        public void SetUI(List<Item> shopInventory, Action<List<Item>> TransactionCallback)
        {
            transactionCallback = TransactionCallback;

            shopGrid.SetUI(shopInventory, TogglePurchase, null);
            // Only non-equipment items are offered for sale.
            playerGrid.SetUI(Inventory.InventoryObject.Instance.NonEquipmentItemsInInventory, ToggleSale, null);

            SetPriceFieldMultipliers();
        }
        void SetPriceFieldMultipliers()
        {
            // Player-side fields get PlayerPriceModifier, the same factor ToggleSale uses.
            foreach (PriceTextField field in shopGrid.GetComponentsInChildren<PriceTextField>()) field.StorePriceMultiplier = StorePriceModifier;
            foreach (PriceTextField field in playerGrid.GetComponentsInChildren<PriceTextField>()) field.StorePriceMultiplier = PlayerPriceModifier;
        }

        float currentTab = 0f;
        void Update()
        {
            // The tab is shown negated with no decimals: a tab of 12 owed reads -12, and a tab of
            // -11 from sales reads 11.
            tabText.text = (-CurrentTab).ToString("n0");

            // The null check stops a second popup from opening while one already exists.
            if (Input.GetKeyDown(KeyCode.Return) && confirmationInstance == null)
            {
                confirmationInstance = Instantiate(confirmationPrefab, null);
                confirmationInstance.GetComponent<ConfirmationPopup>().SetUI("confirm.storeTransaction", Transaction, null);
            }
        }

        void Transaction()
        {
            foreach (Item item in itemsThePlayerIsSelling)
            {
                Inventory.InventoryObject.Instance.RemoveItem(item);
            }

            Inventory.InventoryObject.Instance.ItemsInInventory.AddRange(itemsThePlayerIsBuying);

            // A negative tab, from selling more than buying, raises Money.
            AdventureParty.Currencies.Money -= CurrentTab;

            transactionCallback?.Invoke(itemsThePlayerIsBuying);
            Destroy(gameObject);
        }

        public void TogglePurchase(InventoryItemElement element)
        {
            if (!ItemsThePlayerIsBuying.Contains(element.TargetInventoryItem))
            {
                // For StorePrice 7, 7 × 1.2 = 8.4 rounds up to 9. The item is refused if the tab
                // would then exceed Money.
                if (CurrentTab + Mathf.Ceil(element.TargetInventoryItem.StorePrice * storePriceModifier) > AdventureParty.Currencies.Money) return;//max to player's money

                CurrentTab += Mathf.Ceil(element.TargetInventoryItem.StorePrice * storePriceModifier);
                ItemsThePlayerIsBuying.Add(element.TargetInventoryItem);
                element.Toggle();
            }
            else
            {
                // Deselecting takes off the same rounded amount, computed again.
                CurrentTab -= Mathf.Ceil(element.TargetInventoryItem.StorePrice * storePriceModifier);
                ItemsThePlayerIsBuying.Remove(element.TargetInventoryItem);
                element.Toggle();
            }
        }
        public void ToggleSale(InventoryItemElement element)
        {
            // The branches are reversed here: an item already listed is being unsold, so its price
            // goes back onto the tab, capped by Money.
            if (ItemsThePlayerIsSelling.Contains(element.TargetInventoryItem))
            {
                if (CurrentTab + Mathf.Ceil(element.TargetInventoryItem.StorePrice * playerPriceModifier) > AdventureParty.Currencies.Money) return;//max to player's money

                CurrentTab += Mathf.Ceil(element.TargetInventoryItem.StorePrice * playerPriceModifier);
                ItemsThePlayerIsSelling.Remove(element.TargetInventoryItem);
            }
            else
            {
                // Selling lowers the tab with no cap. For example, StorePrice 15 × 0.7 = 10.5
                // rounds up to 11.
                CurrentTab -= Mathf.Ceil(element.TargetInventoryItem.StorePrice * playerPriceModifier);
                ItemsThePlayerIsSelling.Add(element.TargetInventoryItem);
            }
            element.Toggle();
        }
    }
}
