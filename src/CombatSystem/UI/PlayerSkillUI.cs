/*
 * Builds one skill button per unit action. The panel closes on Escape, after running the undo
 * callback, or when any action finishes, because every button's finish callback also destroys this
 * panel.
 */
using CombatSystem.Units.PlayerLogic;
using System.Collections.Generic;
using UnityEngine;

namespace CombatSystem.UI
{
    public class PlayerSkillUI : MonoBehaviour
    {
        [SerializeField]
        private GameObject skillButtonPrefab;
        [SerializeField]
        private Transform elementParent;
        private System.Action onUndo;

        public void SetUI(System.Action onButtonPress, List<Units.IUnitAction> actions, System.Action OnUndo, PlayerTargetting targetting, System.Action<int> OnFinish)
        {
            onUndo = OnUndo;
            foreach (var skill in actions)
            {
                var created = Instantiate(skillButtonPrefab, elementParent).GetComponent<PlayerSkillUIElement>();
                // Delegate combination runs OnFinish first, then the destroy step.
                created.SetUI(onButtonPress, skill, OnUndo, targetting, OnFinish + ((int a) =>
                {
                    Destroy(gameObject);
                }));
            }
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                onUndo?.Invoke();
                Destroy(gameObject);
            }
        }
    }
}
