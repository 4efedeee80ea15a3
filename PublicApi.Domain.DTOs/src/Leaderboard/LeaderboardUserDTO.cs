namespace PublicApi.Domain.DTOs.Leaderboard
{
    public class LeaderboardUserDTO
    {
        public int Position { get; set; }
        public string Name { get; set; }
        public string Nickname { get; set; }
        public decimal Points { get; set; }
        public string Image { get; set; }
        public bool IsCurrentUser { get; set; }
    }
}
