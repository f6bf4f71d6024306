// Stand-in for Unity's UnityEngine (Object), written from the game's calls.
using System;

namespace UnityEngine
{
    /// <summary>Base of everything Unity owns: a name, and null semantics for destroyed objects.</summary>
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloning.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloning.Clone(original, parent, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloning.Clone(original, null, false, position, rotation);
        }

        /// <summary>Destroys the object at the end of the frame, or after t seconds of simulated time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Runtime.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Any object gets the flag, a child included, and no warning is logged; Unity's
                // DontDestroyOnLoad works only for root objects and warns otherwise.
                // DestroySceneObjects reads the flag on roots only, so a child's flag has no
                // effect while the child has a parent.
                go.keepOnLoad = true;
            }
        }
    }
}
