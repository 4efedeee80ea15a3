/*
 * Runs the home screen. Initialize first confirms the device session through LoginViewModel, then
 * LoadMainInfo fills SharedData with the balance, level, VPN flag, per-service listening progress
 * and Google access state. Only after that succeeds do the rating check, hint loading, the
 * once-a-day referrer prompt and the one-time state upload run, in that order. ViewAppeared turns
 * the stored progress into each sound service's FAQ and limit flags. The commands navigate, open
 * players or playlists, request Google access and record answers to the rating prompt. Most
 * background work swallows its own exceptions, so a failure leaves SharedData as it was.
 */
using Solvavan.Core.Model;
using Solvavan.Core.Model.ClientMessages;
using Solvavan.Core.ViewModels.Base;
using Solvavan.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using PrivateApi.Client;
using PrivateApi.Domain.DTOs.Playlist;
using System;
using System.Threading;
using PublicApi.Domain.DTOs.Main;
using PublicApi.Domain.DTOs.PlatformListening;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using PublicApi.Domain.DTOs.Message;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Linq;

namespace Solvavan.Core.ViewModels
{
    /// <summary>
    /// Reads and writes the SharedData exposed by the base class, so values set here are visible to
    /// other view models that share that service.
    /// </summary>
    public class HomeViewModel : BaseContentViewModel
    {
        public class GenresItem : MvxNotifyPropertyChanged
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Backing field for GenresItems, which raises change notification through SetProperty when
        /// replaced.
        /// </summary>
        public ObservableCollection<GenresItem> genresItems;
        /// <summary>
        /// Static, so it is shared by every instance; when set, the next successful Initialize
        /// sends one state update and then clears it.
        /// </summary>
        public static bool NeedSendInitData { get; set; }

        protected IJobService JobService { get; private set; }
        protected IApiService ApiService { get; private set; }
        protected IMessageService MessageService { get; private set; }
        protected IDevicePropertiesService DevicePropertiesService { get; private set; }
        protected IDialogService DialogService { get; private set; }
        protected ILocalizationService LocalizationService { get; set; }
        protected IPlayerPlatformService PlayerPlatformService { get; set; }

        #region Constructors

        public HomeViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService,
            ISharedDataService sharedDataService, IMessageService messageService,
            IJobService jobService, IApiService apiService, IDevicePropertiesService devicePropertiesService,
            IDialogService dialogService, ILocalizationService localizationService,
            IPlayerPlatformService playerPlatformService)
            : base(logProvider, navigationService, sharedDataService)
        {
            JobService = jobService;
            ApiService = apiService;
            MessageService = messageService;
            DevicePropertiesService = devicePropertiesService;
            DialogService = dialogService;
            LocalizationService = localizationService;
            PlayerPlatformService = playerPlatformService;

            // Collapses every sound service card each time the screen is built, so none stays
            // expanded from an earlier visit.
            foreach (var i in SharedData.SoundServiceItems)
            {
                i.Expanded = false;
            }

            // Refreshes the shared locale-dependent data only when the active culture differs from
            // the one SharedData last used.
            if (LocalizationService.CurrentCulture.Name != SharedData.CurrentUsedlocale)
            {
                SharedData.UpdateLocale();
            }
        }

        #endregion

        public ObservableCollection<GenresItem> GenresItems
        {
            get => genresItems;
            set => SetProperty(ref genresItems, value);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Nothing after this runs unless the device session check passes, so an
            // unauthenticated device loads no balance, hints or dialogs.
            bool loginCheck = await LoginViewModel.CheckAuthenticatedDevice(ApiService, DevicePropertiesService,
                    LocalizationService, MessageService, DialogService).ConfigureAwait(false);

            if (loginCheck)
            {
                bool mainInfoLoaded = await LoadMainInfo().ConfigureAwait(false);

                // LoadMainInfo returns false on an API error, a thrown exception or a forced
                // update, and every later step is skipped in those cases.
                if (mainInfoLoaded)
                {
                    // The rating prompt is checked only when the balance is at least 5000; a
                    // failing check is swallowed and leaves IsViewEnjoyDialog unchanged.
                    if (SharedData.Balance >= 5000m)
                    {
                        await Task.Run(() => {
                            try
                            {
                                SharedData.IsViewEnjoyDialog = JobService.EnjoyRequestCheck();
                            }
                            catch { }
                        }).ConfigureAwait(false);
                    }

                    await LoadHintMessages().ConfigureAwait(false);

                    // The && short-circuits, so NeedShowInputReferrerDialog, which also stores the
                    // current time, runs only while no referrer is known locally.
                    if (string.IsNullOrEmpty(SharedData.ReferrerName) && NeedShowInputReferrerDialog())
                    {
                        var response = await ApiService.GetProfileInfoAsync().ConfigureAwait(false);
                        // A failed profile request shows nothing; a referrer already on the server
                        // is cached locally instead, so later launches skip the request.
                        if (response.Value != null)
                        {
                            var profileInfo = response.Value;
                            if (string.IsNullOrEmpty(profileInfo.ReferrerName))
                            {
                                DialogService.ShowInputReferrerDialog();
                            }
                            else
                            {
                                SharedData.ReferrerName = profileInfo.ReferrerName;
                            }
                        }
                    }

                    // Cleared only after the send completes, so an exception from SendStateAsync
                    // leaves the flag set for the next Initialize.
                    if (NeedSendInitData)
                    {
                        await ApiService.SendStateAsync(null, null, false, true).ConfigureAwait(false);
                        NeedSendInitData = false;
                    }
                }
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Blocks the calling thread until the check finishes on the thread pool.
            CheckServicesReady().GetAwaiter().GetResult();
        }

        /// <summary>
        /// The GetMainInfoAsync call sits outside the try, so an exception from it propagates to
        /// Initialize, while failures while applying the response are swallowed and give false.
        /// </summary>
        protected async Task<bool> LoadMainInfo() => await Task.Run(async () =>
        {
            var response = await ApiService.GetMainInfoAsync().ConfigureAwait(false);

            try
            {
                if (response.Value != null)
                {
                    MainInfoViewDTO responseMain = response.Value;

                    #region Client message

                    if (!string.IsNullOrEmpty(responseMain.ClientMessage))
                    {
                        // Packs the message, update link and force flag into a JSON object that
                        // ShowServerDialog receives as one string.
                        var serverMessage = new
                        {
                            ClientMessage = responseMain.ClientMessage,
                            NewVersionUrl = responseMain.NewVersionUrl,
                            ForceUpdate = responseMain.ForceUpdate
                        };

                        DialogService.ShowServerDialog(JsonConvert.SerializeObject(serverMessage));

                        // A forced update stops here, before any balance or progress is stored,
                        // and the false result blocks the rest of Initialize.
                        if (responseMain.ForceUpdate)
                        {
                            return false;
                        }
                    }

                    #endregion

                    #region General info

                    SharedData.Balance = responseMain.TotalBalance;
                    SharedData.SynchronizeAnimatedBalance();
                    SharedData.Level = responseMain.Level;
                    SharedData.IsDetectedVPN = responseMain.IsVpn;

                    foreach (var service in SharedData.SoundServiceItems)
                    {
                        // A service with no matching entry in today's durations keeps whatever
                        // progress and limit text it already had.
                        var platformToday = responseMain.PlatfromTodayDurations
                            .FirstOrDefault(s => s.Platform() == service.Type);
                        if (platformToday != null)
                        {
                            var timeLimitMinutes = 480.0;
                            // Progress is the share of the daily limit still left: with 120
                            // minutes listened today, (480 − 120) / 480 = 0.75, and 480 minutes or
                            // more gives 0, which CheckServicesReady reads as the limit being reached.
                            var limitProgress = Math.Max(0, (timeLimitMinutes - platformToday.TodayDurationInMinutes) / timeLimitMinutes);
                            service.Progress = limitProgress;
                            service.ShowDiagram = true;
                            service.LimitExceededText = string.Format(
                                LocalizationService.GetString("HomeLimitExceedDesc"),
                                platformToday.TimeToNextListeningHoursNonZero);
                        }
                    }

                    #endregion

                    #region Google Play Music Request

                    var platformListeningResponse =
                        await ApiService.GetPlatformListeningStatusAsync(PlayerType.Google);

                    // The status string maps to two flags: "completed" clears both, "pending" sets
                    // both, and any other status asks for access without marking it as requested.
                    if (platformListeningResponse.Success() && platformListeningResponse.Value != null)
                    {
                        switch (platformListeningResponse.Value.Status)
                        {
                            case "completed":
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = false;
                                SharedData.BindableItemGoogle.IsAccessRequested = false;
                                break;
                            case "pending":
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = true;
                                SharedData.BindableItemGoogle.IsAccessRequested = true;
                                break;
                            default:
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = true;
                                SharedData.BindableItemGoogle.IsAccessRequested = false;
                                break;
                        }
                    }

                    #endregion

                    // Written only on this success path, so the timestamp records the last time
                    // the main info was fully applied.
                    SharedData.LastUpdatedTimeUTCMainInfo = DateTime.UtcNow;

                    return true;
                }
                else
                {
                    // Prefers the server's own error reason and falls back to a generic localized
                    // message.
                    string errorReason = response.GetErrorReason();
                    if (!string.IsNullOrEmpty(errorReason))
                    {
                        MessageService.ShowToast(errorReason);
                    }
                    else
                    {
                        MessageService.ShowToastLong(LocalizationService.GetString("ApiErrorReceivingData"));
                    }
                }
            }
            catch (Exception) { }

            return false;
        }).ConfigureAwait(false);

        /// <summary>
        /// Replaces the whole hint list on success; on a failed request or an exception the
        /// previous list and UI stay as they were.
        /// </summary>
        protected async Task LoadHintMessages() => await Task.Run(async () =>
        {
            var response = await ApiService.GetClientMessagesAsync().ConfigureAwait(false);

            try
            {
                if (response.Success() && response.Value != null)
                {
                    var hintItems = new List<HintItem>();
                    foreach (var dto in response.Value)
                    {
                        // Each hint's enabled state is stored under a preference named from its
                        // message code, for example code 7 reads "hint_7".
                        var item = new HintItem() { Text = dto.MessageText, PreferenceName = $"hint_{dto.MessageCode}" };
                        item.UpdateEnabledFromPrefs();
                        if (item.Enabled)
                        {
                            var localizedText = LocalizationService.GetString($"ClientMessage_{dto.MessageCode}");
                            // The server text is kept when the lookup gives "[null]" or returns
                            // the key itself, which treats both as no translation.
                            if (localizedText != "[null]")
                            {
                                if (localizedText != $"ClientMessage_{dto.MessageCode}")
                                {
                                    item.Text = localizedText;
                                }
                            }
                        }

                        // Disabled hints are still added, with untranslated text, so the list
                        // keeps every message the server sent.
                        hintItems.Add(item);
                    }

                    SharedData.HintItems = hintItems;
                    SharedData.UpdateHintsUI();
                }
            }
            catch (Exception) { }

        }).ConfigureAwait(false);

        /// <summary>
        /// Always returns false; callers use it only for its side effects on the service items.
        /// </summary>
        protected async Task<bool> CheckServicesReady() => await Task.Run(() =>
        {
            try
            {
                foreach (var service in SharedData.SoundServiceItems)
                {
                    // A service whose player is not ready shows its FAQ entry instead.
                    service.IsViewFAQ = !PlayerPlatformService.CheckPlayerReady(service.Type);

                    // Only a progress of exactly 0 counts as the limit reached; the property is
                    // written only when the value changes.
                    var limitExceeded = service.Progress == 0;
                    if (service.IsLimitExceeded != limitExceeded)
                    {
                        service.IsLimitExceeded = limitExceeded;
                    }
                }
            }
            catch { }

            return false;
        }).ConfigureAwait(false);

        /// <summary>
        /// Returns true at most once a day: the stored time must be more than one day old, and a
        /// true result immediately stores the current time. With nothing stored, the default is
        /// DateTime.MinValue, so the first call returns true. A value that cannot be parsed gives
        /// false.
        /// </summary>
        private bool NeedShowInputReferrerDialog()
        {
            try
            {
                var settings = CrossSettings.Current;
                var refDiagDateStr = settings.GetValueOrDefault(refDiagKey, DateTime.MinValue.ToString(refDiagDateTemplate, CultureInfo.InvariantCulture));
                var refDiagDate = DateTime.ParseExact(refDiagDateStr, refDiagDateTemplate, CultureInfo.InvariantCulture);
                bool result = DateTime.UtcNow > refDiagDate.AddDays(1);

                if (result)
                    CrossSettings.Current.AddOrUpdateValue(refDiagKey, DateTime.UtcNow.ToString(refDiagDateTemplate, CultureInfo.InvariantCulture));

                return result;
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Stores a time 100 years ahead, so the one-day check in NeedShowInputReferrerDialog stays
        /// false from then on; it returns false in every case.
        /// </summary>
        public static bool HideForeverInputReferrerDialog()
        {
            try
            {
                CrossSettings.Current.AddOrUpdateValue(refDiagKey, DateTime.UtcNow.AddYears(100).ToString(refDiagDateTemplate, CultureInfo.InvariantCulture));
            }
            catch (Exception) { }
            return false;
        }
        const string refDiagKey = "input_referrer_dialog_on_start";
        /// <summary>
        /// Both writing and parsing use this pattern with the invariant culture, so the stored
        /// string reads back the same under any device locale.
        /// </summary>
        const string refDiagDateTemplate = "yyyy-MM-dd HH:mm:ss";

        private IMvxCommand showHintCommand;
        public IMvxCommand ShowHintCommand => showHintCommand ??
            (showHintCommand = new MvxCommand(() =>
            {
                try
                {
                    // Opens the first enabled hint; when none is enabled, First throws and the
                    // catch leaves the command doing nothing.
                    var name = SharedData.HintItems.First(e => e.Enabled).PreferenceName;
                    DialogService.ShowHintDialog(name);
                }
                catch { }
            }));

        MvxCommand showVPNCommand;
        public MvxCommand ShowVPNCommand => showVPNCommand ??
            (showVPNCommand = new MvxCommand(() =>
            {
                DialogService.ShowVPNDialog();
            }));

        private IMvxAsyncCommand achievementsNavigateCommand;
        public IMvxAsyncCommand AchievementsNavigateCommand => achievementsNavigateCommand ??
            (achievementsNavigateCommand = new MvxAsyncCommand(async () => { await NavigationService.Navigate<AchievementsViewModel>(); }));

        private IMvxAsyncCommand<string> faqNavigateCommand;
        public IMvxAsyncCommand<string> FaqNavigateCommand => faqNavigateCommand ??
            (faqNavigateCommand = new MvxAsyncCommand<string>(async (string typeService) =>
            {
                // The TryParse result is ignored, so an unparsable name leaves the enum's default
                // value, and any type not listed in the switch navigates nowhere.
                PlayerType typeServiceEnum;
                Enum.TryParse(typeService, out typeServiceEnum);

                switch (typeServiceEnum)
                {
                    case PlayerType.Spotify:
                        await NavigationService.Navigate<FaqSootifyViewModel>();
                        break;
                    case PlayerType.Amazon:
                    case PlayerType.Napster:
                    case PlayerType.Apple:
                    case PlayerType.Youhole:
                    case PlayerType.Pandora:
                        // These players share one FAQ screen, which receives the player type as
                        // its parameter.
                        await NavigationService.Navigate<FaqPlayersViewModel, PlayerType>(typeServiceEnum);
                        break;
                }
            }));

        private IMvxAsyncCommand redeemNavigateCommand;
        public IMvxAsyncCommand RedeemNavigateCommand => redeemNavigateCommand ??
            (redeemNavigateCommand = new MvxAsyncCommand(async () => { await NavigationService.Navigate<ExchangePointsViewModel>(); }));

        private IMvxAsyncCommand<string> openMusicServiceCommand;
        public IMvxAsyncCommand<string> OpenMusicServiceCommand => openMusicServiceCommand ??
            (openMusicServiceCommand = new MvxAsyncCommand<string>(async (string typeService) =>
            {
                PlayerType typeServiceEnum;
                // The parse result is ignored, so an unparsable name passes the enum's default
                // value on to StartMusicService.
                Enum.TryParse(typeService, out typeServiceEnum);

                PlayerPlatformService.StartMusicService(typeServiceEnum);
            }));

        private IMvxCommand<string> openPlaylistInMusicServiceCommand;
        public IMvxCommand<string> OpenPlaylistInMusicServiceCommand => openPlaylistInMusicServiceCommand ??
            (openPlaylistInMusicServiceCommand = new MvxCommand<string>(OpenPlaylist));

        /// <summary>
        /// Returns at once and does the work on a background task. It shows a start toast, fetches
        /// the playlist for the service's last selected genre, and opens it in the player. If no
        /// service item matches the type, the dereference throws and the catch ends the attempt
        /// silently.
        /// </summary>
        private void OpenPlaylist(string typeService)
        {
            PlayerType typeServiceEnum;
            Enum.TryParse(typeService, out typeServiceEnum);

            Task.Run(() =>
            {
                try
                {
                    var service = SharedData.SoundServiceItems.FirstOrDefault(s => s.Type == typeServiceEnum);
                    MessageService.ShowToastLong(LocalizationService.GetString("HomePlaylistGettingBegin"));
                    ApiClient.Response<PlaylistStreamDataDTO> response = null;

                    // Tries up to three times and waits 5 seconds after each failure, so three
                    // failures take about 15 seconds before the error toast.
                    for (int i = 0; i < 3; i++)
                    {
                        response = ApiService.GetPlaylistAsync(typeServiceEnum, service.LastSelectedGenre).GetAwaiter().GetResult();
                        if (response.Success())
                        {
                            break;
                        }
                        else
                        {
                            Task.Delay(5000).GetAwaiter().GetResult();
                        }
                    }

                    if (response.Success() && response.Value != null)
                    {
                        MessageService.ShowToastLong(LocalizationService.GetString("HomePlaylistOpening"));
                        PlayerPlatformService.OpenPlaylistInMusicService(typeServiceEnum, response.Value);
                        // For these players it waits 10 seconds after opening, and if SharedData
                        // still reports nothing playing, it shows the service's FAQ with a short
                        // hint naming the service.
                        if (typeServiceEnum == PlayerType.Apple || typeServiceEnum == PlayerType.Youhole || typeServiceEnum == PlayerType.Amazon || typeServiceEnum == PlayerType.Napster || typeServiceEnum == PlayerType.Pandora)
                        {
                            Thread.Sleep(10000);
                            if (!SharedData.IsPlayingService)
                            {
                                service.IsViewFAQ = true;
                                service.ShortTextFAQ = string.Format(LocalizationService.GetString("HomeFaqShortDescrAppSecond"), service.DisplayName);
                            }
                        }

                    }
                    else
                    {
                        string errorReason = response.GetErrorReason();
                        if (!string.IsNullOrEmpty(errorReason))
                        {
                            MessageService.ShowToast(errorReason);
                        }
                        else
                        {
                            MessageService.ShowToastLong(LocalizationService.GetString("HomePlaylistGettingError"));
                        }
                    }
                }
                catch (Exception) { }
            });
        }

        private IMvxAsyncCommand<string> accessRequestMusicServiceCommand;
        public IMvxAsyncCommand<string> AccessRequestMusicServiceCommand => accessRequestMusicServiceCommand ??
            (accessRequestMusicServiceCommand = new MvxAsyncCommand<string>(async (string typeService) =>
            {
                PlayerType typeServiceEnum;
                // Only Google access requests are handled; any other or unparsable type makes the
                // command do nothing.
                if (Enum.TryParse(typeService, out typeServiceEnum) && typeServiceEnum == PlayerType.Google)
                {
                    var response = await ApiService.SendPlatformListeningRequestAsync(PlayerType.Google);

                    if (response.Success() && response.Value != null)
                    {
                        // Uses the same status-to-flag mapping as LoadMainInfo, so the Google card
                        // looks the same whether the state came from this request or from the
                        // startup load.
                        switch (response.Value.Status)
                        {
                            case "completed":
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = false;
                                SharedData.BindableItemGoogle.IsAccessRequested = false;
                                break;
                            case "pending":
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = true;
                                SharedData.BindableItemGoogle.IsAccessRequested = true;
                                break;
                            default:
                                SharedData.BindableItemGoogle.IsNeedAccessRequest = true;
                                SharedData.BindableItemGoogle.IsAccessRequested = false;
                                break;
                        }
                    }
                    else
                    {
                        string errorReason = response.GetErrorReason();
                        if (!string.IsNullOrEmpty(errorReason))
                        {
                            MessageService.ShowToast(errorReason);
                        }
                        else
                        {
                            MessageService.ShowToastLong(LocalizationService.GetString("ApiUnknownError"));
                        }
                    }

                }
            }));

        IMvxCommand ratingYesCommand;
        public IMvxCommand RatingYesCommand => ratingYesCommand ??
            (ratingYesCommand = new MvxCommand(() =>
            {
                // Opens the app's store page and then sets the rating prompt aside; the arguments
                // passed to EnjoyRequestSetAside differ for each of the four answers.
                JobService.OpenMarketSelf();
                JobService.EnjoyRequestSetAside(0, false, true);
                // Every answer command clears IsViewEnjoyDialog, which hides the prompt Initialize
                // turned on.
                SharedData.IsViewEnjoyDialog = false;
            }));

        /// <summary>
        /// Backing field for IsPlaying; SetProperty raises change notification only when the value
        /// differs.
        /// </summary>
        private bool isPlaying;
        public bool IsPlaying
        {
            get => isPlaying;
            set => SetProperty(ref isPlaying, value);
        }

        IMvxCommand ratingNoCommand;
        public IMvxCommand RatingNoCommand => ratingNoCommand ??
            (ratingNoCommand = new MvxCommand(() =>
            {
                JobService.EnjoyRequestSetAside(2, false, false);
                SharedData.IsViewEnjoyDialog = false;
            }));

        private IMvxAsyncCommand feedbackYesCommand;
        public IMvxAsyncCommand FeedbackYesCommand => feedbackYesCommand ??
            (feedbackYesCommand = new MvxAsyncCommand(async () =>
            {
                // The prompt is set aside only after the contact screen navigation completes.
                await NavigationService.Navigate<ContactUsViewModel>();
                JobService.EnjoyRequestSetAside(14, true, false);
                SharedData.IsViewEnjoyDialog = false;
            }));

        IMvxCommand feedbackNoCommand;
        public IMvxCommand FeedbackNoCommand => feedbackNoCommand ??
            (feedbackNoCommand = new MvxCommand(() =>
            {
                // Records a decline of the feedback offer with its own arguments, then hides the
                // prompt like the other answers.
                JobService.EnjoyRequestSetAside(4, false, false);
                SharedData.IsViewEnjoyDialog = false;
            }));
    }
}
