/*
 * Shows an equipment item's full attack, defense, speed, health and mana bonuses as text in five
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis;


namespace Inventory.UI
{
    public class EquipmentDetailPage : MonoBehaviour
    {
        [SerializeField]
        private Text attackField;
        [SerializeField]
        private Text defenseField;
        [SerializeField]
        private Text speedField;
        [SerializeField]
        private Text healthField;
        [SerializeField]
        private Text manaField;

        public void SetUI(Equipment equipment)
        {
            attackField.text = equipment.FullBonusAttack.ToString();
            defenseField.text = equipment.FullBonusDefense.ToString();
            speedField.text = equipment.FullBonusSpeed.ToString();
            healthField.text = equipment.FullBonusHealth.ToString();
            manaField.text = equipment.FullBonusMana.ToString();
        }
    }
}
