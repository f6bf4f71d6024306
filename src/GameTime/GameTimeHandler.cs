/*
 * Holds the one shared game clock and writes it to or reads it from a file stream as two 32-bit
 * integers, hours and elapsed days, copied raw in the platform's byte order. Load has to start at
 * the position where Save wrote.
 */
using UnityEngine;

namespace GameTime {
    public static class GameTimeHandler {

        private static DateTime currentDateTime = new DateTime();
        
        public static DateTime CurrentDateTime { get => currentDateTime; set => currentDateTime = value; }

        public static void Save(System.IO.FileStream file) {
            int hours = CurrentDateTime.Hours;
            int days = CurrentDateTime.PureDays;
            // Only hours and PureDays are stored; months and years are rebuilt from the day count
            // on load.
            int[] save = { hours, days };
            byte[] bytes = new byte[save.Length * 4];
            System.Buffer.BlockCopy(save, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);
        }

        public static void Load(System.IO.FileStream file) {
            int hours = 0;
            int days = 0;

            byte[] bytes = new byte[8];
            file.Read(bytes, 0, bytes.Length);
            int[] save = new int[2];
            System.Buffer.BlockCopy(bytes, 0, save, 0, bytes.Length);
            hours = save[0];
            days = save[1];

            // A new clock starts at day 0, so the Days setter puts the saved count into PureDays
            // unchanged, and Simplify then recomputes months and years.
            CurrentDateTime = new DateTime();
            CurrentDateTime.Hours = hours;
            CurrentDateTime.Days = days;
        }

    }

}
