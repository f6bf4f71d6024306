/*
 * Writes and reads the difficulty handler's world and star levels as two raw 32-bit ints, eight
 * bytes in all. Load must read from the same stream position that Save wrote to.
 */
using System.IO;
using UnityEngine;

namespace LevelSelect.Difficulty.Serialization {
public class DifficultySerialization
{
        public static void Save(FileStream file)
        {
            int worldLevel = DifficultyHandler.WorldLevel;
            int starLevel = DifficultyHandler.StarLevel;
            int[] saveArray = new int[] { worldLevel, starLevel};
            byte[] saveByteArray = new byte[saveArray.Length * 4];

            // BlockCopy copies the ints' memory directly, so the bytes follow the machine's byte
            // order, with world level first.
            System.Buffer.BlockCopy(saveArray, 0, saveByteArray, 0, saveByteArray.Length);

            file.Write(saveByteArray, 0, saveByteArray.Length);
        }
        public static void Load(FileStream file)
        {
            int worldLevel = 0;
            int starLevel = 1;

            byte[] byteArray = new byte[8];
            file.Read(byteArray, 0, byteArray.Length);
            int[] buildArray = new int[2];
            // Unpacks in the order Save wrote: index 0 is the world level and index 1 is the star
            // level.
            System.Buffer.BlockCopy(byteArray, 0, buildArray, 0, byteArray.Length);
            worldLevel = buildArray[0];
            starLevel = buildArray[1];
            DifficultyHandler.WorldLevel = worldLevel;
            DifficultyHandler.StarLevel = starLevel;
        }
    }

}
