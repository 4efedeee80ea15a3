/*
 * Carries a single status string for a platform listening.
 */
namespace PublicApi.Domain.DTOs.PlatformListening
{
    public class PlatformListeningDTO
    {
        public string Status { get; set; }
    }
}
