/*
 * Describes what an action may target: one target kind, a range and whether dead units are
 * allowed; None makes SimpleUnitAction skip targeting.
 */
using System;

namespace CombatSystem.Units
{
    [Serializable]
    public class TargetRestriction
    {
        [Serializable]
        public enum TargetType
        {
            SingleAlly,
            SingleEnemy,
            EnemyArea,
            AllAllies,
            AllEnemies,
            All,
            Self,
            None
        }

        public TargetType Type;
        public float Range;
        public bool CanTargetDead;
    }
}
