using System;
using MvvmCross;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// The login screen on the phone stand-in: sign-up, sign-in, Google sign-in and the device
    /// check, each with its mistakes, and the busy indicator around every call.
    /// </summary>
    public class LoginTests : IClassFixture<PhoneFixture>, IDisposable
    {
        private readonly PhoneFixture phone;
        private int busyChanges;

        public LoginTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        /// <summary>Starts the app on the device, past the onboarding, and counts the login screen's busy changes.</summary>
        private string Open(string device, bool fresh = true)
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", device);
            busyChanges = 0;
            var screen = phone.Start(fresh);
            if (screen.Contains("== OnboardingView =="))
                screen = phone.Tap("Skip");
            if (((NavigationPage)phone.Phone.FormsApplication.MainPage).CurrentPage.BindingContext is LoginViewModel login)
                login.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(login.IsWaiting)) busyChanges++; };
            return screen;
        }

        /// <summary>How often the busy flag changed since the last look; the screen shows no busy indicator.</summary>
        private int Busy(string screen)
        {
            Assert.DoesNotContain("(busy)", screen);
            var changes = busyChanges;
            busyChanges = 0;
            return changes;
        }

        /// <summary>The screen after the action, or the next that shows the text, since a call may take longer.</summary>
        private string Shows(string screen, string text) => screen.Contains(text) ? screen : phone.WaitFor(text);

        private static string Toast(string key) => "* toast: " + Mvx.IoCProvider.Resolve<ILocalizationService>().GetString(key);

        /// <summary>Fills the sign-up tab's entries, below its tabs, and presses the confirm field's return or the button after it.</summary>
        private string SignUp(string email, string password, string confirm, bool button = false)
        {
            phone.Tap("Sign up");
            var entry = phone.Number("Log in") + 1;
            phone.Do($"type {entry} {email}");
            phone.Do($"type {entry + 1} {password}");
            phone.Do($"type {entry + 2} {confirm}");
            return phone.Do(button ? $"tap {entry + 3}" : $"enter {entry + 2}");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SOLVAVAN_DEVICE_ID", null);
            Environment.SetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT", null);
        }

        [Fact]
        public void SignUpOpensHomeAndEachMistakeShowsItsToast()
        {
            Open("signup-1");
            var screen = SignUp("up@test.io", "secret", "other", button: true);
            Assert.Contains(Toast("LoginPasswordNotEqual"), screen);
            screen = SignUp("", "secret", "secret", button: true);
            Assert.Contains(Toast("LoginEmailAndOrPassEmpty"), screen);
            Assert.Equal(0, Busy(screen));

            screen = Shows(SignUp("up@test.io", "secret", "secret"), "== HomeView ==");
            Assert.Contains("== HomeView ==", screen);
            Assert.Equal(2, Busy(screen));

            Open("signup-2");
            screen = Shows(SignUp("up@test.io", "wrong", "wrong"), Toast("ApiUserAlreadyExists"));
            Assert.Contains(Toast("ApiUserAlreadyExists"), screen);
            Assert.Contains("== LoginView ==", screen);
            Assert.Equal(2, Busy(screen));
        }

        [Fact]
        public void SignInOpensHomeAndARestartStaysSignedIn()
        {
            Open("signin-1");
            var password = phone.Number("[Password]");
            phone.Type("[Email]", "in@test.io");
            phone.Do($"type {password} secret");
            Assert.Contains("== HomeView ==", Shows(phone.Do($"tap {password + 1}"), "== HomeView =="));
            Assert.Contains("== HomeView ==", Shows(Open("signin-1", fresh: false), "== HomeView =="));

            Open("signin-1");
            phone.Type("[Email]", "in@test.io");
            var screen = phone.Do($"tap {password + 1}");
            Assert.Contains(Toast("LoginEmailAndOrPassEmpty"), screen);
            phone.Do($"type {password} wrong");
            var reason = "* toast: This email is registered with another password" + Environment.NewLine;
            screen = Shows(phone.Do($"enter {password}"), reason);
            Assert.Contains(reason, screen);
            Assert.Contains("== LoginView ==", screen);
            Assert.Equal(2, Busy(screen));
        }

        [Fact]
        public void GoogleSignInOpensHomeUnlessCancelled()
        {
            Open("google-1");
            var screen = Shows(phone.Tap("Sign in with Google"), Toast("AuthGoogleCanceled"));
            Assert.Contains(Toast("AuthGoogleCanceled"), screen);
            Assert.Contains("== LoginView ==", screen);
            Assert.Equal(2, Busy(screen));

            Environment.SetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT", "google@test.io");
            phone.Tap("Sign up");
            screen = Shows(phone.Tap("Sign up with Google"), "== HomeView ==");
            Assert.Contains("== HomeView ==", screen);
            Assert.Equal(2, Busy(screen));
        }

        [Fact]
        public void ADeviceBoundToAnotherAccountShowsThatAccountAndStaysOnLoginAfterARestart()
        {
            Open("shared-1");
            Assert.Contains("== HomeView ==", Shows(SignUp("owner@test.io", "secret", "secret"), "== HomeView =="));

            Open("shared-1");
            var text = Mvx.IoCProvider.Resolve<ILocalizationService>().GetString("ApiErrorDeviceAlreadyRegistered");
            var dialog = $"* dialog: {text} owner@test.io" + Environment.NewLine;
            var screen = Shows(SignUp("second@test.io", "secret", "secret"), dialog);
            Assert.Contains(dialog, screen);
            Assert.Contains("== LoginView ==", screen);
            Assert.Equal(2, Busy(screen));
            Assert.Contains("== LoginView ==", Open("shared-1", fresh: false));
        }
    }
}
