/*
 * Backs the main help screen, which offers two commands that navigate to the music-inventory and
 * Spotify help screens. Each command is created on first access and then reused. Neither passes a
 * navigation parameter, matching the parameterless base class both target screens derive from.
 * Initialize adds nothing beyond the base class.
 */
using System;
using System.Threading.Tasks;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace Solvavan.Core.ViewModels
{
    public class FaqViewModel : BaseContentViewModel
    {
        protected virtual IJobService JobService { get; }

		public FaqViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, IJobService jobService) : base(logProvider, navigationService, sharedDataService)
		{
			JobService = jobService;
		}

		private IMvxAsyncCommand faqMusicInventoryViewModelCommand;
		public IMvxAsyncCommand FaqMusicInventoryViewModelCommand
		{
			get
			{
				if (faqMusicInventoryViewModelCommand == null)
				{
					faqMusicInventoryViewModelCommand = new MvxAsyncCommand(async () =>
					{
						// Awaits the navigation, so the command completes only after the help
						// screen has been shown.
						await NavigationService.Navigate<FaqMusicInventoryViewModel>();
					});
				}
				return faqMusicInventoryViewModelCommand;
			}
		}

		private IMvxAsyncCommand faqSootifyViewModelCommand;
		public IMvxAsyncCommand FaqSootifyViewModelCommand
		{
			get
			{
				if (faqSootifyViewModelCommand == null)
				{
					faqSootifyViewModelCommand = new MvxAsyncCommand(async () =>
					{
						// Opens the FaqSootifyViewModel screen, whose command then launches the
						// streaming app.
						await NavigationService.Navigate<FaqSootifyViewModel>();
					});
				}
				return faqSootifyViewModelCommand;
			}
		}

		public override async Task Initialize()
		{
			await base.Initialize();
		}
	}
}
