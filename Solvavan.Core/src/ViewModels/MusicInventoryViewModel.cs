/*
 * Shows the artist's streamed tracks, lets the user submit a track link, and opens the help screen
 * or the points exchange screen. Initialize and AddSongCommand both call LoadMusicInventoryItems.
 * That method replaces MusicInventoryItems wholesale and uses EmptyText to describe the loading,
 * empty or failed state. Expanded and TrackURL hold the state of the add-track input.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System.Threading.Tasks;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using PublicApi.Client;
using System;
using PublicApi.Domain.DTOs.Music;
using System.Collections.ObjectModel;

namespace Solvavan.Core.ViewModels
{
    public class MusicInventoryViewModel : BaseContentViewModel
    {
        private IMvxAsyncCommand addSongCommand;
        private IMvxAsyncCommand needHelpCommand;
        protected ILocalizationService LocalizationService { get; private set; }
        protected IApiService ApiService { get; private set; }
        protected IMessageService MessageService { get; private set; }

        public MusicInventoryViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService,
            ILocalizationService localizationService, IApiService apiService, IMessageService messageService)
            : base(logProvider, navigationService, sharedDataService)
        {
            LocalizationService = localizationService;
            ApiService = apiService;
            MessageService = messageService;

        }

        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadMusicInventoryItems();

        }

        /// <summary>
        /// Runs the request on the thread pool and sets EmptyText to a loading text first. That
        /// text is replaced only when the result is empty or an error, so a non-empty result keeps
        /// the loading text. Returns true only when a value arrived. An exception leaves the
        /// previous list in place, shows the unknown-error text and returns false.
        /// </summary>
        protected async Task<bool> LoadMusicInventoryItems()
        {
            return await Task.Run(async () =>
            {
                try
                {
                    EmptyText = LocalizationService.GetString("ApiReceivingDataBegin");
                    var r = await ApiService.GetArtistStreamedTracksAsync();
                    if (r.Value != null)
                    {
                        // A new collection is assigned instead of clearing and refilling the old
                        // one, so one property change announces each load.
                        MusicInventoryItems = new ObservableCollection<ArtistStreamedTrackDTO>(r.Value);
                        if (MusicInventoryItems.Count == 0)
                            EmptyText = LocalizationService.GetString("ExchangeTrackSelectorNoTracksAvailable");
                        return true;
                    }
                    else
                    {
                        // A null value counts as failure. The server's reason is shown if there is
                        // one, otherwise a generic could-not-download text.
                        var reason = r.GetErrorReason();
                        if (!string.IsNullOrEmpty(reason))
                        {
                            EmptyText = reason;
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
        public IMvxAsyncCommand AddSongCommand => addSongCommand
        ?? (addSongCommand = new MvxAsyncCommand(
            async () =>
            {
                // When no URL is entered, a press only sets Expanded. When a URL is present, a
                // press both expands and submits.
                if (!Expanded)
                {
                    Expanded = true;
                }
                if (!string.IsNullOrEmpty(TrackURL))
                {
                    // Sends the single URL as a one-element Uris array, then reloads the whole
                    // list so the new track appears.
                    await ApiService.AddTrackAsync(new AddTracksRequestDTO()
                    {
                        Uris = new string[] { TrackURL }
                    });
                    await LoadMusicInventoryItems();
                }
            }));

        public IMvxAsyncCommand NeedHelpCommand => needHelpCommand
        ?? (needHelpCommand = new MvxAsyncCommand(
            async () =>
            {
                await NavigationService.Navigate<FaqMusicInventoryViewModel>();
            }));

        bool expanded;
        public bool Expanded
        {
            get { return expanded; }
            set { SetProperty(ref expanded, value); }
        }

        private IMvxAsyncCommand<object> exchangeNavigateCommand;
        public IMvxAsyncCommand<object> ExchangeNavigateCommand => exchangeNavigateCommand
        ?? (exchangeNavigateCommand = new MvxAsyncCommand<object>(
             async (item) =>
             {
                 // A parameter that is not an ArtistStreamedTrackDTO becomes null through the as
                 // cast and is passed to the navigation as null.
                 var track = item as ArtistStreamedTrackDTO;
                 await NavigationService.Navigate<ExchangePointsViewModel, ArtistStreamedTrackDTO>(track);
             }));


        string emptyText;
        public string EmptyText
        {
            get { return emptyText; }
            set { SetProperty(ref emptyText, value); }
        }

        string trackURL;
        public string TrackURL
        {
            get { return trackURL; }
            set { SetProperty(ref trackURL, value); }
        }

        public ObservableCollection<ArtistStreamedTrackDTO> musicInventoryItems;
        public ObservableCollection<ArtistStreamedTrackDTO> MusicInventoryItems
        {
            get { return musicInventoryItems; }
            set { SetProperty(ref musicInventoryItems, value); }
        }

    }
}
