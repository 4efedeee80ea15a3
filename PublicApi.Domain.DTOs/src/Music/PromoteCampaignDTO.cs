/*
 * Reports one campaign's creation and last-update UTC times, its track, artist, album, platform,
 * status, current listening count, points used and image URL.
 */
using System;

namespace PublicApi.Domain.DTOs.Music
{
    public class PromoteCampaignDTO
    {
        public int Id { get; set; }
        public DateTime CreatedUtcDate { get; set; }
        public string TrackTitle { get; set; }
        public string Artist { get; set; }
        public string AlbumTitle { get; set; }
        public string PlatformTitle { get; set; }
        public string Status { get; set; }
        public DateTime LastUpdateUtcDate { get; set; }
        public int CurrentListeningCount { get; set; }
        public decimal PointsUsed { get; set; }
        public string ImageUrl { get; set; }
    }
}
