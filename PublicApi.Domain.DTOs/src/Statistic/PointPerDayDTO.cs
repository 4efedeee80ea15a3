/*
 * Holds one date's points; Day is the date's day of month.
 */
using System;

namespace PublicApi.Domain.DTOs.Statistic
{
    public class PointPerDayDTO
    {
        public int Day => Date.Day;
        public DateTime Date { get; set; }
        public decimal Points { get; set; }
    }
}
