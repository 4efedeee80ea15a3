/*
 * Names one statistic and holds its per-day points.
 */
using System.Collections.Generic;
using System.Linq;

namespace PublicApi.Domain.DTOs.Statistic
{
    public class StatisticItemDTO
    {
        public StatisticItemDTO()
        {
            PointsPerDay = new List<PointPerDayDTO>();
        }

        public string Title { get; set; }

        /// <summary>
        /// Sums the daily points on each read, e.g. 2.5 and 1 give 3.5.
        /// </summary>
        public decimal Points => PointsPerDay.Sum(p => p.Points);
        public List<PointPerDayDTO> PointsPerDay { get; set; }
    }
}
