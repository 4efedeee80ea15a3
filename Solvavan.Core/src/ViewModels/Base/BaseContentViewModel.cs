/*
 * Base for content pages: it keeps the shared data service, sends a page-open analytics event for
 * every view model created, and offers lazily built commands that navigate to the menu and to the
 * home page.
 */
namespace Solvavan.Core.ViewModels.Base
{
    using Solvavan.Core.Analytics;
    using Solvavan.Core.Services;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;

    /// <summary>
    /// Variant for pages that receive a navigation parameter; subclasses must implement Prepare to
    /// accept it.
    /// </summary>
    public abstract class BaseContentViewModel<TParameter> : BaseContentViewModel, IMvxViewModel<TParameter>
    {
        protected BaseContentViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService)
            : base(logProvider, navigationService, sharedDataService)
        {
        }

        public abstract void Prepare(TParameter parameter);
    }

    public class BaseContentViewModel : MvxNavigationViewModel
    {
        private IMvxAsyncCommand menuCommand;
        private IMvxAsyncCommand homeCommand;

        protected virtual ISharedDataService SharedDataService { get; }

        /// <summary>
        /// Null when no shared data service was given.
        /// </summary>
        public SharedCoreData SharedData => this.SharedDataService?.SharedData;

        public BaseContentViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService)
            : base(logProvider, navigationService)
        {
            this.SharedDataService = sharedDataService;

            // Uses the runtime type, so a StatisticsViewModel reports
            // "page_open_StatisticsViewModel" rather than the base class name.
            Analytics.SendEvent($"page_open_{this.GetType().Name}");
        }

        /// <summary>
        /// Each navigation command is created on first access and then reused.
        /// </summary>
        public IMvxAsyncCommand MenuCommand => this.menuCommand ?? (this.menuCommand = new MvxAsyncCommand(async () =>
        {
            await this.NavigationService.Navigate<NavigationMenuViewModel>();
        }));

        public IMvxAsyncCommand HomeCommand => this.homeCommand ?? (this.homeCommand = new MvxAsyncCommand(async () =>
        {
            await this.NavigationService.Navigate<HomeViewModel>();
        }));
    }
}
