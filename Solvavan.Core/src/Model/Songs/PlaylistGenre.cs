/*
 * Genres a playlist can be requested in; Any is the default in IApiService.GetPlaylistAsync.
 */
namespace Solvavan.Core.Model.Songs
{
    public enum PlaylistGenre
    {
        Any,
        Pop,
        Rock,
        Country,
        Jazz,
        Rap,
        Songwriter
    }
}
