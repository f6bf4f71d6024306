/*
 * Keeps an in-game calendar of zero-based hours, days, months and years, plus a running count of
 * elapsed days. Writing Hours or Days calls Simplify, which carries overflow upward: hours into
 * days, days into months using a fixed table without leap years, and months into years. PureDays
 * keeps growing across month and year rollovers, and DayOfWeek is derived from it.
 */
namespace GameTime {

    public class DateTime {

        private int hours;
        private int days;
        private int months;
        private int years;
        private int pureDays;

        public int Hours {
            get => hours;
            set {
                hours = value;
                Simplify();
            }
        }

        public bool Daytime {
            // True for hours 7 through 17, so hours 6 and 18 count as night.
            get => hours > 6 && hours < 18;
        }
        
        public int Days {
            get => days;
            set {
                // Only the difference is added, so PureDays stays the total of all days ever added
                // even after Simplify wraps days into months.
                pureDays += value - days;
                days = value;
                Simplify();
            }
        }

        public int Months {
            get => months;
        }

        public int Years {
            get => years;
        }

        public int DayOfWeek {
            // Ranges from 0 to 6 while PureDays is non-negative.
            get => pureDays % 7;
        }

        // Objective Days Passed
        public int PureDays {
            get => pureDays;
        }

        /// <summary>
        /// Example: hours 50 gives newDays 2 and leaves hours at 2. Setting Days to 40 in January
        /// leaves days 9 and months 1. The day loop can push months past 11, and the last two lines
        /// fold that excess into years.
        /// </summary>
        private void Simplify() {
            int newDays = hours / 24;
            days += newDays;
            pureDays += newDays;
            hours %= 24;
            while (days >= GetDaysInMonth(months)) {
                days -= GetDaysInMonth(months);
                months++;
            }

            years += months / 12;
            months %= 12;
        }

        /// <summary>
        /// Maps a zero-based month to its length, with February always 28 days.
        /// </summary>
        private int GetDaysInMonth(int month) {
            int newMonth = month % 12;
            if (newMonth == 0) // January
                return 31;
            else if (newMonth == 1) // February
                return 28;
            else if (newMonth == 2) // March
                return 31;
            else if (newMonth == 3) // April
                return 30;
            else if (newMonth == 4) // May
                return 31;
            else if (newMonth == 5) // June
                return 30;
            else if (newMonth == 6) // July
                return 31;
            else if (newMonth == 7) // August
                return 31;
            else if (newMonth == 8) // September
                return 30;
            else if (newMonth == 9) // Ocotber
                return 31;
            else if (newMonth == 10) // November
                return 30;
            else if (newMonth == 11) // December
                return 31;
            return -1;
        }

    }

}
