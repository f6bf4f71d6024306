/*
 * Zone event that moves the party's adventure items into the main inventory, then runs the base
 * event to set keys and call back.
 */
using Inventory;
using UnityEngine;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/DepositAdventureInventoryEvent")]
    public class DepositAdventureInventoryEvent : ZoneEvent
    {
        public override void Run(System.Action OnFinishedCallback)
        {
            AdventureParty.PlayerParty.Instance.AdventureInventory.AddItemsToInventory();
            base.Run(OnFinishedCallback);
        }
    }

}
