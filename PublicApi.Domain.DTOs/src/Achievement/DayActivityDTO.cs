/*
 * Pairs a day label with a flag saying whether that day had activity.
 */
namespace PublicApi.Domain.DTOs.Achievement
{
    public class DayActivityDTO
    {
        public string Day { get; set; }
        public bool HasActivity { get; set; }
    }
}
