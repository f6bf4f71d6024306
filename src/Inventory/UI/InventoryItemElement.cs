/*
 * One grid cell: a button that shows an item's icon and forwards clicks and hovers to callbacks,
 * passing itself. Awake wires the button and its hover component once, and Set attaches the item
 * and the callbacks. A selection icon can be shown, hidden or toggled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Library.UI;
using Synthesis;

namespace Inventory.UI
{
    public class InventoryItemElement : MonoBehaviour
    {
        [SerializeField]
        private Item targetInventoryItem;
        [SerializeField]
        private Button button;
        private Action<InventoryItemElement> onClick;
        private Action<InventoryItemElement> onHover;
        [SerializeField]
        private Image selectedIcon;
        [SerializeField]
        private Sprite nullSprite;

        public Item TargetInventoryItem
        {
            get => targetInventoryItem; set => targetInventoryItem = value;
        }
        public Button Button
        {
            get => button; set => button = value;
        }
        public Action<InventoryItemElement> OnClick
        {
            get => onClick; set => onClick = value;
        }
        public Action<InventoryItemElement> OnHover
        {
            get => onHover; set => onHover = value;
        }

        private void Awake()
        {
            Button.onClick.AddListener(OnClickFunction);
            // Requires an OnHoverGeneric component on the button's object.
            Button.GetComponent<OnHoverGeneric>().OnHoverEvents += OnHoverFunction;
        }

        public void Set(Item item, Action<InventoryItemElement> clickFunction, Action<InventoryItemElement> hoverFunction)
        {
            TargetInventoryItem = item;
            // The callbacks are added with +=, so calling Set twice on one cell makes each click
            // run both sets of callbacks.
            OnClick += clickFunction;
            OnHover += hoverFunction;
            Button.image.sprite = item?.Icon;
            // A null item shows the placeholder sprite instead of an empty image.
            if (item == null)
            {
                Button.image.sprite = nullSprite;
            }
        }

        private void OnClickFunction()
        {
            OnClick?.Invoke(this);
        }

        private void OnHoverFunction()
        {
            OnHover?.Invoke(this);
        }

        public void Select()
        {
            selectedIcon.enabled = true;
        }

        public void UnSelect()
        {
            selectedIcon.enabled = false;
        }

        public void Toggle()
        {
            selectedIcon.enabled = !selectedIcon.enabled;
        }
    }
}
