/*
 * Collects a level, the points still needed for the next level, per-day activity flags for the
 * current week and a list of achievements.
 */
using System.Collections.Generic;

namespace PublicApi.Domain.DTOs.Achievement
{
    public class AchievementInfoViewDTO
    {
        /// <summary>
        /// Starting both lists empty lets callers add items or serialize without null checks.
        /// </summary>
        public AchievementInfoViewDTO()
        {
            CurrentWeekActivity = new List<DayActivityDTO>();
            Achievements = new List<AchievementDTO>();
        }
        public int Level { get; set; }
        public decimal? PointsForNextLevel { get; set; }
        public List<DayActivityDTO> CurrentWeekActivity { get; set; }
        public List<AchievementDTO> Achievements { get; set; }
    }
}
