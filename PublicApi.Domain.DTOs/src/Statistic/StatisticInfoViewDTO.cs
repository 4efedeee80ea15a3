/*
 * Wraps statistic items and exposes their combined points.
 */
using System.Collections.Generic;
using System.Linq;

namespace PublicApi.Domain.DTOs.Statistic
{
    public class StatisticInfoViewDTO
    {
        public StatisticInfoViewDTO()
        {
            StatisticItems = new List<StatisticItemDTO>();
        }

        /// <summary>
        /// Recomputed on each read by summing items, each summing its days; empty gives 0.
        /// </summary>
        public decimal TotalPoints => StatisticItems.Sum(s => s.Points);
        public List<StatisticItemDTO> StatisticItems { get; set; }
    }
}
