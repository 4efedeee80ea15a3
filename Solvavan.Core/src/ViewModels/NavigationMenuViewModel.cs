/*
 * Maps a string key chosen in the side menu to a navigation call for the matching screen. The view
 * binds its menu items to OpenPageCommand and passes each item's key as the parameter. The command
 * awaits the navigation service and then finishes. A key that matches no case, including null, is
 * ignored, so a menu entry with an unknown key does nothing rather than failing.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using Solvavan.Core.Services;

namespace Solvavan.Core.ViewModels
{
    public class NavigationMenuViewModel : MvxNavigationViewModel
    {
        private IMvxAsyncCommand<string> openPageCommand;

        public NavigationMenuViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ILocalizationService localizationService) 
            : base(logProvider, navigationService)
        {
        }

        public IMvxAsyncCommand<string> OpenPageCommand
        {
            get
            {
                // The command is built on first read and cached in the field, so every binding
                // gets the same instance.
                if (openPageCommand == null)
                {
                    openPageCommand = new MvxAsyncCommand<string>(async (page) =>
                    {
                        // Matching is exact and case-sensitive: "ProfileTitle" opens the profile
                        // screen, while "profileTitle" falls through to default.
                        switch (page)
                        {
                            case "NavigationMenuItemHome":
                                await NavigationService.Navigate<HomeViewModel>();
                                break;
                            case "StatisticsTitle":
                                await NavigationService.Navigate<StatisticsViewModel>();
                                break;
                            case "ExchangePointsTitle":
                                await NavigationService.Navigate<ExchangePointsViewModel>();
                                break;
                            case "PromoHistoryTitle":
                                await NavigationService.Navigate<PromoHistoryViewModel>();
                                break;
                            case "ProfileTitle":
                                await NavigationService.Navigate<ProfileViewModel>();
                                break;
                            case "ReferralTitle":
                                await NavigationService.Navigate<ReferralViewModel>();
                                break;
                            case "MusicInventoryTitle":
                                await NavigationService.Navigate<MusicInventoryViewModel>();
                                break;
                            case "AchievementsTitle":
                                await NavigationService.Navigate<AchievementsViewModel>();
                                break;
                            case "LeaderboardTitle":
                                await NavigationService.Navigate<LeaderboardViewModel>();
                                break;
                            case "SettingsTitle":
                                await NavigationService.Navigate<SettingsViewModel>();
                                break;
                            case "FaqTitle":
                                await NavigationService.Navigate<FaqViewModel>();
                                break;
                            case "ContactUsTitle":
                                await NavigationService.Navigate<ContactUsViewModel>();
                                break;
                            // An unrecognized key completes the command without navigating
                            // anywhere.
                            default:
                                break;
                        }
                    });
                }

                return openPageCommand;
            }
        }
    }
}
