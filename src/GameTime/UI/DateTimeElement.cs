/*
 * Mirrors the shared game clock into optional UI elements every frame: a rotating hour hand, text
 * fields for hour, day, month and year, and a stacked day/month/year label. Any element left
 * unassigned is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameTime.UI {
    public class DateTimeElement : MonoBehaviour {

        [SerializeField] private RectTransform hourRotationElement;
        [SerializeField] private Text hourField;
        [SerializeField] private Text dayField;
        [SerializeField] private Text monthField;
        [SerializeField] private Text yearField;
        [SerializeField] private Text dmyField;

        private void Awake() {
            // Calling Update here fills the fields before the first rendered frame.
            Update();
        }

        private void Update() {
            if (hourRotationElement != null) {
                // Integer math gives 15 degrees per hour, so hour 6 turns the element 90 degrees
                // about Z.
                hourRotationElement.transform.rotation = Quaternion.Euler(0, 0, GameTimeHandler.CurrentDateTime.Hours * 360 / 24);
            }

            if (hourField != null) {
                hourField.text = GameTimeHandler.CurrentDateTime.Hours.ToString();
            }

            if (dayField != null) {
                // The clock counts days, months and years from zero, so each is shown plus one:
                // day 0 of month 0 in year 0 reads as 1, 1, 1.
                dayField.text = (GameTimeHandler.CurrentDateTime.Days + 1).ToString();
            }

            if (monthField != null) {
                monthField.text = (GameTimeHandler.CurrentDateTime.Months + 1).ToString();
            }

            if (yearField != null) {
                yearField.text = (GameTimeHandler.CurrentDateTime.Years + 1).ToString();
            }

            if (dmyField != null) {
                // Day, month and year go on separate lines of one text field.
                dmyField.text = (GameTimeHandler.CurrentDateTime.Days + 1).ToString() + "\n" + 
                                (GameTimeHandler.CurrentDateTime.Months + 1).ToString() + "\n" + 
                                (GameTimeHandler.CurrentDateTime.Years + 1).ToString();
            }
        }

    }

}
