using System;
using System.Collections.Generic;
using System.IO;

namespace Unlocks
{
    /// <summary>
    /// The unlock keys set so far in this game
    /// </summary>
    public static class UnlockManager
    {
        static HashSet<string> unlockedKeys = new HashSet<string>();
        static UnlockList unlockList;

        public static bool Unlocked(string key)
        {
            return unlockedKeys.Contains(key);
        }

        public static void Unlock(string key)
        {
            unlockedKeys.Add(key);
        }

        /// <summary>
        /// Clears every key; the list maps the keys to their indices when saving
        /// </summary>
        public static void NewGame(UnlockList list)
        {
            unlockList = list;
            unlockedKeys.Clear();
        }

        /// <summary>
        /// Format: count, then the index of each unlocked key in the UnlockList; unlisted keys are not saved
        /// </summary>
        public static void Save(FileStream file)
        {
            List<int> data = new List<int>();
            foreach (string key in unlockedKeys)
            {
                //A key the list doesn't hold has no index to save under
                if (unlockList.GetIndexFromKey(key) >= 0)
                {
                    data.Add(unlockList.GetIndexFromKey(key));
                }
            }
            data.Insert(0, data.Count);

            byte[] bytes = new byte[data.Count * 4];
            Buffer.BlockCopy(data.ToArray(), 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);
        }

        public static void Load(FileStream file, UnlockList list)
        {
            NewGame(list);

            byte[] lengthBytes = new byte[4];
            file.Read(lengthBytes, 0, lengthBytes.Length);

            byte[] bytes = new byte[BitConverter.ToInt32(lengthBytes, 0) * 4];
            file.Read(bytes, 0, bytes.Length);
            int[] data = new int[bytes.Length / 4];
            Buffer.BlockCopy(bytes, 0, data, 0, bytes.Length);

            foreach (int index in data)
            {
                unlockedKeys.Add(list.GetKeyFromIndex(index));
            }
        }
    }
}
