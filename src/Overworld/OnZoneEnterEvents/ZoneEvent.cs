/*
 * Base zone event asset. IsReady checks unlock keys, ignore keys and zone names; Run sets the
 * event's keys and calls back; priority orders events for sorting. Subclasses do their own work
 * and then call base Run.
 */
using System.Collections.Generic;
using UnityEngine;
using Unlocks;

namespace Overworld.OnZoneEnterEvents
{
    [CreateAssetMenu(menuName = "ZoneEvents/ZoneEvent")]
    public class ZoneEvent : ScriptableObject, System.IComparable<ZoneEvent>
    {
        [SerializeField] List<string> zoneNames;
        [SerializeField] List<string> unlockKeys;
        [SerializeField] List<string> ignoreKeys;
        [SerializeField] List<string> keysToSet;
        [SerializeField] int priority = 0;

        /// <summary>
        /// Every unlock key must be unlocked and every ignore key locked, and an empty zone list
        /// matches any zone. For example, unlockKeys [a], ignoreKeys [b] and no zones is ready
        /// anywhere once a is set and b is not.
        /// </summary>
        public virtual bool IsReady(string zoneName)
        {
            bool valid = true;
            foreach (string key in unlockKeys)
            {
                valid &= UnlockManager.Unlocked(key);
            }
            foreach (string key in ignoreKeys)
            {
                valid &= !UnlockManager.Unlocked(key);
            }
            return valid && (zoneNames.Count == 0 || zoneNames.Contains(zoneName));
        }
        public virtual void Run(System.Action OnFinishedCallback)
        {
            //setting all keys
            foreach (string key in keysToSet)
            {
                UnlockManager.Unlock(key);
            }
            OnFinishedCallback?.Invoke();
        }

        public static bool operator >(ZoneEvent lhs, ZoneEvent rhs)
        {
            return lhs.priority > rhs.priority;
        }
        public static bool operator <(ZoneEvent lhs, ZoneEvent rhs)
        {
            return lhs.priority < rhs.priority;
        }


        /// <summary>
        /// A null other sorts below this event. Otherwise events are ordered by priority alone.
        /// </summary>
        public int CompareTo(ZoneEvent other)
        {
            if (other == null)
            {
                return 1;
            }

            if (this > other)
            {
                return 1;
            }

            if (this < other)
            {
                return -1;
            }
            return 0;
        }
    }
}
