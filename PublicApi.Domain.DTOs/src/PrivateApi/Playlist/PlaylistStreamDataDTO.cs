using System.Collections.Generic;
using PrivateApi.Domain.DTOs.Track;

namespace PrivateApi.Domain.DTOs.Playlist
{
    /// <summary>
    /// A playlist for one platform and genre, as the player service opens it.
    /// </summary>
    public class PlaylistStreamDataDTO
    {
        public string PlatformTitle { get; set; }
        public string Genre { get; set; }
        public string Uri { get; set; }
        public List<TrackDTO> Tracks { get; set; }
    }
}
