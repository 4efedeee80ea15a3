/*
 * Holds one achievement's system name, whether it was received, and its bonus.
 */
namespace PublicApi.Domain.DTOs.Achievement
{
    public class AchievementDTO
    {
        public string SystemName { get; set; }
        public bool IsReceived { get; set; }
        public int ReceivedBonus { get; set; }
    }
}
