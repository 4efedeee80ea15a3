using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Settings;
using Solvavan.Core;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Xamarin.Forms;
using Xunit;
using static Solvavan.Tests.ApiServerFixture;

namespace Solvavan.Tests
{
    /// <summary>
    /// The menu and the pages it opens, the help pages, contact and the leaderboard, on the phone
    /// stand-in; pages that no screen element opens are opened the way the app's code does.
    /// </summary>
    public class MenuTests : IClassFixture<PhoneFixture>, IDisposable
    {
        private readonly PhoneFixture phone;

        public MenuTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void MenuOpensEachPageWhichReportsItsOpeningAndBackReturnsHome()
        {
            SignUp();
            var entries = new Dictionary<string, string>
            {
                ["Home"] = "Home", ["Statistics"] = "Statistics", ["Music inventory"] = "MusicInventory",
                ["Exchange points"] = "ExchangePoints", ["Promotion history"] = "PromoHistory", ["Profile"] = "Profile",
                ["Invite friends"] = "Referral", ["Achievements"] = "Achievements", ["Settings"] = "Settings",
                ["FAQ"] = "Faq", ["Contact us"] = "ContactUs", ["Leaderboard"] = "Leaderboard",
            };
            foreach (var (entry, page) in entries)
            {
                phone.Tap("☰");
                var events = new StringWriter();
                var error = Console.Error;
                Console.SetError(events);
                try
                {
                    Assert.Contains($"== {page}View ==", phone.Tap(entry));
                }
                finally
                {
                    Console.SetError(error);
                }

                Assert.Contains($"[AppCenter] event page_open_{page}ViewModel", events.ToString());
                // The page's own toolbar opens the menu too (Achievements has none); back on the
                // menu returns to the page.
                if (page != "Achievements")
                {
                    Assert.Contains("== NavigationMenuView ==", phone.Tap("☰"));
                    Assert.Contains($"== {page}View ==", phone.Do("back"));
                }

                Assert.Contains("== HomeView ==", phone.Do("back"));
            }
        }

        [Fact]
        public void FaqSectionsExpandAndOpenTheirFaqs()
        {
            SignUp();
            phone.Tap("☰");
            Assert.DoesNotContain("Open FAQ", phone.Tap("FAQ"));
            phone.Tap("How to add songs");
            Assert.Contains("== FaqMusicInventoryView ==", phone.Tap("Open FAQ"));

            phone.Tap("☰");
            phone.Tap("FAQ");
            Assert.Contains("Open FAQ", phone.Tap("Spotify setup"));
            Assert.Contains("== FaqSootifyView ==", phone.Tap("Open FAQ"));
        }

        [Fact]
        public void HomesSpotifyFaqStartsSpotify()
        {
            var home = SignUp();
            home.FaqNavigateCommand.Execute("Spotify");
            phone.WaitFor("== FaqSootifyView ==");
            Assert.Contains("* starts Spotify", phone.Tap("Open Spotify"));
        }

        [Fact]
        public void PlayerFaqOpensTheSettingsThatThePlayersNotificationsNeed()
        {
            var home = SignUp();
            CrossSettings.Current.AddOrUpdateValue("player_ready_Napster", false);
            home.FaqNavigateCommand.Execute("Napster");
            phone.WaitFor("== FaqPlayersView ==");
            Assert.Contains("* opens the notification access settings", phone.Tap("Open settings"));

            home.FaqNavigateCommand.Execute("Amazon");
            phone.WaitFor("== FaqPlayersView ==");
            Assert.Contains("* opens the notification settings of Amazon", phone.Tap("Open settings"));
        }

        [Fact]
        public void ContactUsMailLinkOpensMail()
        {
            SignUp();
            phone.Tap("☰");
            phone.Tap("Contact us");
            Assert.Contains("* opens mailto:", phone.Tap("support@"));
        }

        [Fact]
        public async Task LeaderboardFromTheMenuRanksTheAccountsByThePointsTheyEarnedInThePeriod()
        {
            // Three accounts earn different points today through the server; the last signs in.
            var device = new TestDevice();
            var api = phone.Server.NewApiService(device);
            var rows = new List<string>();
            string email = null, name = null;
            foreach (var listenings in new[] { 150, 60, 10 })
            {
                email = await ApiServerFixture.SignUp(api, device);
                name = email.Split('@')[0];
                var points = (int)await Listen(api, PlayerType.Spotify, "Morning Drive", "The Loopbacks", listenings);
                rows.Add($"{rows.Count + 1}\n{name}\n{name}\n{points}pts");
            }
            var board = string.Join("\n", rows);
            SignUp(email);

            phone.Tap("☰");
            Assert.Contains(board, phone.Tap("Leaderboard"));
            Assert.Equal(new[] { name }, CurrentUserRows("regionCollection"));
            Assert.Contains(board, phone.Tap("Country"));
            Assert.Equal(new[] { name }, CurrentUserRows("countryView"));
            Assert.Contains(board, phone.Tap("All countries"));
            Assert.Equal(new[] { name }, CurrentUserRows("allCountriesCollection"));
            Assert.Contains(board, phone.Tap("This week"));
            Assert.Contains(board, phone.Tap("All time"));

            // A failed load shows a toast and keeps the lists.
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", "http://127.0.0.1:1/");
            var failed = phone.Tap("Last month");
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", phone.Server.Address);
            Assert.Contains("* toast: Error receiving data", failed);
            Assert.Contains(board, failed);

            // Nobody earned points last week, so only the user's own row stands.
            var lastWeek = phone.Tap("Last week");
            Assert.DoesNotContain(rows[0], lastWeek);
            Assert.DoesNotContain(rows[1], lastWeek);
            Assert.Contains($"\n{name}\n{name}\n0pts", lastWeek);
        }

        /// <summary>
        /// The nicknames of the rows that the list highlights as the user's own.
        /// </summary>
        private IEnumerable<string> CurrentUserRows(string list)
        {
            var page = ((NavigationPage)phone.Phone.FormsApplication.MainPage).CurrentPage;
            return Descendants(page.FindByName<CollectionView>(list))
                .Where(e => e is CustomGradient45Frame frame && frame.StyleId == "gradientFrame" && frame.IsVisible)
                .Select(e => ((LeaderboardViewModel.User)e.BindingContext).Nickname);
        }

        private static IEnumerable<Element> Descendants(Element element)
        {
            return new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", null);
        }

        /// <summary>
        /// Signs a new user up on a new phone, or the given one in, and returns Home's view model.
        /// </summary>
        private HomeViewModel SignUp(string email = null)
        {
            var id = Guid.NewGuid().ToString("N");
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", id);
            phone.Start(fresh: true);
            phone.Tap("Skip");
            phone.Tap("Sign up");
            phone.Type("[Email]", email ?? id + "@test.io");
            phone.Type("[Password]", "secret");
            phone.Type("[Confirm password]", "secret");
            phone.Do("tap 6");
            phone.WaitFor("Referrer code:");
            Assert.Contains("== HomeView ==", phone.Do("never"));
            return (HomeViewModel)((NavigationPage)phone.Phone.FormsApplication.MainPage).CurrentPage.BindingContext;
        }
    }
}
