/*
 * Reports a platform's listening minutes for today and derives how long remains until the next UTC
 * midnight once 480 minutes are reached.
 */
using System;

namespace PublicApi.Domain.DTOs.Main
{
    public class PlatfromTodayDurationDTO
    {
        public string PlatformTitle { get; set; }
        public int TodayDurationInMinutes { get; set; }
        /// <summary>
        /// Returns null below 480 minutes; otherwise rounded minutes to midnight, e.g. 21:30 UTC
        /// gives 150.
        /// </summary>
        public int? TimeToNextListeningInMinutes
        {
            get
            {
                //8 hours = 480 minutes
                if (TodayDurationInMinutes < 480)
                {
                    return null;
                }

                var currentDateTime = DateTime.UtcNow;

                var nowPlusDay = currentDateTime.AddDays(1);
                // Midnight is rebuilt from the date parts of now plus one day, so month and year
                // rollovers are handled by AddDays.
                var tomorrow = new DateTime(nowPlusDay.Year, nowPlusDay.Month, nowPlusDay.Day, 0, 0, 0, DateTimeKind.Utc);

                return Convert.ToInt32((tomorrow - currentDateTime).TotalMinutes);
            }
        }

        /// <summary>
        /// Unlike the nullable property, this returns 1 below the threshold and never less than 1.
        /// </summary>
        public int TimeToNextListeningHoursNonZero
        {
            get
            {
                //8 hours = 480 minutes
                if (TodayDurationInMinutes < 480)
                {
                    return 1;
                }

                var currentDateTime = DateTime.UtcNow;

                var nowPlusDay = currentDateTime.AddDays(1);
                var tomorrow = new DateTime(nowPlusDay.Year, nowPlusDay.Month, nowPlusDay.Day, 0, 0, 0, DateTimeKind.Utc);

                // Convert.ToInt32 rounds half to even: 21:30 UTC gives 2.5 hours, so 2.
                var result = Convert.ToInt32((tomorrow - currentDateTime).TotalHours);

                // Near midnight the hours round to 0 (23:40 gives 0.33), so this clamps to 1.
                if (result < 1)
                {
                    result = 1;
                }

                return result;
            }
        }
    }
}
