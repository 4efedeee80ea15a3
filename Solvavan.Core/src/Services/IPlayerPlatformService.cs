/*
 * Contract for partner music apps: checking that a player is ready, opening notification settings
 * globally or for one player, opening a fetched playlist and starting a player's service.
 */
using Solvavan.Core.Model;
using Solvavan.Core;
using PrivateApi.Domain.DTOs.Playlist;

namespace Solvavan.Core.Services
{
    /// <summary>
    /// Взаимодействие с музыкальной платформами (партнёрами)
    /// </summary>
    public interface IPlayerPlatformService
    {
        bool CheckPlayerReady(PlayerType player);

        void OpenSettingsNotificationListener();

        void OpenSettingsNotificationForPlayer(PlayerType type);

        /// <summary>
        /// Takes the PlaylistStreamDataDTO returned by IApiService.GetPlaylistAsync for the same
        /// platform.
        /// </summary>
        void OpenPlaylistInMusicService(PlayerType type, PlaylistStreamDataDTO playlist);

        void StartMusicService(PlayerType type);
    }
}
