/*
 * Shows one recipe requirement's icon and sets its localized description term.
 */
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Recipes;
using I2.Loc;

namespace Inventory.UI
{
    public class MaterialIconElement : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text nameField;

        public void SetUI(RecipeRequirement requirement)
        {
            icon.sprite = requirement.icon;
            nameField.GetComponent<Localize>().Term = requirement.DescriptionKey;
        }
    }
}
