/*
 * Loads the artist's streamed tracks into a bindable list when the screen initializes, and turns a
 * tapped track into a promotion campaign under the tariff passed in through ParamData. MvvmCross
 * calls Prepare before Initialize, so the tariff is set before the command can use it. EmptyText
 * reports the loading state, an empty list or the load error. The command shows a toast with the
 * outcome and then closes the screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using PublicApi.Domain.DTOs.Music;
using PublicApi.Domain.DTOs.PromoteTariffPlan;

namespace Solvavan.Core.ViewModels
{
    public class ExchangingPointsTrackSelectorViewModel : BaseContentViewModel<ExchangingPointsTrackSelectorViewModel.ParamData>
    {
		private string emptyText;
		public PromoteTariffPlanDTO Tariff { get; set; }
		public bool isAvailableSelectedTrack;
		public ArtistStreamedTrackDTO selectedTrack;
		public ObservableCollection<ArtistStreamedTrackDTO> allTracks;
		private IMvxAsyncCommand<object> trackClickCommand;

		protected ILocalizationService LocalizationService { get; set; }
		protected IApiService ApiService { get; private set; }
		protected IMessageService MessageService { get; private set; }

		public ExchangingPointsTrackSelectorViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, ILocalizationService localizationService, IApiService apiService, IMessageService messageService) : base(logProvider, navigationService, sharedDataService)
		{
			LocalizationService = localizationService;
			ApiService = apiService;
			MessageService = messageService;
		}

		public override void Prepare(ParamData data)
		{
			Tariff = data.Tariff;
			SelectedTrack = data.Track;
			// The flag is true only when a track was passed in; without one, SelectedTrack is null
			// and the flag is false.
			IsAvailableSelectedTrack = data.Track != null;
		}

		public override async Task Initialize()
		{
			await base.Initialize();

			await LoadTracks();
		}

		public string EmptyText
		{
			get => emptyText;
			set => SetProperty(ref emptyText, value);
		}

		public bool IsAvailableSelectedTrack
		{
			get => isAvailableSelectedTrack;
			set => SetProperty(ref isAvailableSelectedTrack, value);
		}

		public ArtistStreamedTrackDTO SelectedTrack
		{
			get => selectedTrack;
			set => SetProperty(ref selectedTrack, value);
		}

		public ObservableCollection<ArtistStreamedTrackDTO> AllTracks
		{
			get => allTracks;
			set => SetProperty(ref allTracks, value);
		}

		/// <summary>
		/// Runs on a thread-pool task. It returns true on success, even when no tracks come back,
		/// and false on an API failure or any exception.
		/// </summary>
		protected async Task<bool> LoadTracks()
		{
			return await Task.Run(async () =>
			{
				try
				{
					EmptyText = LocalizationService.GetString("ApiReceivingDataBegin");

					var response = await ApiService.GetArtistStreamedTracksAsync();

					if (response.Success())
					{
						// Replaces the whole collection rather than filling it, so bindings see
						// one AllTracks change.
						AllTracks = new ObservableCollection<ArtistStreamedTrackDTO>(response.Value);

						// With tracks present, EmptyText keeps the loading text; only an empty
						// result swaps it for the no-tracks text.
						if (AllTracks.Count == 0)
						{
							EmptyText = LocalizationService.GetString("ExchangeTrackSelectorNoTracksAvailable");
						}

						return true;
					}
					else
					{
						// A non-empty server reason is shown as is; null or empty falls back to
						// the generic localized message.
						var errorReason = response.GetErrorReason();
						if (!string.IsNullOrEmpty(errorReason))
						{
							EmptyText = errorReason;
						}
						else
						{
							EmptyText = LocalizationService.GetString("ApiCantDownloadData");
						}

						return false;
					}
				}
				catch
				{
					EmptyText = LocalizationService.GetString("ApiUnknownError");
				}
				return false;
			});
		}

		public IMvxAsyncCommand<object> TrackClickCommand
		{
			get
			{
				if (trackClickCommand == null)
				{
					// The track id comes from the tapped item and the tariff id from the Tariff
					// set in Prepare.
					trackClickCommand = new MvxAsyncCommand<object>(async (item) => 
					{
						var track = item as ArtistStreamedTrackDTO;

						var response = await ApiService.CreatePromoteCampaign(track.Id, Tariff.Id);
						if(response.Success())
                        {
							MessageService.ShowToastLong(LocalizationService.GetString("ExchangePointsPromoteCampaignSuccess"));
						}
						else
                        {
							var errorReason = response.GetErrorReason();
							if(!string.IsNullOrEmpty(errorReason))
                            {
								// The server reason gets a short toast, while the success and
								// fallback messages get long ones.
								MessageService.ShowToast(errorReason);
							}
                            else
                            {
								MessageService.ShowToastLong(LocalizationService.GetString("ApiUnknownError"));
							}	
                        }

						// Runs after both outcomes, so a failed campaign also closes the screen.
						await NavigationService.Close(this);
					});
				}
				return trackClickCommand;
			}
		}

		/// <summary>
		/// Navigation parameter: Tariff is used by the track command, and Track is an optional
		/// preselected track.
		/// </summary>
		public class ParamData
		{
			public PromoteTariffPlanDTO Tariff { get; set; }
			public ArtistStreamedTrackDTO Track { get; set; }
        }
	}
}
