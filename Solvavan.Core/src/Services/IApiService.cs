/*
 * Contract for every backend call: user and device authentication, profile, tracks and promotion
 * campaigns, withdrawals, referrals, statistics, bonuses, platform listening, client messages and
 * song tracking. User-facing calls return PublicApiClient.Response, while device-level calls such
 * as AuthenticateDeviceAsync, CheckOurSongAsync, SendStateAsync, GetPlaylistAsync and
 * GetExternalAsync return ApiClient.Response, so callers unwrap two different response types.
 */
using Solvavan.Core.Songs;

namespace Solvavan.Core.Services
{
    using PrivateApi.Domain.DTOs;
    using PrivateApi.Domain.DTOs.External;
    using PrivateApi.Domain.DTOs.Playlist;
    using PrivateApi.Domain.DTOs.Track;
    using PublicApi.Domain.DTOs.Achievement;
    using PublicApi.Domain.DTOs.Authentication;
    using PublicApi.Domain.DTOs.Music;
    using PublicApi.Domain.DTOs.Main;
    using PublicApi.Domain.DTOs.Message;
    using PublicApi.Domain.DTOs.PlatformListening;
    using PublicApi.Domain.DTOs.Profile;
    using PublicApi.Domain.DTOs.PromoteTariffPlan;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PrivateApi.Domain.DTOs.InstanceState;
    using Model.Songs;
    using PrivateApi.Client;
    using PublicApi.Client;
    using PublicApi.Domain.DTOs.Referral;
    using PublicApi.Domain.DTOs.Statistic;
    using PublicApi.Domain.DTOs.Withdrawal;
    using PublicApi.Domain.DTOs.Bonus;
    using PublicApi.Domain.DTOs.Leaderboard;
    using ViewModels;

    public interface IApiService
    {
        string Version { get; }

        /// <summary>
        /// A settable flag that callers can read or change at runtime.
        /// </summary>
        bool NeedSendGeoInfo { get; set; }

        void Clear();

        /// <summary>
        /// User and device authentication are tracked separately and can each be checked on its
        /// own.
        /// </summary>
        bool IsAuthenticatedUser();
        bool IsAuthenticatedDevice();

        Task<PublicApiClient.Response<AuthenticationResponseDTO>> RegisterUserAsync(string login, string password);
        /// <summary>
        /// Google registration takes two steps: this call obtains a token, which is then passed to
        /// the single-argument RegisterUserAsync overload.
        /// </summary>
        Task<string> RegisterUserWithGoogle_GetToken();
        /// <summary>
        /// Differs from the login and password overload only by its argument count.
        /// </summary>
        Task<PublicApiClient.Response<AuthenticationResponseDTO>> RegisterUserAsync(string googleToken);
        Task<PublicApiClient.Response<AuthenticationResponseDTO>> AuthenticateUserAsync();

        Task<PublicApiClient.Response<string>> ChangePasswordAsync(string newPassword, string newPasswordRepeat);

        Task<PublicApiClient.Response<ReferrerDTO>> SetReferrerAsync(string code);

        /// <summary>
        /// Takes the device identifier and returns an ApiClient response, unlike the user sign-in
        /// calls.
        /// </summary>
        Task<ApiClient.Response<InstanceAuthResponseDTO>> AuthenticateDeviceAsync(string androidId);

        Task<PublicApiClient.Response<MainInfoViewDTO>> GetMainInfoAsync();
        Task<PublicApiClient.Response<ProfileInfoViewDTO>> GetProfileInfoAsync();
        Task<PublicApiClient.Response<ProfileDTO>> UpdateProfileAsync(string userName, string referrer);

        Task<PublicApiClient.Response<List<ArtistStreamedTrackDTO>>> GetArtistStreamedTracksAsync();

        Task<PublicApiClient.Response<string>> AddTrackAsync(AddTracksRequestDTO addTracksRequestDTO);

        Task<PublicApiClient.Response<List<PromoteTariffPlanDTO>>> GetPromoteTariffPlans();

        Task<PublicApiClient.Response<string>> CreatePromoteCampaign(int trackId, int tariffId);

        Task<PublicApiClient.Response<List<PromoteCampaignDTO>>> GetPromoteCampaigns();

        Task<PublicApiClient.Response<AchievementInfoViewDTO>> GetAchievementsInfoAsync();

        Task<PublicApiClient.Response<List<WithdrawalTypeDTO>>> GetWithdrawalTypesAsync();
        Task<PublicApiClient.Response<string>> RequestWithdrawalAsync(string paymentType, decimal amount);

        /// <summary>
        /// Omitted bounds arrive as default(DateTime), and the implementation decides how an unset
        /// range is read.
        /// </summary>
        Task<PublicApiClient.Response<List<WithdrawalDTO>>> GetWithdrawalsHistoryAsync(DateTime from = new DateTime(), DateTime to = new DateTime());

        Task<PublicApiClient.Response<ReferralInfoViewDTO>> GetReferralInfoAsync();

        /// <summary>
        /// Both bounds are required here, unlike the optional range of GetWithdrawalsHistoryAsync.
        /// </summary>
        Task<PublicApiClient.Response<StatisticInfoViewDTO>> GetStatisticAsync(DateTime dateFrom, DateTime dateTo);

        Task<PublicApiClient.Response<List<BonusResponseDTO>>> GetBonusInfoAsync();

        Task<PublicApiClient.Response<LeaderboardInfoViewDTO>> GetLeaderboardAsync(LeaderboardType period);

        /// <summary>
        /// Reads the listening state for one platform, while SendPlatformListeningRequestAsync
        /// submits a request for it; both return the same DTO.
        /// </summary>
        Task<PublicApiClient.Response<PlatformListeningDTO>> GetPlatformListeningStatusAsync(PlayerType player);

        Task<PublicApiClient.Response<PlatformListeningDTO>> SendPlatformListeningRequestAsync(PlayerType player);

        Task<PublicApiClient.Response<List<ClientMessageDTO>>> GetClientMessagesAsync();

        /// <summary>
        /// Looks up a track by title, artist and album rather than by an id.
        /// </summary>
        Task<ApiClient.Response<TrackDTO>> CheckOurSongAsync(string track, string artist, string album);

        /// <summary>
        /// Only the current song is required; the previous song and localBalance default to null,
        /// and the init and appStart flags default to false.
        /// </summary>
        Task<ApiClient.Response<InstanceStateResponseDTO>> SendStateAsync(
            Song currentsong, 
            Song prevsong = null, 
            bool init = false, 
            bool appStart = false,
            decimal? localBalance = null);

        /// <summary>
        /// Requests a playlist for one platform, across every genre unless a genre is given.
        /// </summary>
        Task<ApiClient.Response<PlaylistStreamDataDTO>> GetPlaylistAsync(PlayerType player, PlaylistGenre genre = PlaylistGenre.Any);

        Task<ApiClient.Response<ReflectionLibDTO>> GetExternalAsync();
    }
}
