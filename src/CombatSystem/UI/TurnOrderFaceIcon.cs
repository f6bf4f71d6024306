/*
 * Shows one unit's combat face icon in a turn-order slot, reading the sprite from the unit's
 * character; a null unit hides the image so the slot looks empty.
 */
using CombatSystem.Units.UnitComponents;
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class TurnOrderFaceIcon : MonoBehaviour
    {
        [SerializeField] private Image faceIcon;

        public void SetUI(GameObject unit)
        {
            if (unit == null)
            {
                faceIcon.enabled = false;
                return;
            }
            faceIcon.enabled = true;
            faceIcon.sprite = unit.GetComponent<CharacterComponent>().OurCharacter.CombatFaceIcon;
        }

    }

}
