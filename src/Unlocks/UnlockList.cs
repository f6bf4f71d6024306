using System.Collections.Generic;
using UnityEngine;

namespace Unlocks
{
    /// <summary>
    /// Every unlock key the game knows; a key is saved as its index in this list
    /// </summary>
    [CreateAssetMenu(menuName = "Unlocks/UnlockList")]
    public class UnlockList : ScriptableObject
    {
        [SerializeField] private List<string> keys = new List<string>();

        public int GetIndexFromKey(string key)
        {
            return keys.IndexOf(key);
        }

        public string GetKeyFromIndex(int index)
        {
            return keys[index];
        }
    }
}
