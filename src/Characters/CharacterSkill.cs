/*
 * Pairs a skill's action asset with an unlock check that returns true in every case, so every
 * skill counts as unlocked.
 */
using UnityEngine;

namespace Characters
{
    [System.Serializable]
    public class CharacterSkill
    {
        [SerializeField] ScriptableObject targetUnitAction;
        public ScriptableObject TargetUnitAction { get { return targetUnitAction; } set { targetUnitAction = value; } }

        public bool IsUnlocked()
        {
            return true;
        }

    }
}
