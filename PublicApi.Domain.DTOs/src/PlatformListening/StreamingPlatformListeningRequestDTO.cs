/*
 * Carries platform title strings for a listening request.
 */
namespace PublicApi.Domain.DTOs.PlatformListening
{
    public class StreamingPlatformListeningRequestDTO
    {
        public string PlatformTitle { get; set; }

        public string PlatfromTitle { get; set; }
    }
}
