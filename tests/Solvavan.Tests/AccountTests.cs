using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Solvavan.Core;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Xamarin.Forms;
using Xunit;
using static Solvavan.Tests.ApiServerFixture;

namespace Solvavan.Tests
{
    /// <summary>
    /// The account pages on the phone stand-in: profile, referral, achievements, statistics and
    /// settings, each reached from the menu after signing in.
    /// </summary>
    public class AccountTests : IClassFixture<PhoneFixture>, IDisposable
    {
        private readonly PhoneFixture phone;

        public AccountTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", null);
        }

        private static string NewEmail() => Guid.NewGuid().ToString("N") + "@test.io";

        private Page Page => ((NavigationPage)phone.Phone.FormsApplication.MainPage).CurrentPage;

        /// <summary>
        /// Through the server's routes: a referrer, and a user it invited who listens on Spotify
        /// until level 1, which pays both referral bonuses. Then the phone starts again.
        /// </summary>
        private async Task<(string Referrer, string User)> ReferredListener()
        {
            var device = new TestDevice();
            var api = phone.Server.NewApiService(device);
            var referrer = await SignUp(api, device);
            var code = (await api.GetReferralInfoAsync()).Value.ReferralCode;
            var user = await SignUp(api, device);
            Assert.True((await api.SetReferrerAsync(code)).Success());
            await Listen(api, PlayerType.Spotify, "Morning Drive", "The Loopbacks", 48);
            return (referrer, user);
        }

        /// <summary>On a fresh phone with a device of its own; a new email signs up.</summary>
        private string SignIn(string email)
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", Guid.NewGuid().ToString("N"));
            phone.Start(fresh: true);
            phone.Tap("Skip");
            var screen = LogIn(email, "secret");
            return screen.Contains("? Referrer code:") ? phone.Do("") : screen;
        }

        private string LogIn(string email, string password)
        {
            var entry = phone.Number(phone.Screen.Contains("[Email]") ? "Email" : email);
            phone.Do($"type {entry} {email}");
            phone.Do($"type {entry + 1} {password}");
            return phone.Do("tap " + Regex.Matches(phone.Screen, @"\[(\d+)\] Log in").Last().Groups[1].Value);
        }

        /// <summary>Runs the action while the server cannot be reached.</summary>
        private string Offline(Func<string> action)
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", "http://127.0.0.1:1/");
            try
            {
                return action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("SOLVAVAN_API_URI", phone.Server.Address);
            }
        }

        private string Open(string menuItem)
        {
            phone.Tap("☰");
            return phone.Tap(menuItem);
        }

        [Fact]
        public async Task ProfileSavesTheUserNameAndTheReferrerCodeWhenLeft()
        {
            var device = new TestDevice();
            var api = phone.Server.NewApiService(device);
            await SignUp(api, device);
            var code = (await api.GetReferralInfoAsync()).Value.ReferralCode;
            var email = NewEmail();
            SignIn(email);

            Assert.Contains("[Updating...]", Offline(() => Open("Profile")));
            Assert.Contains("Referrer", Open("Profile"));
            phone.Type(email.Split('@')[0], "Alice");
            phone.Type("[]", code);
            var screen = Open("Profile");

            Assert.Contains("[Alice]", screen);
            Assert.DoesNotContain("Referrer", screen);
        }

        [Fact]
        public void ChangePasswordNeedsTheSameEntryTwiceAndThenSignsInWithTheNewOne()
        {
            var email = NewEmail();
            SignIn(email);
            Open("Profile");

            phone.Tap("Change password");
            phone.Do("one");
            Assert.Contains("* toast: The passwords do not match", phone.Do("two"));
            phone.Tap("Change password");
            phone.Do("newer");
            Assert.Contains("* toast: Password changed", phone.Do("newer"));

            phone.Start(fresh: true);
            phone.Tap("Skip");
            Assert.DoesNotContain("== HomeView ==", LogIn(email, "secret"));
            Assert.Contains("== HomeView ==", LogIn(email, "newer"));
        }

        [Fact]
        public async Task ReferralShowsTheRulesAndTheReferredUsersAndCopiesAndSharesTheCode()
        {
            var (referrer, user) = await ReferredListener();
            SignIn(referrer);

            var screen = Open("Invite friends");
            var referral = (ReferralViewModel)Page.BindingContext;

            Assert.Contains("you earn 1,500 pts together: 1,000 pts for your friend and 500 pts for you", screen);
            Assert.Contains(user.Split('@')[0] + Environment.NewLine + DateTime.UtcNow.ToString("M/d/yyyy", CultureInfo.InvariantCulture), screen);
            Assert.True(referral.ReferralItems.Single().ObtainedLevel);
            Assert.Contains("* copied ReferralCode: " + referral.ReferralCode, phone.Tap(referral.ReferralCode));
            Assert.Contains("* shares #MusicEarns: ", phone.Tap("Share"));
            Assert.Contains(" \n" + referral.ReferralLink, phone.Screen);
        }

        [Fact]
        public async Task AchievementsShowTheLevelTheEarnedItemsAndTheWeek()
        {
            var (_, user) = await ReferredListener();
            SignIn(user);

            var screen = Open("Achievements");
            var achievements = (AchievementsViewModel)Page.BindingContext;
            Assert.DoesNotContain("Next level in", screen);
            achievements.LevelExpandedCommand.Execute();
            screen = phone.WaitFor("Next level in");

            Assert.Contains("Level" + Environment.NewLine + "1" + Environment.NewLine + "Next level in 890 points", screen);
            Assert.Contains("Completed" + Environment.NewLine + "1/20", screen);
            Assert.Single(screen.Split('\n'), line => line == "1 stars");
            Assert.Single(Page.FindByName<CustomStarLayout>("achievementMedalLayout").Children);
            Assert.Contains("You reached level 1 and got a 100 pts bonus.", phone.Do("tap 1"));
            Assert.Contains("Reach level 2 to get a 200 pts bonus.", phone.Do("tap 2"));

            var week = Enumerable.Range(0, 7).Select(i => new DateTime(2019, 10, 21).AddDays(i).ToString("ddd", CultureInfo.InvariantCulture));
            Assert.Equal(week, achievements.ActivityItems.Select(d => d.Day));
            Assert.True(achievements.ActivityItems[((int)DateTime.UtcNow.DayOfWeek + 6) % 7].HasActivity);
            achievements.ExpandDetailsCommand.Execute();
            Assert.True(achievements.DetailsExpanded);
        }

        [Fact]
        public async Task StatisticsShowEachSourceOfPointsForThePeriodChosen()
        {
            var (_, user) = await ReferredListener();
            SignIn(user);

            var screen = Open("Statistics");
            var statistics = (StatisticsViewModel)Page.BindingContext;

            Assert.Equal("Last 7 days", statistics.PeriodHeaderText);
            Assert.Matches(@"2110\s+pts\s+.*\s+Bonus\s+150\s+.*\s+Spotify\s+960\s+.*\s+Referrals\s+1000", screen);
            Assert.Equal(new[] { 7, 45, 47 }, statistics.SoundServices.Select(s => s.Percent));
            Assert.Equal(new[] { "vector_icon_bonus", "vector_icon_referrals" }, statistics.SoundServices.Where(s => s.DisplayName != "Spotify").Select(s => s.Icon));
            Assert.NotNull(statistics.SoundServices[1].Icon);
            Assert.Equal(960, statistics.SoundServices[1].PeriodicalItems.Single(b => b.Legend == DateTime.UtcNow.Day.ToString()).Value);

            screen = Offline(() => phone.Tap("Last 30 days"));
            Assert.Equal("Last 30 days", statistics.PeriodHeaderText);
            Assert.DoesNotContain("Spotify", screen);
            Assert.Contains("Error receiving data from the server.", screen);
            Assert.Contains("Spotify", phone.Tap("This month"));
            Assert.Equal("This month", statistics.PeriodHeaderText);
        }

        [Fact]
        public void SettingsChangeTheLanguageAndRestartTheAppInIt()
        {
            SignIn(NewEmail());

            var screen = Open("Settings");
            Assert.Contains("English (0 English | 1 español", screen);
            Assert.Contains("? Change the language to es?", phone.Do($"pick {phone.Number("English (")} 1"));
            Assert.Contains("Saldo total", phone.Do("yes"));
            Assert.Contains("español (0 English", Open("Ajustes"));
        }
    }
}
