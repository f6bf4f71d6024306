/*
 * Spawns floating combat text from a prefab through a scene-persistent singleton, turning each new
 * text to face along the combat camera's view direction.
 */
using UnityEngine;

namespace CombatSystem.UI
{
    public class FloatingCombatTextMaker : MonoBehaviour
    {
        #region Inspector
        [SerializeField]
        private GameObject prefab;
        public static FloatingCombatTextMaker Instance;
        #endregion

        #region Methods
        void Start()
        {
            DontDestroyOnLoad(gameObject);
            // Instance is only assigned in Start, so MakeText calls made before then find it null.
            Instance = this;
        }

        public void MakeText(Vector3 Position, string text, Color primaryColor)
        {
            var floater = Instantiate(prefab, Position, transform.rotation).GetComponent<FloatingCombatText>();
            floater.SetText(text, primaryColor);
            floater.transform.forward = CombatCamera.Instance.GetComponent<Camera>().transform.forward;
        }
        #endregion
    }
}
