/*
 * One trait button that shows the trait's localized name and forwards clicks to whatever handler
 * its owner placed in OnClickEvents.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Synthesis.Traits;
using Synthesis.Recipes.UI;

namespace Synthesis.Recipes.UI
{
    public class TraitUIElement : MonoBehaviour
    {
        [SerializeField] private Text nameField;
        [SerializeField] private Button button;

        private System.Action onClickEvents;
        public System.Action OnClickEvents { get => onClickEvents; set => onClickEvents = value; }

        private Trait targetTrait;
        public Trait TargetTrait { get => targetTrait; set => targetTrait = value; }


        private void Start()
        {
            button.onClick.AddListener(OnClick);
        }

        public bool Inherent;
        public void SetUI(Trait trait)
        {
            // A null trait blanks the name but leaves TargetTrait as it was.
            if (trait == null)
            {

                nameField.GetComponent<Localize>().Term = "";
                return;
            }
            nameField.GetComponent<Localize>().Term = trait.NameKey;
            TargetTrait = trait;
        }

        private void OnClick()
        {
            // With no handler set, a click does nothing.
            OnClickEvents?.Invoke();
        }
    }
}
