using System;
using System.Threading.Tasks;
using MvvmCross;
using Solvavan.Core;
using Solvavan.Core.Services;
using Xunit;
using static Solvavan.Tests.ApiServerFixture;

namespace Solvavan.Tests
{
    /// <summary>
    /// The promotion flow on the phone stand-in: music inventory, exchange points, the track
    /// selector, promotion history and the points they cost.
    /// </summary>
    public class PromotionTests : IClassFixture<PhoneFixture>, IDisposable
    {
        private readonly PhoneFixture phone;

        public PromotionTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", null);

        /// <summary>
        /// Signs a new account up on another device, earns points there by listening to a house
        /// track, then logs the account in on a new phone and returns its balance.
        /// </summary>
        private async Task<decimal> LogIn(int listens = 0)
        {
            var device = new TestDevice();
            var api = phone.Server.NewApiService(device);
            var email = await SignUp(api, device);
            var balance = await Listen(api, PlayerType.Spotify, "Morning Drive", "The Loopbacks", listens);
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", Guid.NewGuid().ToString("N"));
            phone.Start(fresh: true);
            phone.Tap("Skip");
            phone.Type("Email", email);
            phone.Type("Password", "secret");
            phone.Do("tap 5"); // the Log in button; the tab above it has the same text
            phone.WaitFor("Referrer code");
            phone.Do("never");
            return balance;
        }

        private string Open(string menuItem)
        {
            phone.Tap("☰");
            return phone.Tap(menuItem);
        }

        private void AddTrack(string title = "Night Bus")
        {
            Open("Music inventory");
            phone.Tap("Add songs");
            phone.Type("Paste the track link here", Link(title));
            phone.Tap("Add songs");
        }

        private static string Link(string title) => "https://open.spotify.com/track/" + Uri.EscapeDataString(title) + "?artist=Ana&title=" + Uri.EscapeDataString(title);

        /// <summary>Creates a campaign for the added track with the first Spotify plan.</summary>
        private string Promote(string title)
        {
            Open("Music inventory");
            phone.Tap(title);
            phone.Tap("2000");
            phone.Tap(title);
            return phone.Do("yes");
        }

        /// <summary>
        /// Another account listens to the phone user's track, then the phone restarts; answers
        /// what the last listening earned.
        /// </summary>
        private async Task<decimal> ListenElsewhere(string title, int times)
        {
            var listener = new TestDevice();
            var api = phone.Server.NewApiService(listener);
            await SignUp(api, listener);
            var before = await Listen(api, PlayerType.Spotify, title, "Ana", times - 1);
            var last = await Listen(api, PlayerType.Spotify, title, "Ana");
            phone.Start();
            return last - before;
        }

        [Fact]
        public async Task MusicInventoryAddsTracksAndOpensHelpAndExchange()
        {
            await LogIn();
            var inventory = Open("Music inventory");
            Assert.Contains("No tracks yet", inventory);
            Assert.DoesNotContain("Paste the track link here", inventory);

            var expanded = phone.Tap("Add songs");
            Assert.Contains("Paste the track link here", expanded);
            Assert.Contains("No tracks yet", expanded);
            phone.Type("Paste the track link here", Link("Night Bus"));
            var added = phone.Tap("Add songs");
            Assert.Contains("Night Bus", added);
            Assert.DoesNotContain("No tracks yet", added);

            Assert.Contains("== FaqMusicInventoryView ==", phone.Tap("Need help?"));

            Open("Music inventory");
            Assert.Contains("== ExchangePointsView ==", phone.Tap("Night Bus"));
            var selector = phone.Tap("2000");
            Assert.Contains("Selected track", selector);
        }

        [Fact]
        public async Task ExchangePointsGroupsPlansByPlatformAndOpensTheSelector()
        {
            await LogIn();
            AddTrack();
            Open("Home");
            var plans = phone.Tap("CustomOdometer");
            Assert.Contains("== ExchangePointsView ==", plans);
            var at = 0;
            foreach (var text in new[] { "Spotify", "2000", "18000", "Apple", "2500", "YouTube Music", "2000", "Deezer", "1500" })
            {
                at = plans.IndexOf(text, at, StringComparison.Ordinal);
                Assert.True(at >= 0, text + " out of order:\n" + plans);
            }

            var selector = phone.Tap("18000");
            Assert.Contains("== ExchangingPointsTrackSelectorView ==", selector);
            Assert.DoesNotContain("Selected track", selector);
            Assert.Contains("Night Bus", selector);

            // A server that does not know the session: the plans cannot load.
            phone.Do("back");
            var (other, address) = ApiServerFixture.Start();
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", address);
            Assert.Contains("Could not load the data", Open("Exchange points"));
            await other.StopAsync();
        }

        [Fact]
        public async Task TrackSelectorConfirmsTheCampaignOrShowsWhyNot()
        {
            await LogIn(listens: 100);
            AddTrack();
            phone.Tap("Night Bus");
            phone.Tap("18000");
            Assert.Contains("Spend 18000 pts to get 1000 streams of this track on Spotify?", phone.Tap("Night Bus"));
            Assert.Contains("* toast: Not enough points: the plan costs 18000", phone.Do("yes"));

            phone.Tap("2000");
            phone.Tap("Night Bus");
            var declined = phone.Do("no");
            Assert.Contains("== ExchangingPointsTrackSelectorView ==", declined);
            Assert.DoesNotContain("* toast", declined);
            phone.Do("back");
            Assert.Contains("You have no promotions yet.", Open("Promotion history"));

            var started = Promote("Night Bus");
            Assert.Contains("* toast: Your promotion has started.", started);
            Assert.Contains("== ExchangePointsView ==", started);
        }

        [Fact]
        public async Task PromoHistoryShowsEachCampaignWithItsStatus()
        {
            await LogIn(listens: 100);
            AddTrack("Daybreak");
            Promote("Daybreak");
            var running = Open("Promotion history");
            Assert.Contains("Daybreak", running);
            Assert.Contains("0 streams delivered", running);
            Assert.Contains("In progress", running);

            await ListenElsewhere("Daybreak", 100);
            var finished = Open("Promotion history");
            var culture = Mvx.IoCProvider.Resolve<ILocalizationService>().CurrentCulture;
            Assert.Contains("100 streams delivered", finished);
            Assert.Contains("Completed " + DateTime.UtcNow.ToString(culture.DateTimeFormat.ShortDatePattern, culture), finished);
        }

        [Fact]
        public async Task CampaignCostsThePlansPointsAndOthersListeningDeliversItsStreams()
        {
            var balance = await LogIn(listens: 100);
            Assert.Contains($"CustomOdometer{Environment.NewLine}  {balance:0}", phone.Screen);
            AddTrack("Sunrise");
            Promote("Sunrise");
            Assert.Contains($"CustomOdometer{Environment.NewLine}  {balance - 2000:0}", Open("Home"));

            // The 101st listening of a 100-stream campaign is neither counted nor paid.
            Assert.Equal(0, await ListenElsewhere("Sunrise", 101));
            Assert.Contains("100 streams delivered", Open("Promotion history"));
        }
    }
}
