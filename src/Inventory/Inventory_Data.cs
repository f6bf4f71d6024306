/*
 * Defines a slot asset that holds one piece of equipment. It accepts only items whose category
 * shares a bit with the slot's allowed mask, and it shows either the equipped item's icon or its
 * own default icon.
 */
using UnityEngine;
using Synthesis;

namespace Inventory
{

    [CreateAssetMenu(menuName = "Characters/EquipmentSlot")]
    public class EquipmentSlot : ScriptableObject
    {
        [SerializeField] Sprite icon;
        [SerializeField] Equipment equipment;
        [SerializeField, BitMask(typeof(Equipment.EquipmentCategory))] Equipment.EquipmentCategory equipmentCategories;

        public Sprite Icon { 
            get {
                // The setter changes only the default icon. While something is equipped, that
                // item's icon is shown instead.
                if (equipment == null)
                {
                    return icon;
                }
                return equipment.Icon;
            } 
            set => icon = value; 
        }
        public Equipment Equipment {
            get => equipment;
            set {
                if(value == null)
                {
                    equipment = null;
                    return;
                }
                // One shared bit is enough. A mask of 0b011 accepts category 0b010, but category
                // 0b100 is ignored and the old equipment stays.
                if((EquipmentCategories & value.Category) != 0)
                {
                    equipment = value;
                }
                

            }   
        }
        public Equipment.EquipmentCategory EquipmentCategories { get => equipmentCategories; set => equipmentCategories = value; }
    }
}
