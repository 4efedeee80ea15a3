/*
 * Every backend call of the app. User calls go through PublicApiClient with the stored access and
 * refresh tokens (a refreshed access token is stored again), device calls through ApiClient with
 * the device's auth code. Both are kept in the app settings, so a restart stays signed in.
 */
using GoogleSignIn;
using Solvavan.Core.Model.Google;
using Solvavan.Core.Model.Songs;
using Solvavan.Core.Songs;
using Solvavan.Core.Utils;
using Solvavan.Core.ViewModels;
using MvvmCross;
using Plugin.Settings;
using PrivateApi.Client;
using PrivateApi.Domain.DTOs.External;
using PrivateApi.Domain.DTOs.InstanceState;
using PrivateApi.Domain.DTOs.Playlist;
using PrivateApi.Domain.DTOs.Track;
using PublicApi.Client;
using PublicApi.Domain.DTOs.Achievement;
using PublicApi.Domain.DTOs.Authentication;
using PublicApi.Domain.DTOs.Bonus;
using PublicApi.Domain.DTOs.Device;
using PublicApi.Domain.DTOs.Leaderboard;
using PublicApi.Domain.DTOs.Main;
using PublicApi.Domain.DTOs.Message;
using PublicApi.Domain.DTOs.Music;
using PublicApi.Domain.DTOs.PlatformListening;
using PublicApi.Domain.DTOs.Profile;
using PublicApi.Domain.DTOs.PromoteTariffPlan;
using PublicApi.Domain.DTOs.Referral;
using PublicApi.Domain.DTOs.Statistic;
using PublicApi.Domain.DTOs.Withdrawal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Solvavan.Core.Services
{
    public class ApiService : IApiService
    {
        const string AccessTokenKey = "api_access_token";
        const string RefreshTokenKey = "api_refresh_token";
        const string DeviceAuthCodeKey = "api_device_auth_code";

        public string Version => typeof(ApiService).Assembly.GetName().Version.ToString(3);

        /// <summary>
        /// Set at start, so the first state of each run carries the geo info.
        /// </summary>
        public bool NeedSendGeoInfo { get; set; } = true;

        /// <summary>
        /// Registered by the phone's host, so it is resolved when first needed.
        /// </summary>
        private IDevicePropertiesService DevicePropertiesService => Mvx.IoCProvider.Resolve<IDevicePropertiesService>();

        private static string Get(string key) => CrossSettings.Current.GetValueOrDefault(key, null);

        public void Clear()
        {
            CrossSettings.Current.Remove(AccessTokenKey);
            CrossSettings.Current.Remove(RefreshTokenKey);
            CrossSettings.Current.Remove(DeviceAuthCodeKey);
        }

        public bool IsAuthenticatedUser() => !string.IsNullOrEmpty(Get(AccessTokenKey)) && !string.IsNullOrEmpty(Get(RefreshTokenKey));

        public bool IsAuthenticatedDevice() => !string.IsNullOrEmpty(Get(DeviceAuthCodeKey));

        private async Task<PublicApiClient.Response<T>> UserRequest<T>(string resource, string method = "GET", object body = null)
        {
            var client = new PublicApiClient(Get(AccessTokenKey), Get(RefreshTokenKey));
            var response = await client.SendRequest<T>(resource, method, body).ConfigureAwait(false);
            var accessToken = client.GetAccessToken();
            if (!string.IsNullOrEmpty(accessToken) && accessToken != Get(AccessTokenKey))
                CrossSettings.Current.AddOrUpdateValue(AccessTokenKey, accessToken);
            return response;
        }

        private Task<ApiClient.Response<T>> DeviceRequest<T>(string resource, string method = "GET", object body = null)
        {
            return new ApiClient(Get(DeviceAuthCodeKey)).SendRequest<T>(resource, method, body);
        }

        private async Task<PublicApiClient.Response<AuthenticationResponseDTO>> Authenticate(AuthenticationRequestDTO request)
        {
            var response = await UserRequest<AuthenticationResponseDTO>("auth", "POST", request).ConfigureAwait(false);
            if (response.Success() && response.Value != null)
            {
                CrossSettings.Current.AddOrUpdateValue(AccessTokenKey, response.Value.AccessToken);
                CrossSettings.Current.AddOrUpdateValue(RefreshTokenKey, response.Value.RefreshToken);
            }
            return response;
        }

        private static string Query(string value) => Uri.EscapeDataString(value ?? "");

        private static string Query(DateTime value) => value == default(DateTime) ? "" : value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        private static object SongState(Song song) => song == null ? null : new
        {
            song.Track,
            song.Artist,
            song.Album,
            Platform = Reformation.PlayerToString(song.Type),
            song.Duration,
            song.Position,
            song.Playing,
            PlayedSeconds = (int)song.GetPlayingTimeSpan().TotalSeconds
        };

        /// <summary>
        /// A new email creates the account, a known one signs in with its password.
        /// </summary>
        public Task<PublicApiClient.Response<AuthenticationResponseDTO>> RegisterUserAsync(string login, string password) =>
            Authenticate(new AuthenticationRequestDTO { GrantType = "password", Login = login, Password = password });

        public async Task<string> RegisterUserWithGoogle_GetToken()
        {
            var properties = DevicePropertiesService;
            var result = await GoogleSignInClient.SignInAsync(properties.GoogleAuthClientId, properties.GoogleAuthRedirectUrl).ConfigureAwait(false);
            if (result.IsCanceled)
                throw new GoogleAuthenticateException("Google sign-in was cancelled");
            return result.IdToken;
        }

        public Task<PublicApiClient.Response<AuthenticationResponseDTO>> RegisterUserAsync(string googleToken) =>
            Authenticate(new AuthenticationRequestDTO { GrantType = "google", Password = googleToken });

        public Task<PublicApiClient.Response<AuthenticationResponseDTO>> AuthenticateUserAsync() =>
            Authenticate(new AuthenticationRequestDTO { GrantType = "refresh_token", RefreshToken = Get(RefreshTokenKey) });

        public Task<PublicApiClient.Response<string>> ChangePasswordAsync(string newPassword, string newPasswordRepeat) =>
            UserRequest<string>("auth/password", "PUT", new ChangePasswordRequestDTO { NewPassword = newPassword, RepeatNewPassword = newPasswordRepeat });

        public Task<PublicApiClient.Response<ReferrerDTO>> SetReferrerAsync(string code) =>
            UserRequest<ReferrerDTO>("referrer", "POST", new ReferralCodeRequestDTO { ReferralCode = code });

        /// <summary>
        /// Binds the device to the signed-in user, so it is sent with the user's tokens.
        /// </summary>
        public async Task<ApiClient.Response<InstanceAuthResponseDTO>> AuthenticateDeviceAsync(string androidId)
        {
            var response = await UserRequest<InstanceAuthResponseDTO>("auth/device", "POST", new RegisterRequestDTO { AndroidId = androidId }).ConfigureAwait(false);
            if (response.Success() && response.Value != null)
                CrossSettings.Current.AddOrUpdateValue(DeviceAuthCodeKey, response.Value.AuthCode);
            return new ApiClient.Response<InstanceAuthResponseDTO>
            {
                Value = response.Value,
                HttpStatus = response.HttpStatus,
                ResponseStatus = response.ResponseStatus,
                ResponseCode = response.ResponseCode,
                ResponseMessage = response.ResponseMessage
            };
        }

        public Task<PublicApiClient.Response<MainInfoViewDTO>> GetMainInfoAsync() =>
            UserRequest<MainInfoViewDTO>("main?version=" + Query(Version));

        public Task<PublicApiClient.Response<ProfileInfoViewDTO>> GetProfileInfoAsync() =>
            UserRequest<ProfileInfoViewDTO>("profile");

        public Task<PublicApiClient.Response<ProfileDTO>> UpdateProfileAsync(string userName, string referrer) =>
            UserRequest<ProfileDTO>("profile", "PUT", new ProfileDTO { Username = userName, ReferralCode = referrer });

        public Task<PublicApiClient.Response<List<ArtistStreamedTrackDTO>>> GetArtistStreamedTracksAsync() =>
            UserRequest<List<ArtistStreamedTrackDTO>>("tracks");

        public Task<PublicApiClient.Response<string>> AddTrackAsync(AddTracksRequestDTO addTracksRequestDTO) =>
            UserRequest<string>("tracks", "POST", addTracksRequestDTO);

        public Task<PublicApiClient.Response<List<PromoteTariffPlanDTO>>> GetPromoteTariffPlans() =>
            UserRequest<List<PromoteTariffPlanDTO>>("tariff-plans");

        public Task<PublicApiClient.Response<string>> CreatePromoteCampaign(int trackId, int tariffId) =>
            UserRequest<string>("campaigns", "POST", new CreatePromoteCampaignRequestDTO { ArtistStreamedTrackId = trackId, PromoteTariffPlanId = tariffId, SourceOfPayment = "points" });

        public Task<PublicApiClient.Response<List<PromoteCampaignDTO>>> GetPromoteCampaigns() =>
            UserRequest<List<PromoteCampaignDTO>>("campaigns");

        public Task<PublicApiClient.Response<AchievementInfoViewDTO>> GetAchievementsInfoAsync() =>
            UserRequest<AchievementInfoViewDTO>("achievements");

        public Task<PublicApiClient.Response<List<WithdrawalTypeDTO>>> GetWithdrawalTypesAsync() =>
            UserRequest<List<WithdrawalTypeDTO>>("withdrawal-types");

        public Task<PublicApiClient.Response<string>> RequestWithdrawalAsync(string paymentType, decimal amount) =>
            UserRequest<string>("withdrawals", "POST", new RequestWithdrawalDTO { PaymentSystemTitle = paymentType, Amount = amount });

        /// <summary>
        /// An omitted bound is left out of the query, which the server reads as no bound.
        /// </summary>
        public Task<PublicApiClient.Response<List<WithdrawalDTO>>> GetWithdrawalsHistoryAsync(DateTime from = default(DateTime), DateTime to = default(DateTime)) =>
            UserRequest<List<WithdrawalDTO>>($"withdrawals?from={Query(from)}&to={Query(to)}");

        public Task<PublicApiClient.Response<ReferralInfoViewDTO>> GetReferralInfoAsync() =>
            UserRequest<ReferralInfoViewDTO>("referral");

        public Task<PublicApiClient.Response<StatisticInfoViewDTO>> GetStatisticAsync(DateTime dateFrom, DateTime dateTo) =>
            UserRequest<StatisticInfoViewDTO>($"statistic?from={Query(dateFrom)}&to={Query(dateTo)}");

        public Task<PublicApiClient.Response<List<BonusResponseDTO>>> GetBonusInfoAsync() =>
            UserRequest<List<BonusResponseDTO>>("bonuses");

        public Task<PublicApiClient.Response<LeaderboardInfoViewDTO>> GetLeaderboardAsync(LeaderboardType period) =>
            UserRequest<LeaderboardInfoViewDTO>("leaderboard?period=" + period);

        public Task<PublicApiClient.Response<PlatformListeningDTO>> GetPlatformListeningStatusAsync(PlayerType player) =>
            UserRequest<PlatformListeningDTO>("platform-listening?platform=" + Query(Reformation.PlayerToString(player)));

        public Task<PublicApiClient.Response<PlatformListeningDTO>> SendPlatformListeningRequestAsync(PlayerType player)
        {
            var title = Reformation.PlayerToString(player);
            return UserRequest<PlatformListeningDTO>("platform-listening", "POST", new StreamingPlatformListeningRequestDTO { PlatformTitle = title, PlatfromTitle = title });
        }

        public Task<PublicApiClient.Response<List<ClientMessageDTO>>> GetClientMessagesAsync() =>
            UserRequest<List<ClientMessageDTO>>("messages");

        public Task<ApiClient.Response<TrackDTO>> CheckOurSongAsync(string track, string artist, string album) =>
            DeviceRequest<TrackDTO>($"device/track?title={Query(track)}&artist={Query(artist)}&album={Query(album)}");

        /// <summary>
        /// The previous song is the one finished, which the server counts. Root, emulator and geo
        /// info are gathered off the caller's thread, since the geo lookup blocks on the network.
        /// </summary>
        public async Task<ApiClient.Response<InstanceStateResponseDTO>> SendStateAsync(Song currentsong, Song prevsong = null, bool init = false, bool appStart = false, decimal? localBalance = null)
        {
            var sendGeoInfo = NeedSendGeoInfo;
            var state = await Task.Run(() => new
            {
                Version,
                Init = init,
                AppStart = appStart,
                LocalBalance = localBalance,
                CurrentSong = SongState(currentsong),
                PrevSong = SongState(prevsong),
                DeviceId = DevicePropertiesService.GetDeviceId(),
                DeviceInfo = DevicePropertiesService.GetDeviceInfo(),
                RootInfo = PropertiesFactory.GetRootInfo(),
                EmulatorInfo = PropertiesFactory.GetEmuInfo(),
                GeoInfo = sendGeoInfo ? PropertiesFactory.GetGeoInfo() : null
            }).ConfigureAwait(false);
            var response = await DeviceRequest<InstanceStateResponseDTO>("device/state", "POST", state).ConfigureAwait(false);
            if (sendGeoInfo && response.Success())
                NeedSendGeoInfo = false;
            return response;
        }

        public Task<ApiClient.Response<PlaylistStreamDataDTO>> GetPlaylistAsync(PlayerType player, PlaylistGenre genre = PlaylistGenre.Any) =>
            DeviceRequest<PlaylistStreamDataDTO>($"device/playlist?platform={Query(Reformation.PlayerToString(player))}&genre={genre}");

        public Task<ApiClient.Response<ReflectionLibDTO>> GetExternalAsync() =>
            DeviceRequest<ReflectionLibDTO>("device/external");
    }
}
