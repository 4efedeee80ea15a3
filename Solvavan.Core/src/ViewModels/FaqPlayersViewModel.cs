/*
 * Backs a help screen for one player app, which arrives as the navigation parameter. Prepare
 * stores that player and records whether the platform service reports it ready. Two commands, each
 * created on first access and then reused, open the system notification-listener settings or that
 * player's notification settings. The second command relies on the player stored by Prepare.
 */
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace Solvavan.Core.ViewModels
{
    public class FaqPlayersViewModel : BaseContentViewModel<PlayerType>
    {
        protected virtual IPlayerPlatformService PlayerPlatformService { get; }

		private PlayerType player;
		private bool stateForNotificationInApplication;

		public FaqPlayersViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, IPlayerPlatformService playerPlatformService) : base(logProvider, navigationService, sharedDataService)
		{
			PlayerPlatformService = playerPlatformService;
		}

		public override void Prepare(PlayerType parameter)
		{
			player = parameter;

			// Readiness is checked once here, and nothing in this class re-checks it after the
			// user returns from settings.
			StateForNotificationInApplication = PlayerPlatformService.CheckPlayerReady(player);
		}

		public bool StateForNotificationInApplication
        {
			get => stateForNotificationInApplication;
			set => SetProperty(ref stateForNotificationInApplication, value);
        }

		private IMvxAsyncCommand openSettingsNotificationAccessCommand;
		public IMvxAsyncCommand OpenSettingsNotificationAccessCommand
		{
			get
			{
				// Built once on first access, so every binding shares the same command instance.
				if (openSettingsNotificationAccessCommand == null)
				{
					openSettingsNotificationAccessCommand = new MvxAsyncCommand(async () =>
					{
						PlayerPlatformService.OpenSettingsNotificationListener();
					});
				}
				return openSettingsNotificationAccessCommand;
			}
		}

		private IMvxAsyncCommand openSettingsNotificationsForApplicationCommand;
		public IMvxAsyncCommand OpenSettingsNotificationsForApplicationCommand
		{
			get
			{
				if (openSettingsNotificationsForApplicationCommand == null)
				{
					openSettingsNotificationsForApplicationCommand = new MvxAsyncCommand(async () =>
					{
						// Uses the player stored by Prepare.
						PlayerPlatformService.OpenSettingsNotificationForPlayer(player);
					});
				}
				return openSettingsNotificationsForApplicationCommand;
			}
		}
	}
}
