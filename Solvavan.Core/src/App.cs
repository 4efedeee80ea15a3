/*
 * The app itself: registers the Core's own services and picks the first screen. Onboarding is
 * shown while its flag is set, then Home for a signed-in user whose device passed its check, else
 * Login. Each start also asks Home to send the app-start state once.
 */
namespace Solvavan.Core
{
    using MvvmCross;
    using MvvmCross.ViewModels;
    using Solvavan.Core.Services;
    using Solvavan.Core.ViewModels;

    public class App : MvxApplication
    {
        public override void Initialize()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISharedDataService, SharedDataService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApiService, ApiService>();

            HomeViewModel.NeedSendInitData = true;

            if (Mvx.IoCProvider.Resolve<ISharedDataService>().SharedData.ShowOnboardingValue)
            {
                RegisterAppStart<OnboardingViewModel>();
            }
            else if (Mvx.IoCProvider.Resolve<IApiService>().IsAuthenticatedUser() && Mvx.IoCProvider.Resolve<IApiService>().IsAuthenticatedDevice())
            {
                RegisterAppStart<HomeViewModel>();
            }
            else
            {
                RegisterAppStart<LoginViewModel>();
            }
        }
    }
}
