using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using Plugin.Settings;
using PublicApi.Domain.DTOs.Main;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Xamarin.Forms;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// The Home screen on the phone stand-in: what it shows from the server, its dialogs, the
    /// Spotify card, the rating prompt and where its taps lead.
    /// </summary>
    public class HomeTests : IClassFixture<PhoneFixture>, IDisposable
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly PhoneFixture phone;

        public HomeTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        public void Dispose() => Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", null);

        private HomeViewModel Home => (HomeViewModel)Shown().First().BindingContext;

        /// <summary>
        /// Signs the user in on a fresh phone of its own and returns the screens up to Home; the
        /// referrer dialog, when waited for, is put off.
        /// </summary>
        private string SignIn(string name, string server = null, bool referrer = true)
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", name);
            phone.Start(fresh: true, server: server);
            phone.Tap("Skip");
            phone.Type("[Email]", name + "@home.io");
            phone.Type("[Password]", "secret");
            var screens = phone.Do("tap 5");
            return referrer ? screens + phone.WaitFor("Referrer code:") + phone.Do("") : screens;
        }

        /// <summary>Goes from Home, or from another page, to a new Home, which shows what the last one loaded.</summary>
        private string Reload()
        {
            if (phone.Screen.Contains("== HomeView =="))
            {
                phone.Tap("Your level");
            }
            return phone.Do("back");
        }

        /// <summary>A call on the server's own routes, with a user's token or the device's code.</summary>
        private JsonElement Call(string path, string token, object body, string server = null)
        {
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, (server ?? phone.Server.Address) + path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token ?? "none");
            request.Content = body == null ? null : new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            return JsonDocument.Parse(Http.Send(request).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>Reports the device's state, as the phone would, the times given.</summary>
        private void Report(object state, int times = 1)
        {
            var code = CrossSettings.Current.GetValueOrDefault("api_device_auth_code", (string)null);
            for (var i = 0; i < times; i++)
            {
                Call("device/state", code, state);
            }
        }

        private static object Finished(string track, int seconds) =>
            new { PrevSong = new { Track = track, Artist = "The Loopbacks", Platform = "Spotify", PlayedSeconds = seconds } };

        /// <summary>233 listenings of the house track, the day's bonus and two levels' bonuses: 5010 points.</summary>
        private void Earn5010Points() => Report(Finished("Morning Drive", 0), 233);

        private IEnumerable<Element> Shown() => Tree(((NavigationPage)phone.Phone.FormsApplication.MainPage).CurrentPage);

        private static IEnumerable<Element> Tree(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Tree));

        [Fact]
        public void BalanceLevelAndProgressShowTodaysListeningAndAt480MinutesTheLimitText()
        {
            SignIn("home-main");
            Earn5010Points();
            Report(Finished("Long Play", 7200));
            Reload();
            Assert.Matches(@"CustomOdometer\s+5010\s", Reload());
            Assert.Equal(2, Shown().OfType<DuplicatorBeta>().Single().Children.Count(star => star.IsVisible));
            Assert.Equal(0.75, Shown().OfType<EProgressBar>().Single().GetValue(EProgressBar.ProgressProperty));
            Assert.True(Shown().OfType<VectorImage>().Single(icon => icon.Source == "vector_icon_work_phones").IsVisible);

            Report(Finished("Long Play", 8 * 3600));
            Reload();
            Reload();
            var hours = new PlatfromTodayDurationDTO { TodayDurationInMinutes = 480 }.TimeToNextListeningHoursNonZero;
            Assert.Contains($"Daily listening limit reached. Come back in {hours} h.", phone.Tap("BorderView"));
        }

        [Fact]
        public void AVpnReportedByTheServerShowsTheWarningThatOpensItsDialog()
        {
            SignIn("home-vpn");
            Assert.Equal(phone.Number("CustomOdometer") + 1, phone.Number("Your level"));
            Report(new { GeoInfo = new { Services = "VPN" } });
            Reload();
            Assert.Equal(phone.Number("CustomOdometer") + 2, phone.Number("Your level"));
            Assert.Contains("* dialog: A VPN connection was detected.", phone.Do($"tap {phone.Number("CustomOdometer") + 1}"));
        }

        [Fact]
        public void AServerMessageOpensItsDialogAndAForcedUpdateLoadsNothingAfterIt()
        {
            var (update, updateAddress) = ApiServerFixture.Start("--LatestVersion", "9.0.0");
            var (force, forceAddress) = ApiServerFixture.Start("--LatestVersion", "9.0.0", "--MinVersion", "9.0.0");
            try
            {
                const string message = "* dialog: A new version of the app is available. Please update. https://example.com/app/latest";
                var screens = SignIn("home-update", updateAddress);
                Assert.Contains(message, screens);
                Assert.Contains("? Referrer code:", screens);

                screens = SignIn("home-forced", forceAddress, referrer: false);
                Assert.Contains(message, screens);
                Assert.Equal(2, phone.Number("CustomOdometer"));
                Assert.DoesNotContain("Referrer code:", screens);
            }
            finally
            {
                update.StopAsync().Wait();
                force.StopAsync().Wait();
            }
        }

        [Fact]
        public void TheLightbulbCountsTheEnabledHintsOpensTheFirstAndATurnedOffHintStaysOff()
        {
            SignIn("home-hints");
            Assert.Matches(@"\] Grid\s+3\s", phone.Screen);
            Assert.Contains("* hint: Open a playlist from a service card to start earning points.", phone.Tap("Grid"));
            Assert.Matches(@"\] Grid\s+2\s", phone.Do("yes"));

            Assert.Matches(@"\] Grid\s+2\s", phone.Start());
            Assert.Contains("* hint: Each service counts up to 8 hours of listening a day.", phone.Tap("Grid"));
        }

        [Fact]
        public void TheReferrerDialogOpensOnceADayAndLinksAValidCodeOrShowsWhyNot()
        {
            var token = Call("auth", null, new { Login = "home-referrer@home.io", Password = "secret" }).GetProperty("AccessToken").GetString();
            var code = Call("referral", token, null).GetProperty("ReferralCode").GetString();

            SignIn("home-referred", referrer: false);
            phone.WaitFor("Referrer code:");
            Assert.Contains("* toast: Unknown referral code", phone.Do("NOCODE"));
            Assert.DoesNotContain("Referrer code:", phone.Start());

            SignIn("home-referred", referrer: false);
            phone.WaitFor("Referrer code:");
            Assert.Contains("* toast: Referrer: home-referrer", phone.Do(code));
        }

        [Fact]
        public void TheStartsStateUploadReachesTheServerOncePerStart()
        {
            var uploads = 0;
            using var listener = new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
                ActivityStopped = request =>
                {
                    if ((request.GetTagItem("url.full") as string)?.EndsWith("/device/state") == true && request.GetTagItem("http.response.status_code") is 200)
                    {
                        Interlocked.Increment(ref uploads);
                    }
                }
            };
            ActivitySource.AddActivityListener(listener);

            SignIn("home-upload");
            Assert.Equal(1, uploads);
            Reload();
            Assert.Equal(1, uploads);
            phone.Start();
            Assert.Equal(2, uploads);
        }

        [Fact]
        public void TheSpotifyCardOpensThePlaylistOfTheChosenGenreThenThePlayerOrItsFaq()
        {
            SignIn("home-spotify");
            phone.Tap("BorderView");
            phone.Tap("Rock");
            Assert.Equal(Color.FromHex("#9014ee"), Shown().OfType<IdButton>().Single(b => b.ID == "GenreRock").BorderColor);
            Assert.Equal(Color.FromHex("#34363a"), Shown().OfType<IdButton>().Single(b => b.ID == "GenreAny").BorderColor);
            var screens = phone.Tap("Open") + phone.WaitFor("no promoted tracks", 25);
            Assert.Contains("* toast: Getting your playlist...", screens);
            Assert.Contains("* toast: There are no promoted tracks to play here yet", screens);

            phone.Tap("Pop");
            screens = phone.Tap("Open") + phone.WaitFor("Morning Drive");
            Assert.Contains("* toast: Getting your playlist...", screens);
            Assert.Contains("* toast: Opening the playlist...", screens);
            Assert.Contains("* Spotify plays Pop playlist", screens);
            Assert.Contains("* starts Spotify", phone.Tap("||"));

            CrossSettings.Current.AddOrUpdateValue("player_ready_Spotify", false);
            phone.Start();
            Assert.Contains("Spotify is not ready to count your listening.", phone.Tap("BorderView"));
            Assert.Contains("== FaqSootifyView ==", phone.Tap("Open FAQ"));
        }

        [Fact]
        public void ThePlayerEarnsOnHomeWhatTheBackendCreditsForTheSongsPlayedLongEnough()
        {
            var (server, address) = ApiServerFixture.Start("--MinListenSeconds", "2");
            try
            {
                // Another account earns a plan's points and promotes a second Pop track on Spotify.
                var token = Call("auth", null, new { Login = "home-promoter@home.io", Password = "secret" }, address).GetProperty("AccessToken").GetString();
                var code = Call("auth/device", token, new { AndroidId = "home-promoter" }, address).GetProperty("AuthCode").GetString();
                for (var i = 0; i < 100; i++)
                {
                    Call("device/state", code, Finished("Morning Drive", 2), address);
                }
                Call("tracks", token, new { Uris = new[] { "https://open.spotify.com/track/bus?title=Night%20Bus&artist=Ana&genre=Pop" } }, address);
                Call("campaigns", token, new { ArtistStreamedTrackId = Call("tracks", token, null, address)[0].GetProperty("Id").GetInt32(), PromoteTariffPlanId = 1 }, address);

                SignIn("home-listen", address);
                Assert.Contains("Spotify\nprogress 100%", phone.Tap("BorderView"));
                phone.Tap("Pop");
                phone.Tap("Open");
                Assert.Contains("Earning mode on", phone.WaitFor("Morning Drive"));
                Thread.Sleep(2500);
                // The house track's 20 points and the day's first listening bonus of 50.
                var screen = phone.Do("next");
                Assert.Matches(@"CustomOdometer\s+70\s", screen);
                Assert.Contains("Earning mode on", screen);
                Assert.Contains("Night Bus", screen);
                Thread.Sleep(2500);
                // The second track's campaign pays 2000 points / 100 listenings.
                screen = phone.Do("next");
                Assert.Matches(@"CustomOdometer\s+90\s", screen);
                Assert.DoesNotContain("Earning mode", screen);
                Assert.DoesNotContain("Night Bus", screen);
                Assert.Contains("Spotify\nprogress 100%", screen);

                phone.Tap("Open");
                phone.WaitFor("Morning Drive");
                Assert.Matches(@"CustomOdometer\s+90\s", phone.Do("next"));
            }
            finally
            {
                server.StopAsync().Wait();
            }
        }

        [Fact]
        public void EachAnswerToTheRatingPromptDoesWhatItSaysAndHidesIt()
        {
            SignIn("home-rating");
            Assert.DoesNotContain("Enjoying the app?", phone.Screen);
            Earn5010Points();
            foreach (var (answers, days, shows) in new[]
            {
                (new[] { "Yes!", "Rate now" }, -1, "* opens the app's store page"),
                (new[] { "Yes!", "No, thanks" }, 2, "== HomeView =="),
                (new[] { "Not really", "Sure" }, 14, "== ContactUsView =="),
                (new[] { "Not really", "No, thanks" }, 4, "== HomeView ==")
            })
            {
                CrossSettings.Current.Remove("enjoy_request_next");
                Assert.Contains("Enjoying the app?", Reload());
                phone.Tap(answers[0]);
                var screen = phone.Tap(answers[1]);
                Assert.Contains(shows, screen);
                Assert.DoesNotContain("Enjoying the app?", screen);
                var next = DateTime.Parse(CrossSettings.Current.GetValueOrDefault("enjoy_request_next", null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                var expected = days < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddDays(days);
                Assert.InRange((expected - next).Duration(), TimeSpan.Zero, TimeSpan.FromMinutes(1));
            }
        }

        [Fact]
        public void TheOdometerLevelAndToolbarOpenTheirPagesAndBackStaysOnHome()
        {
            SignIn("home-taps");
            Assert.Contains("== ExchangePointsView ==", phone.Tap("CustomOdometer"));
            phone.Do("back");
            Assert.Contains("== AchievementsView ==", phone.Tap("Your level"));
            phone.Do("back");
            Assert.Contains("== NavigationMenuView ==", phone.Tap("☰"));
            phone.Do("back");

            var screen = phone.Do("back");
            Assert.Contains("== HomeView ==", screen);
            Assert.DoesNotContain("would close", screen);
        }

        [Fact]
        public void TheGoogleAccessRequestCommandSendsTheRequestAndMapsItsStatus()
        {
            var (instant, address) = ApiServerFixture.Start("--ProcessingSeconds", "0");
            try
            {
                foreach (var (server, pending) in new[] { (phone.Server.Address, true), (address, false) })
                {
                    SignIn("home-google", server);
                    var google = Home.SharedData.BindableItemGoogle;
                    Assert.True(google.IsNeedAccessRequest);
                    Assert.False(google.IsAccessRequested);

                    Home.AccessRequestMusicServiceCommand.ExecuteAsync("Google").Wait();
                    Assert.Equal(pending, google.IsNeedAccessRequest);
                    Assert.Equal(pending, google.IsAccessRequested);
                }
            }
            finally
            {
                instant.StopAsync().Wait();
            }
        }
    }
}
