/*
 * A button that shows one equipment slot's icon and the name of its equipped item, and hands the
 * slot to its callbacks when clicked. Update refreshes it every frame, so changes made to the slot
 * elsewhere appear without rebinding.
 */
using UnityEngine;
using UnityEngine.UI;
using Inventory;
using System;

namespace Characters.UI
{
    public class EquipmentSlotElement : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text nameField;
        [SerializeField] private Button button;
        Action<EquipmentSlot> onClickEvents;

        EquipmentSlot equipmentSlot;
        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        public void SetUI(EquipmentSlot equipmentSlot, Action<EquipmentSlot> onClickEvents)
        {
            this.equipmentSlot = equipmentSlot;
            // Handlers accumulate across SetUI calls.
            this.onClickEvents += onClickEvents;
            Update();
        }

        private void Update()
        {
            // An unbound element shows no name, and an empty slot shows its icon but no item name.
            if (equipmentSlot == null)
            {
                nameField.text = "";
                return;
            }
            icon.sprite = equipmentSlot.Icon;
            if (equipmentSlot.Equipment == null)
            {
                nameField.text = "";
                return;
            }
            nameField.GetComponent<I2.Loc.Localize>().Term = equipmentSlot.Equipment.NameKey;
        }

        private void OnClick()
        {
            onClickEvents?.Invoke(equipmentSlot);
        }
    }
}
