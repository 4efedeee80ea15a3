using Xunit;

namespace Solvavan.Tests
{
    /// <summary>
    /// The app's start on the phone stand-in: which screen comes first.
    /// </summary>
    public class StartTests : IClassFixture<PhoneFixture>
    {
        private readonly PhoneFixture phone;

        public StartTests(PhoneFixture phone)
        {
            this.phone = phone;
        }

        [Fact]
        public void OnboardingComesFirstOnlyUntilItIsClosed()
        {
            Assert.Contains("== OnboardingView ==", phone.Start(fresh: true));

            Assert.Contains("== LoginView ==", phone.Tap("Skip"));

            Assert.Contains("== LoginView ==", phone.Start());
        }
    }
}
