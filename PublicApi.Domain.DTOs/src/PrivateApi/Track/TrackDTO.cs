namespace PrivateApi.Domain.DTOs.Track
{
    public class TrackDTO
    {
        public int Id { get; set; }
        public string PlatformTitle { get; set; }
        public string Uri { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string AlbumTitle { get; set; }
    }
}
