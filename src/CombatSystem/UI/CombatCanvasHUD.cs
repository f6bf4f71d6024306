/*
 * Runs the combat HUD. SetUI builds one status panel per ally unit. Each frame, a mouse release
 * casts a ray from the cursor and shows the clicked unit in the inspect panel; if no unit was hit,
 * it clears that panel at the end of the frame.
 */
using Inventory.UI;
using CombatSystem.Units.UnitComponents;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CombatSystem.Units.PlayerLogic;
using UnityEngine.UI;
using Characters;
using Synthesis;

namespace CombatSystem.UI
{
    public class CombatCanvasHUD : MonoBehaviour
    {
        [SerializeField]
        private GameObject UnitCombatStatusPrefab;
        [SerializeField]
        private Transform frontlineParent;
        [SerializeField]
        private Transform backlineParent;
        private List<GameObject> UnitStatusInstances;
        [SerializeField]
        private UnitCombatStatusUI inspectUI;

        public void SetUI(Team allyTeam)
        {
            foreach(var item in allyTeam.UnitInstances)
            {
                var created = Instantiate(UnitCombatStatusPrefab, frontlineParent);
                created.GetComponent<UnitCombatStatusUI>().SetUI(item);
            }
            StartCoroutine(ClearUI());
            

        }
        public void Update()
        {
            // A right-click release always inspects. A left-click release inspects only while no
            // target selection is in progress, so picking a target does not also change the
            // inspect panel.
            if(Input.GetMouseButtonUp(1) || (Input.GetMouseButtonUp(0) && !PlayerTargetting.CurrentlySelecting))
            {
                var ray = CombatCamera.Instance.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition + new Vector3(0, 0, 1));

                var hits = Physics.RaycastAll(ray);
                foreach (var hit in hits)
                {
                    // GetComponentInParent lets a hit on any child collider resolve to its unit.
                    // The first such hit in the array wins, and RaycastAll does not order hits by
                    // distance.
                    var team = hit.transform.GetComponentInParent<TeamComponent>();
                    if (team != null)
                    {
                        inspectUI.SetUI(team.gameObject);
                        return;
                    }
                }
                StartCoroutine(ClearUI());
            }
        }

        private IEnumerator ClearUI()
        {
            yield return new WaitForEndOfFrame();
            inspectUI.SetUI(null);
        }
    }
}
