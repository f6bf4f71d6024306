/*
 * Zone event that sets the world level. That level picks the world difficulty modifier and gates
 * level buttons created afterward.
 */
using LevelSelect.Difficulty;
using UnityEngine;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/SetWorldLevelEvent")]
    public class SetWorldLevelEvent : ZoneEvent
    {
        [SerializeField] int worldLevel;

        public override void Run(System.Action OnFinishedCallback)
        {
            DifficultyHandler.WorldLevel = worldLevel;
            base.Run(OnFinishedCallback);
        }
    }
}
