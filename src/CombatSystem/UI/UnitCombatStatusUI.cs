/*
 * Shows one combat unit's face, health and mana bars, and buff icons, refreshed every frame from
 * the unit's components. Buff icons are rebuilt only when the buffs differ from the set seen last,
 * compared by membership in both directions. A button opens an expanded detail panel for the same
 * unit under the combat HUD.
 */
using System.Collections;
using System.Collections.Generic;
using CombatSystem.Units.UnitComponents;
using UnityEngine;
using UnityEngine.UI;
using Buff = CombatSystem.Units.UnitComponents.Buff;

namespace CombatSystem.UI
{
    public class UnitCombatStatusUI : MonoBehaviour
    {
        [SerializeField]
        GameObject artChild;
        [SerializeField] private Transform buffIconParent;
        [SerializeField] private Image faceIcon;
        [SerializeField] private GameObject buffIconPrefab;
        [SerializeField] private GameObject expandedUIPrefab;
        [SerializeField] private Button expansionButton;
        [SerializeField] private Image healthBar;
        [SerializeField] private Text healthText;
        [SerializeField] private Image manaBar;
        [SerializeField] private Text manaText;
        private GameObject unit;
        private List<Buff> buffs = new List<Buff>();
        private List<GameObject> buffIconInstances = new List<GameObject>();


        /// <summary>
        /// Caps how many visible buff icons are created; hidden buffs do not count toward it.
        /// </summary>
        [SerializeField] private int maxBuffIcons = int.MaxValue;


        private void Start()
        {
            expansionButton?.onClick.AddListener(MakeExpandedDetailUI);
        }

        public void SetUI(GameObject unit)
        {
            // Passing the unit already shown, or null, clears the panel, so calling SetUI twice
            // with the same unit toggles it off.
            if (unit == null || this.unit == unit)
            {
                this.unit = null;
                artChild.SetActive(false);
                return;
            }

            this.unit = unit;
            artChild.SetActive(true);
            // The panel is filled at once instead of waiting for the next frame.
            Update();
        }

        // Update is called once per frame
        private void Update()
        {
            if (unit == null)
            {
                artChild.SetActive(false);
                return;
            }
            artChild.SetActive(true);
            faceIcon.sprite = unit.GetComponent<CharacterComponent>().OurCharacter.CombatFaceIcon;
            var health = unit.GetComponent<HealthComponent>();
            var mana = unit.GetComponent<ManaComponent>();

            // Each fill is current over maximum; for example, 30 of 120 health gives 0.25.
            healthBar.fillAmount = (float)health.CurrentHealth / health.CurrentMaxHealth;
            manaBar.fillAmount = (float)mana.CurrentMana / mana.CurrentMaxMana;

            healthText.text = health.CurrentHealth.ToString();
            manaText.text = mana.CurrentMana.ToString();
            bool buffsChanged = false;
            // New buffs are found by checking the manager's list against the cached one; the
            // reverse check below catches removed buffs.
            foreach(Buff b in unit.GetComponent<CombatSystem.Units.UnitComponents.BuffManager>().GetBuffsAndDebuffs())
            {
                if (!buffs.Contains(b))
                {
                    buffsChanged = true;
                    break;
                }
            }
            if (!buffsChanged)
            {
                foreach (Buff b in buffs)
                {
                    if (!unit.GetComponent<CombatSystem.Units.UnitComponents.BuffManager>().GetBuffsAndDebuffs().Contains(b))
                    {
                        buffsChanged = true;
                        break;
                    }
                }
            }
            // On any change, all icons are destroyed and recreated from the new list in the
            // manager's order.
            if (buffsChanged)
            {
                buffs.Clear();
                buffs.AddRange(unit.GetComponent<CombatSystem.Units.UnitComponents.BuffManager>().GetBuffsAndDebuffs());
                foreach (GameObject g in buffIconInstances)
                {
                    Destroy(g);
                }
                buffIconInstances.Clear();
                int i = maxBuffIcons;
                foreach(Buff b in buffs)
                {
                    if (!b.Hidden)
                    {
                        var g = Instantiate(buffIconPrefab, buffIconParent);
                        g.GetComponent<Image>().sprite = b.Icon;
                        buffIconInstances.Add(g);
                        i--;
                    }
                    // Stops once maxBuffIcons visible icons exist. Example: a cap of 3 with five
                    // visible buffs creates three icons.
                    if (i == 0)
                    {
                        return;
                    }
                }
            }
        }

        private void MakeExpandedDetailUI()
        {
            // The detail panel is parented to the enclosing CombatCanvasHUD and shows whatever
            // unit this panel holds when the button is clicked.
            Transform hud = GetComponentInParent<CombatCanvasHUD>().transform;
            var statusUI = Instantiate(expandedUIPrefab, hud);
            statusUI.GetComponent<ExpandedUnitCombatStatusUI>().SetUI(unit);
        }
        private IEnumerator fidgetRoutine()
        {
            yield return new WaitForEndOfFrame();
            float spacing = buffIconParent.GetComponent<HorizontalLayoutGroup>().spacing;
            buffIconParent.GetComponent<HorizontalLayoutGroup>().spacing = 0;
            buffIconParent.GetComponent<HorizontalLayoutGroup>().spacing = spacing;
        }
    }
}
