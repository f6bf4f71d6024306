// Stand-in for Unity's UnityEngine.Serialization (FormerlySerializedAs), written from the game's calls.
using System;

namespace UnityEngine.Serialization
{
    /// <summary>The field's former name; Inspector data only, nothing to do here.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        public string oldName { get; }
    }
}
