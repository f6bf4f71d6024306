/*
 * Caches its sibling InventoryItemElement, the nearest StoreUI above it and its Button on Awake,
 * and subscribes OnClick to the element's click event so clicks on this entry reach this
 * component.
 */
using Inventory.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Stores.UI {
    [RequireComponent(typeof(InventoryItemElement))]
    public class StoreInventoryElement : MonoBehaviour {
        private InventoryItemElement inventoryElement;
        private StoreUI store;
        private Button button;

        private void Awake() {
            inventoryElement = GetComponent<InventoryItemElement>();
            inventoryElement.OnClick += OnClick;
            store = GetComponentInParent<StoreUI>();
            button = GetComponent<Button>();
        }

        private void OnClick(InventoryItemElement item) {
        }
    }
}
