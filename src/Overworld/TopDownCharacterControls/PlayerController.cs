/*
 * Turns a held left mouse button into overworld actions. The nearest hit object whose
 * IOverlworldClickable accepts the click receives it. If no such object comes first, the player's
 * NavMeshAgent walks to the nearest point tagged Ground or Interactable. Instance holds the last
 * controller to run Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Overworld.TopDownCharacterControls
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] Camera aimCamera;
        public static PlayerController Instance;
        private void Awake()
        {
            Instance = this;
        }

        // Update is called once per frame
        void Update()
        {
            // While any entry is in EscapeToBack.uis, clicks are ignored, so an open menu blocks
            // movement and interaction.
            if (Library.UI.EscapeToBack.uis.Count > 0)
                return;

            if (Input.GetMouseButton(0))
            {

                List<RaycastHit> hits = Physics.RaycastAll(aimCamera.ScreenPointToRay(Input.mousePosition + new Vector3(0, 0, 1)), 1000000).ToList();

                // Hits are tried nearest first. The first one that is clicked successfully, or
                // that is tagged Ground or Interactable, ends the loop, so farther objects never
                // see the click.
                foreach (RaycastHit hit in hits.OrderBy(hit => hit.distance))
                {
                    if (hit.transform == null)
                    {
                        return;
                    }

                    Clickables.IOverlworldClickable overworldClick = hit.transform.GetComponent<Clickables.IOverlworldClickable>();

                    bool success = false;
                    if (overworldClick != null)
                    {
                        // Passes this GameObject and OnDone, which in turn calls ReEnable.
                        success = overworldClick.Click(gameObject, OnDone);
                    }

                    if (success)
                    {
                        Disable();
                        break;
                    }
                    else if(hit.transform.tag == "Ground" || hit.transform.tag == "Interactable")
                    {
                        MoveTo(hit.point);
                        break;
                    }
                }
            }
        }

        void MoveTo(Vector3 target)
        {
            GetComponent<UnityEngine.AI.NavMeshAgent>().destination = target;
        }
        void Disable()
        {
        }
        void OnDone()
        {
            ReEnable();
        }
        void ReEnable()
        {
        }
    }
}
