// Stand-in for Unity's UnityEngine (ScriptableObject), written from the game's calls.
using System;

namespace UnityEngine
{
    /// <summary>A data asset; the host builds them, the game clones them with Instantiate.</summary>
    public class ScriptableObject : Object
    {
        public ScriptableObject()
        {
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
