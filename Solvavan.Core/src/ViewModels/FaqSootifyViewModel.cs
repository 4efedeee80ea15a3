/*
 * Backs a help screen whose single command, created on first access and then reused, asks the
 * platform service to start the music service for PlayerType.Spotify.
 */
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace Solvavan.Core.ViewModels
{
    public class FaqSootifyViewModel : BaseContentViewModel
    {
        protected virtual IPlayerPlatformService PlayerPlatformService { get; }

		private IMvxAsyncCommand openSpotifyCommand;

		public FaqSootifyViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, IPlayerPlatformService playerPlatformService) : base(logProvider, navigationService, sharedDataService)
		{
			PlayerPlatformService = playerPlatformService;
		}

		public IMvxAsyncCommand OpenSpotifyCommand
		{
			get
			{
				// Built once on first access, so every binding gets the same command instance.
				if (openSpotifyCommand == null)
				{
					openSpotifyCommand = new MvxAsyncCommand(async () =>
					{
						PlayerPlatformService.StartMusicService(PlayerType.Spotify);
					});
				}
				return openSpotifyCommand;
			}
		}
	}
}
