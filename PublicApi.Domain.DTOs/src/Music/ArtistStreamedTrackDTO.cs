/*
 * Describes one track on a streaming platform: its id, platform id and title, URI, identifier,
 * title, artist, album and image URL.
 */
namespace PublicApi.Domain.DTOs.Music
{
    public class ArtistStreamedTrackDTO
    {
        public int Id { get; set; }
        public int StreamingPlatformId { get; set; }
        public string StreamingPlatformTitle { get; set; }
        public string Uri { get; set; }
        public string Identificator { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string AlbumTitle { get; set; }
        public string ImageUrl { get; set; }
    }
}
