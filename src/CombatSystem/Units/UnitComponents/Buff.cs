/*
 * Describes a status effect on a unit: display data, purge and cleanse flags, how a second copy
 * merges, and a countdown with its kind. Apply registers it in the target's BuffManager under its
 * name key; each Tick lowers the count and fires OnBuffEnd when it reaches zero. Add, Remove,
 * Merge and the description are virtual for subtypes.
 */
using System;
using UnityEngine;

using Library.Localization;

namespace CombatSystem.Units.UnitComponents
{
    [Serializable]
    public class Buff
    {
        public enum BuffDurationType
        {
            None,
            Turn,
            Attack,
            AttackReceive,
        }
        /// <summary>
        /// Powers of two, so merge rules are tested as bit masks, as in Merge.
        /// </summary>
        public enum MergeType
        {
            Ignore = 1,
            Refresh = 2,
            Stack = 4,
            TakeHighest = 8,
            TakeLowest = 16,
        }

        [SerializeField] bool hidden;
        public bool Hidden { get { return hidden; } set { hidden = value; } }
        [SerializeField] Sprite icon;
        public Sprite Icon { get { return icon; } set { icon = value; } }
        [SerializeField] bool purgeable;
        public bool Purgeable { get { return purgeable; } set { purgeable = value; } }
        [SerializeField] bool cleanseable;
        public bool Cleanseable { get { return cleanseable; } set { cleanseable = value; } }
        [SerializeField] string buffNameKey = "";
        public string BuffNameKey { get { return buffNameKey; } set { buffNameKey = value; } }

        public virtual string BuffDescription { get { return GlobalLocalize.Localize(BuffDescriptionKey); } }
        [SerializeField] string buffDescriptionKey = "";
        public string BuffDescriptionKey { get { return buffDescriptionKey; } set { buffDescriptionKey = value; } }

        [SerializeField] MergeType buffMergeType;

        public MergeType BuffMergeType { get { return buffMergeType; } set { buffMergeType = value; } }

        Action<GameObject> onBuffEnd;
        public Action<GameObject> OnBuffEnd { get { return onBuffEnd; } set { onBuffEnd = value; } }

        [SerializeField] int duration;
        public int Duration { get { return duration; } set { duration = value; } }

        [SerializeField] BuffDurationType durationType;
        public BuffDurationType DurationType { get { return durationType; } set { durationType = value; } }

        public bool Tick(GameObject obj)
        {
            // Reports done only on the tick that lands exactly on zero: a buff starting at 3 ends
            // on its third tick, while one starting at 0 goes negative and never reports done.
            Duration--;

            if (Duration == 0)
            {
                if (OnBuffEnd != null)
                    OnBuffEnd(obj);
            }

            return Duration == 0;
        }

        public virtual void Apply(GameObject source, GameObject target)
        {
            // The BuffManager receives this same instance, keyed by BuffNameKey.
            target.GetComponent<BuffManager>().Add(BuffNameKey, this);
        }

        public virtual void Add(GameObject target)
        {
        }

        public virtual void Remove(GameObject target)
        {
            // Unsubscribes itself from OnBuffEnd, which pairs with Remove having been subscribed
            // there; the base does nothing else.
            OnBuffEnd -= Remove;
        }

        public virtual void Merge(Buff newBuff, GameObject target)
        {
            // In the base only the Stack flag acts, taking the newcomer's duration; other merge
            // flags change nothing here.
            if ((BuffMergeType & MergeType.Stack) != 0)
            {
                Duration = newBuff.duration;
            }
        }
    }
}
