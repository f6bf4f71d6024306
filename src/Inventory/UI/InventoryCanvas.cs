/*
 * Shows the whole inventory in the grid and treats a click on an item as a request to discard it.
 * Confirming the popup destroys the item and rebuilds the grid from the updated list.
 */
using UnityEngine;
using Library.UI;

namespace Inventory.UI
{
    public class InventoryCanvas : MonoBehaviour
    {
        [SerializeField]
        private GeneralInventoryGridUI grid;
        [SerializeField]
        private GameObject confirmPrefab;

        private GameObject confirmInstance;

        void Awake()
        {
            grid.SetUI(InventoryObject.Instance.ItemsInInventory, AttemptThrowaway);
        }

        private void AttemptThrowaway(InventoryItemElement element)
        {
            confirmInstance = Instantiate(confirmPrefab);

            confirmInstance.GetComponent<ConfirmationPopup>().SetUI("confirm.discard", OnSuccess, null);

            // This local function captures element, so the confirmation removes the item that was
            // clicked. The grid is rebuilt afterwards because that item's cell would otherwise
            // point at a destroyed object.
            void OnSuccess()
            {
                InventoryObject.Instance.RemoveItem(element.TargetInventoryItem);
                grid.SetUI(InventoryObject.Instance.ItemsInInventory, AttemptThrowaway);
            }
        }

        void Update()
        {
            
        }
    }
}
