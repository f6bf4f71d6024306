/*
 * Keeps the player's money in one static value and writes or reads it as four raw float bytes on a
 * caller-supplied stream, so Save and Load must run at matching positions in the save sequence.
 */
using Synthesis;
using System.IO;

namespace AdventureParty
{
    public static class Currencies
    {
        public enum CurrencyType
        {
            Money = 1,
        }

        static float money;

        public static float Money { get => money; set => money = value; }

        public static void Save(FileStream filestream)
        {
            float[] values = new float[] { money };
            // BlockCopy copies the float's in-memory bytes, so the stored order follows the
            // machine's byte order.
            byte[] bytes = new byte[values.Length * sizeof(float)];
            System.Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            filestream.Write(bytes, 0, bytes.Length);
        }

        public static void Load(FileStream filestream)
        {
            byte[] bytes = new byte[sizeof(float)];
            filestream.Read(bytes, 0, bytes.Length);
            float[] values = new float[1];
            System.Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);
            money = values[0];
        }
    }
}
