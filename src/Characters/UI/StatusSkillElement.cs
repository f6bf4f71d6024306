/*
 * One skill or passive entry on the status page, showing a localized name and icon and, while
 * hovered, a panel with the localized description. Both setters hide the mana field.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.UI;
using CombatSystem.Units;

namespace Characters.UI
{
    public class StatusSkillElement : MonoBehaviour
    {
        [SerializeField] private Text nameField;
        [SerializeField] private Image icon;
        [SerializeField] private Text manaField;

        string descriptionKey;
        [SerializeField] Transform descriptionParent;
        [SerializeField] private Text descriptionField;

        private void Awake()
        {
            // Requires an OnHoverGeneric component on the same object.
            GetComponent<OnHoverGeneric>().OnHoverEvents += OnHover;
            GetComponent<OnHoverGeneric>().OnHoverEndEvents += OnHoverEnd;
        }

        public void SetUIPassive(CombatSystem.Units.PassiveEffects.PassiveEffect passive)
        {
            manaField.enabled = false;
            nameField.GetComponent<I2.Loc.Localize>().Term = passive.NameKey;
            icon.sprite = passive.Icon;
            this.descriptionKey = passive.DescriptionKey;
        }

        public void SetUISkill(IUnitAction action)
        {
            manaField.enabled = false;
            // Only a SimpleUnitAction supplies name, icon and description here; any other action
            // leaves the element's earlier contents in place.
            SimpleUnitAction simpleAction = action as SimpleUnitAction;
            if (simpleAction != null)
            {
                nameField.GetComponent<I2.Loc.Localize>().Term = simpleAction.NameKey;
                icon.sprite = simpleAction.Icon;
                descriptionKey = simpleAction.DescriptionKey;
            }
        }

        private void OnHover()
        {
            descriptionParent.gameObject.SetActive(true);
            // The term is set at hover time, so it uses whichever key the last setter stored.
            descriptionField.GetComponent<I2.Loc.Localize>().Term = descriptionKey;
        }

        private void OnHoverEnd()
        {
            descriptionParent.gameObject.SetActive(false);
        }
    }
}
