using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PublicApi.Domain.DTOs.Music;
using Solvavan.Core;
using Solvavan.Core.Model.Google;
using Solvavan.Core.Model.Songs;
using Solvavan.Core.Services;
using Xunit;
using static Solvavan.Tests.ApiServerFixture;

namespace Solvavan.Tests
{
    /// <summary>
    /// ApiService against the backend stand-in: each call group, its rules and its error paths.
    /// </summary>
    public class ApiServiceTests : IClassFixture<ApiServerFixture>
    {
        private readonly ApiServerFixture server;
        private readonly TestDevice device = new TestDevice();
        private readonly ApiService api;

        public ApiServiceTests(ApiServerFixture server)
        {
            this.server = server;
            api = server.NewApiService(device);
        }

        private async Task<PrivateApi.Domain.DTOs.Track.TrackDTO> HouseTrack() =>
            (await api.GetPlaylistAsync(PlayerType.Spotify)).Value.Tracks.First();

        private async Task SignInAgain(string email)
        {
            api.Clear();
            Assert.True((await api.RegisterUserAsync(email, "secret")).Success());
        }

        [Fact]
        public async Task SignInCreatesTheAccountOrChecksItsPassword()
        {
            var email = await SignUp(api, device);
            Assert.True(api.IsAuthenticatedUser());
            Assert.True(api.IsAuthenticatedDevice());
            Assert.True((await api.RegisterUserAsync(email, "secret")).Success());

            var wrong = await api.RegisterUserAsync(email, "other");
            Assert.Equal(400, wrong.HttpStatus);
            Assert.Equal(1414, wrong.ResponseCode);

            Assert.Equal(400, (await api.ChangePasswordAsync("new", "newer")).HttpStatus);
            Assert.True((await api.ChangePasswordAsync("new", "new")).Success());
            Assert.Equal(1414, (await api.RegisterUserAsync(email, "secret")).ResponseCode);
            Assert.True((await api.AuthenticateUserAsync()).Success());

            api.Clear();
            Assert.False(api.IsAuthenticatedUser());
            Assert.False(api.IsAuthenticatedDevice());
            Assert.Equal(401, (await api.GetProfileInfoAsync()).HttpStatus);
            Assert.True((await api.RegisterUserAsync(email, "new")).Success());
        }

        [Fact]
        public async Task DeviceOfAnotherAccountIsRefusedWithThatEmail()
        {
            var owner = await SignUp(api, device);
            api.Clear();
            Assert.True((await api.RegisterUserAsync(Guid.NewGuid().ToString("N") + "@test.io", "secret")).Success());

            var refused = await api.AuthenticateDeviceAsync(device.Id);

            Assert.Equal(1701, refused.ResponseCode);
            Assert.Matches($@"\{{email={owner}, id=\d+\}}$", refused.ResponseMessage);
            Assert.False(api.IsAuthenticatedDevice());
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndStored()
        {
            await SignUp(api, device);
            var stored = File.ReadAllText(server.SettingsFile);
            await Task.Delay(TokenLifetimeSeconds * 1000 + 300);

            Assert.True((await api.GetProfileInfoAsync()).Success());
            Assert.NotEqual(stored, File.ReadAllText(server.SettingsFile));
        }

        [Fact]
        public async Task GoogleSignInGivesTheAccountOrACancel()
        {
            var account = Guid.NewGuid().ToString("N") + "@gmail.test";
            try
            {
                Environment.SetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT", null);
                await Assert.ThrowsAsync<GoogleAuthenticateException>(() => api.RegisterUserWithGoogle_GetToken());

                Environment.SetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT", account);
                api.Clear();
                Assert.True((await api.RegisterUserAsync(await api.RegisterUserWithGoogle_GetToken())).Success());
                Assert.Equal(account, (await api.GetProfileInfoAsync()).Value.Email);
                Assert.Equal(400, (await api.RegisterUserAsync("google:" + account)).HttpStatus);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT", null);
            }
        }

        [Fact]
        public async Task MainInfoProfileMessagesAndPlatformAccess()
        {
            await SignUp(api, device);

            var main = (await api.GetMainInfoAsync()).Value;
            Assert.Equal(0, main.Level);
            Assert.Equal(0m, main.TotalBalance);
            Assert.False(main.IsVpn);
            Assert.Null(main.ClientMessage);
            Assert.Contains(main.PlatfromTodayDurations, d => d.PlatformTitle == Reformation.PlayerToString(PlayerType.Youhole));

            Assert.Equal("Neo", (await api.UpdateProfileAsync("Neo", null)).Value.Username);
            Assert.Equal("Neo", (await api.GetProfileInfoAsync()).Value.Username);
            Assert.NotEmpty((await api.GetClientMessagesAsync()).Value);
            Assert.NotEmpty((await api.GetExternalAsync()).Value.Name);

            Assert.Equal("none", (await api.GetPlatformListeningStatusAsync(PlayerType.Google)).Value.Status);
            Assert.Equal("pending", (await api.SendPlatformListeningRequestAsync(PlayerType.Google)).Value.Status);
            Assert.Equal("pending", (await api.GetPlatformListeningStatusAsync(PlayerType.Google)).Value.Status);
        }

        [Fact]
        public async Task OlderAppVersionIsToldToUpdate()
        {
            var (older, address) = Start("--LatestVersion", "1.1.0", "--MinVersion", "1.0.1");
            try
            {
                Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", address);
                await SignUp(api, device);
                var main = (await api.GetMainInfoAsync()).Value;
                Assert.NotEmpty(main.ClientMessage);
                Assert.NotEmpty(main.NewVersionUrl);
                Assert.True(main.ForceUpdate);
            }
            finally
            {
                await older.StopAsync();
            }
        }

        [Fact]
        public async Task CampaignCostsPointsAndOthersListeningFinishesIt()
        {
            var owner = await SignUp(api, device);
            var house = await HouseTrack();
            Assert.Equal(2150m, await Listen(api, PlayerType.Spotify, house.Title, house.Artist, 100));
            await api.AddTrackAsync(new AddTracksRequestDTO { Uris = new[] { "https://open.spotify.com/track/t1?title=My%20Song&artist=Me&album=Demo&genre=Rock" } });
            var track = (await api.GetArtistStreamedTracksAsync()).Value.Single();
            var plan = (await api.GetPromoteTariffPlans()).Value.First(p => p.PlatformTitle == "Spotify");

            Assert.True((await api.CreatePromoteCampaign(track.Id, plan.Id)).Success());
            var tooDear = await api.CreatePromoteCampaign(track.Id, plan.Id);
            Assert.Equal(400, tooDear.HttpStatus);
            Assert.Equal(1601, tooDear.ResponseCode);
            Assert.False((await api.GetPlaylistAsync(PlayerType.Spotify, PlaylistGenre.Rock)).Success());

            await SignUp(api, device);
            Assert.Equal("My Song", (await api.GetPlaylistAsync(PlayerType.Spotify, PlaylistGenre.Rock)).Value.Tracks.Single().Title);
            Assert.Equal(track.Id, (await api.CheckOurSongAsync("my song", "me", "demo")).Value.Id);
            Assert.False((await api.CheckOurSongAsync("My Song", "Me", "Other")).Success());
            await Listen(api, PlayerType.Spotify, "My Song", "Me", plan.ListeningCount);
            Assert.False((await api.CheckOurSongAsync("My Song", "Me", "Demo")).Success());

            await SignInAgain(owner);
            var campaign = (await api.GetPromoteCampaigns()).Value.Single();
            Assert.Equal("finished", campaign.Status);
            Assert.Equal(plan.ListeningCount, campaign.CurrentListeningCount);
            Assert.Equal(plan.Points, campaign.PointsUsed);
        }

        [Fact]
        public async Task StatisticsAndAchievementsFollowTheListening()
        {
            await SignUp(api, device);
            var house = await HouseTrack();
            Assert.Equal(1150m, await Listen(api, PlayerType.Spotify, house.Title, house.Artist, 50));
            var today = DateTime.UtcNow.Date;

            var statistic = (await api.GetStatisticAsync(today.AddDays(-6), today)).Value;
            Assert.Equal(1000m, statistic.StatisticItems.Single(i => i.Title == "Spotify").Points);
            Assert.Equal(150m, statistic.StatisticItems.Single(i => i.Title == "Bonus").Points);
            Assert.Empty((await api.GetStatisticAsync(today.AddDays(-9), today.AddDays(-1))).Value.StatisticItems);

            var achievements = (await api.GetAchievementsInfoAsync()).Value;
            Assert.Equal(1, achievements.Level);
            Assert.Equal(3000m - 1150m, achievements.PointsForNextLevel);
            Assert.Equal("LevelBonus_1", achievements.Achievements.Single().SystemName);
            Assert.Equal(7, achievements.CurrentWeekActivity.Count);
            Assert.Single(achievements.CurrentWeekActivity, d => d.HasActivity);
            Assert.Contains((await api.GetBonusInfoAsync()).Value, b => b.BonusName == "LevelBonus_1" && b.Points == 100m);
        }

        [Fact]
        public async Task ReferrerIsLinkedOnceAndRewardedAtTheFriendsLevel()
        {
            var referrer = await SignUp(api, device);
            var code = (await api.GetReferralInfoAsync()).Value.ReferralCode;
            Assert.Equal(400, (await api.SetReferrerAsync(code)).HttpStatus);

            await SignUp(api, device);
            Assert.Equal(400, (await api.SetReferrerAsync("NOCODE")).HttpStatus);
            Assert.Equal(referrer.Split('@')[0], (await api.SetReferrerAsync(code)).Value.Username);
            Assert.Equal(400, (await api.SetReferrerAsync(code)).HttpStatus);
            var house = await HouseTrack();
            Assert.Equal(2150m, await Listen(api, PlayerType.Spotify, house.Title, house.Artist, 50));

            await SignUp(api, device);
            Assert.True((await api.UpdateProfileAsync("third", code)).Success());
            Assert.Equal(referrer.Split('@')[0], (await api.GetProfileInfoAsync()).Value.ReferrerName);
            Assert.Equal(400, (await api.UpdateProfileAsync("third", code)).HttpStatus);

            await SignInAgain(referrer);
            var users = (await api.GetReferralInfoAsync()).Value.ReferralUsers;
            Assert.Equal(new[] { true, false }, users.Select(u => u.ObtainedLevel));
            Assert.Equal(500m, (await api.GetMainInfoAsync()).Value.TotalBalance);
        }

        [Fact]
        public async Task WithdrawalsConvertPointsAtTheTypesRate()
        {
            await SignUp(api, device);
            var house = await HouseTrack();
            await Listen(api, PlayerType.Spotify, house.Title, house.Artist, 50);
            Assert.Contains((await api.GetWithdrawalTypesAsync()).Value, t => t.PaymentSystemTitle == "PayPal" && t.Points == 10000m);

            Assert.Equal(1601, (await api.RequestWithdrawalAsync("PayPal", 1m)).ResponseCode);
            Assert.Equal(400, (await api.RequestWithdrawalAsync("Gold", 0.01m)).HttpStatus);
            Assert.True((await api.RequestWithdrawalAsync("PayPal", 0.1m)).Success());

            var withdrawal = (await api.GetWithdrawalsHistoryAsync()).Value.Single();
            Assert.Equal(("PayPal", 0.1m, "pending"), (withdrawal.PaymentSystemTitle, withdrawal.Amount, withdrawal.Status));
            Assert.Empty((await api.GetWithdrawalsHistoryAsync(DateTime.UtcNow.AddDays(-9), DateTime.UtcNow.AddDays(-1))).Value);
            Assert.Equal(1150m - 1000m + 200m, (await api.GetMainInfoAsync()).Value.TotalBalance);
        }
    }
}
