using System;
using UnityEngine;

namespace Synthesis
{
    /// <summary>
    /// An item that can be equipped in an <see cref="Inventory.EquipmentSlot"/> of its category and adds stat bonuses.
    /// </summary>
    [CreateAssetMenu(menuName = "Synthesis/Equipment")]
    public class Equipment : Item
    {
        /// <summary>
        /// The slots a piece of equipment fits in.
        /// </summary>
        [Flags]
        public enum EquipmentCategory
        {
            /// <summary>
            /// Values are powers of two, so one piece can fit several slot kinds, e.g. Weapon |
            /// Accessory = 5.
            /// </summary>
            Weapon = 1,
            Armor = 2,
            Accessory = 4,
        }

        [SerializeField, BitMask(typeof(EquipmentCategory))] private EquipmentCategory category;
        [SerializeField] private int baseBonusAttack;
        [SerializeField] private int baseBonusDefense;
        [SerializeField] private int baseBonusHealth;
        [SerializeField] private int baseBonusMana;
        [SerializeField] private int baseBonusSpeed;

        public EquipmentCategory Category { get { return category; } }

        /// <summary>
        /// These are unscaled. The Full* properties apply quality, so store the raw numbers here.
        /// </summary>
        public int BaseBonusAttack { get { return baseBonusAttack; } set { baseBonusAttack = value; } }
        public int BaseBonusDefense { get { return baseBonusDefense; } set { baseBonusDefense = value; } }
        public int BaseBonusHealth { get { return baseBonusHealth; } set { baseBonusHealth = value; } }
        public int BaseBonusMana { get { return baseBonusMana; } set { baseBonusMana = value; } }
        public int BaseBonusSpeed { get { return baseBonusSpeed; } set { baseBonusSpeed = value; } }

        /// <summary>
        /// The bonuses given to the wearer: the base bonuses scaled by quality.
        /// </summary>
        public int FullBonusAttack { get { return Mathf.RoundToInt(BaseBonusAttack * QualityModifier); } }
        /// <summary>
        /// Rounded after scaling. Base 10 at quality 50 gives 15, and base 5 at quality 10 gives
        /// 5.5, which rounds to 6.
        /// </summary>
        public int FullBonusDefense { get { return Mathf.RoundToInt(BaseBonusDefense * QualityModifier); } }
        public int FullBonusHealth { get { return Mathf.RoundToInt(BaseBonusHealth * QualityModifier); } }
        public int FullBonusMana { get { return Mathf.RoundToInt(BaseBonusMana * QualityModifier); } }
        public int FullBonusSpeed { get { return Mathf.RoundToInt(BaseBonusSpeed * QualityModifier); } }
    }
}
