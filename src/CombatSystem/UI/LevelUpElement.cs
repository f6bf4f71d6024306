/*
 * Animates one stat increase over timeToComplete seconds. The value counts up from old to new
 * while the difference label counts down and shrinks away.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatSystem.UI
{
    public class LevelUpElement : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private float timeToComplete;
        [SerializeField]
        private Text statValueField;
        [SerializeField]
        private Text differenceField;
        #endregion

        #region Variables
        private float timer;
        private int oldValue = 10;
        private int newValue = 15;
        #endregion

        #region Methods
        public void SetUI(int oldValue, int newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        private void Update()
        {
            timer += Time.deltaTime;
            // Mathf.Lerp clamps progress to 0..1, so once the time runs out the labels rest at
            // their final values. For example, 10 to 15 over 2 seconds gives 12 and +2 at 1
            // second, because the casts truncate 12.5 and 2.5.
            float progress = timer / timeToComplete;
            statValueField.text = ((int)Mathf.Lerp(oldValue, newValue, progress)).ToString();
            differenceField.text = "+";
            differenceField.text += ((int)Mathf.Lerp(newValue - oldValue, 0f, progress)).ToString();
            differenceField.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, progress);
        }
        #endregion
    }
}
