using System.Collections.Generic;

namespace PublicApi.Domain.DTOs.Leaderboard
{
    /// <summary>
    /// The board of one period: the top rows of each list and the current user's own row.
    /// </summary>
    public class LeaderboardInfoViewDTO
    {
        public List<LeaderboardUserDTO> Region { get; set; }
        public List<LeaderboardUserDTO> Country { get; set; }
        public List<LeaderboardUserDTO> AllCountries { get; set; }
        public LeaderboardUserDTO CurrentUser { get; set; }
    }
}
