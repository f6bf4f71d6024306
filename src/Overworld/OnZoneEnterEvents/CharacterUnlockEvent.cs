/*
 * Zone event that unlocks a party member, then runs the base event so its keys are set and the
 * callback fires.
 */
using UnityEngine;
using AdventureParty;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/CharacterUnlockEvent")]
    public class CharacterUnlockEvent : ZoneEvent
    {
        [SerializeField] AdventurePartyMember partyMember;
        public override void Run(System.Action OnFinishedCallback)
        {
            PlayerParty.Instance.UnlockCharacter(partyMember);
            base.Run(OnFinishedCallback);
        }
    }
}
