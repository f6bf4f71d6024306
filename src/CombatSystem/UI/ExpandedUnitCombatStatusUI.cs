/*
 * Fills a detail panel for one unit. It shows the localized name, current and maximum health and
 * mana, and attack, defense and speed. Each stat is followed by how far the unit's live value
 * differs from the character's current base stats. Each visible buff gets an icon, and hovering it
 * shows that buff's name and description in the detail fields.
 */
using Characters;
using CombatSystem.Units.UnitComponents;
using Library.UI;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class ExpandedUnitCombatStatusUI : MonoBehaviour
    {
        [SerializeField]
        private Text nameField;
        [SerializeField]
        private Text totalHealth;
        [SerializeField]
        private Text totalMana;
        [SerializeField]
        private Text totalAtk;
        [SerializeField]
        private Text totalDef;
        [SerializeField]
        private Text totalSpd;
        [SerializeField]
        private Text buffHealth;
        [SerializeField]
        private Text buffMana;
        [SerializeField]
        private Text buffAtk;
        [SerializeField]
        private Text buffDef;
        [SerializeField]
        private Text buffSpd;
        [SerializeField]
        private Transform buffIconParent;
        [SerializeField]
        private GameObject buffIconPrefab;

        [SerializeField]
        private Text detailHeaderField;
        [SerializeField]
        private Text detailDetailField;

        [SerializeField]
        private Color buffColor = Color.green;
        [SerializeField]
        private Color debuffColor = Color.red;

        private GameObject unit;

        /// <summary>
        /// Expects the unit to carry character, stats, health, mana and buff manager components,
        /// each fetched with GetComponent.
        /// </summary>
        public void SetUI(GameObject unit)
        {
            this.unit = unit;
            // The character's CurrentStats are the baseline that every difference below is
            // measured from.
            var character = unit.GetComponent<CharacterComponent>().OurCharacter;
            var currentStats = character.CurrentStats;
            var unitStats = unit.GetComponent<StatsComponent>().UnitStats;
            var health = unit.GetComponent<HealthComponent>();
            var mana = unit.GetComponent<ManaComponent>();


            nameField.GetComponent<Localize>().Term = character.CharacterNameKey;
            totalHealth.text = health.CurrentHealth.ToString() + "/" + health.CurrentMaxHealth.ToString();
            // Health compares the maximum, not the current value, with the base stat. For example,
            // a max of 120 over a base of 100 gives a diff of 20 and the text (+20) in buffColor.
            // A max of 90 gives (-10) in debuffColor, because a negative int prints its own minus
            // sign. Equal values leave the field empty.
            var diff = health.CurrentMaxHealth - currentStats.Health;
            if (diff == 0)
            {
                buffHealth.text = "";
            }
            else
            {
                buffHealth.text = "(";
                // The debuff color is set first and only overwritten when the difference is
                // positive.
                buffHealth.color = debuffColor;
                if (diff > 0)
                {
                    buffHealth.text += '+';
                    buffHealth.color = buffColor;
                }
                buffHealth.text += diff.ToString() + ")";
            }
            totalMana.text = mana.CurrentMana.ToString() + "/" + mana.CurrentMaxMana.ToString();
            // Mana follows the same pattern as health, comparing maximum mana with the base value.
            diff = mana.CurrentMaxMana - currentStats.Mana;
            if (diff == 0)
            {
                buffMana.text = "";
            }
            else
            {
                buffMana.text = "(";
                buffMana.color = debuffColor;
                if (diff > 0)
                {
                    buffMana.text += '+';
                    buffMana.color = buffColor;
                }
                buffMana.text += diff.ToString() + ")";
            }
            // Attack, defense and speed compare the unit's combat stats with the character's. The
            // total shown is the combat stat itself.
            totalAtk.text = unitStats.Attack.ToString();
            diff = unitStats.Attack - currentStats.Attack;
            if (diff == 0)
            {
                buffAtk.text = "";
            }
            else
            {
                buffAtk.text = "(";
                buffAtk.color = debuffColor;
                if (diff > 0)
                {
                    buffAtk.text += '+';
                    buffAtk.color = buffColor;
                }
                buffAtk.text += diff.ToString() + ")";
            }
            totalDef.text = unitStats.Defense.ToString();
            diff = unitStats.Defense - currentStats.Defense;
            if (diff == 0)
            {
                buffDef.text = "";
            }
            else
            {
                buffDef.text = "(";
                buffDef.color = debuffColor;
                if (diff > 0)
                {
                    buffDef.text += '+';
                    buffDef.color = buffColor;
                }
                buffDef.text += diff.ToString() + ")";
            }
            totalSpd.text = unitStats.Speed.ToString();
            diff = unitStats.Speed - currentStats.Speed;
            if (diff == 0)
            {
                buffSpd.text = "";
            }
            else
            {
                buffSpd.text = "(";
                buffSpd.color = debuffColor;
                if (diff > 0)
                {
                    buffSpd.text += '+';
                    buffSpd.color = buffColor;
                }
                buffSpd.text += diff.ToString() + ")";
            }


            foreach (var buff in unit.GetComponent<BuffManager>().GetBuffsAndDebuffs())
            {
                if (!buff.Hidden)
                {
                    var element = Instantiate(buffIconPrefab, buffIconParent).GetComponent<OnHoverGeneric>();
                    element.GetComponent<Image>().sprite = buff.Icon;
                    // Each foreach iteration has its own buff variable, so every icon's hover
                    // shows its own buff rather than the last one in the list.
                    element.OnHoverEvents += () => OnBuffHover(buff);
                }
            }
        }
        private void OnBuffHover(Buff buff)
        {
            // The header is localized by term through its Localize component, while the
            // description text is set directly.
            detailHeaderField.GetComponent<Localize>().Term = buff.BuffNameKey;
            detailDetailField.text = buff.BuffDescription;
        }
    }
}
