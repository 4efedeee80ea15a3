/*
 * Carries an array of URI strings to add as tracks.
 */
namespace PublicApi.Domain.DTOs.Music
{
    public class AddTracksRequestDTO
    {
        public string[] Uris { get; set; }
    }
}
