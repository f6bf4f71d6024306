/*
 * Holds zone events sorted from highest to lowest priority, and runs every one whose conditions
 * pass for this handler's trigger key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Overworld.OnZoneEnterEvents
{
    public class GameEventHandler : MonoBehaviour
    {
        [SerializeField] List<ZoneEvent> zoneEvents = new List<ZoneEvent>();
        [FormerlySerializedAs("zoneName")] [SerializeField] string triggerKey;
        [SerializeField] bool runOnStart;

        //Sort the List on awake

        private void Awake()
        {
            zoneEvents.Sort();
            // Sort is ascending by priority, so reversing puts the highest first. List.Sort is
            // unstable, so events with equal priority have no set order.
            zoneEvents.Reverse();
            if (runOnStart)
            {
                RunEvents();
            }

        }
        public void RunEvents()
        {
            foreach (ZoneEvent zEvent in zoneEvents)
            {
                // Checked just before each run, so keys set by an earlier event can enable or
                // block later ones in the same pass.
                if (zEvent.IsReady(triggerKey))
                {
                    zEvent.Run(null);
                }

            }
        }
    }
}
