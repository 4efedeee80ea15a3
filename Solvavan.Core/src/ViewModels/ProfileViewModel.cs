/*
 * Loads the signed-in user's profile when the screen initializes, shows the user name and referrer
 * for editing, and sends changes back when the screen disappears. Initialize awaits
 * LoadProfileInfoAsync. On success it fills SharedData, keeps the received profile as a baseline
 * and sets the bound properties; on failure it shows a toast. ViewDisappearing compares the edited
 * values with that baseline and starts an update only when something differs. Two commands open an
 * alert and the change-password dialog through the dialog service.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Text;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using PublicApi.Domain.DTOs.Profile;
using System.Threading.Tasks;
using System.Net.Http;
using PublicApi.Client;

namespace Solvavan.Core.ViewModels
{
    public class ProfileViewModel : BaseContentViewModel
    {
        #region Backing Fields

        private MvxCommand showAlertCommand;

        /// <summary>
        /// The profile as last received from the server. ViewDisappearing compares against it, and
        /// while it is null (load not finished or failed) no update is sent.
        /// </summary>
        private ProfileInfoViewDTO receivedProfile;

        private string userName;

        private string referrerName;

        /// <summary>
        /// True when the server reported no referrer, so the view can offer a referrer entry. It is
        /// cleared once an update has been started.
        /// </summary>
        private bool isNeedInputReferrer;

        /// <summary>
        /// Set to the localized "updating" text in the constructor and emptied only once the
        /// profile arrives, so it keeps the updating text if loading fails.
        /// </summary>
        private string editablePlaceholder;

        private IMvxCommand changePasswordCommand;

        #endregion

        #region Properties

        protected ILocalizationService LocalizationService { get; private set; }

        protected IApiService ApiService { get; private set; }

        protected IMessageService MessageService { get; private set; }

        protected IDialogService DialogService { get; private set; }

        #endregion

        #region Commands

        /// <summary>
        /// Built lazily like the other commands; it shows the localized "YouAreUsingVPN" text
        /// through the dialog service.
        /// </summary>
        public MvxCommand ShowAlertCommand
        {
            get
            {
                if (showAlertCommand == null)
                {
                    showAlertCommand = new MvxCommand(() =>
                    {
                        DialogService.ShowAlertDialog(LocalizationService.GetString("YouAreUsingVPN"));
                    });
                }
                return showAlertCommand;
            }
        }

        #endregion

        #region Constructors

        public ProfileViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService, 
            ISharedDataService sharedDataService, 
            ILocalizationService localizationService,
            IApiService apiService,
            IMessageService messageService,
            IDialogService dialogService)
            : base(logProvider, navigationService, sharedDataService)
        {
            LocalizationService = localizationService;
            ApiService = apiService;
            MessageService = messageService;
            DialogService = dialogService;

            // Set before any load starts, so the fields show the updating text until
            // LoadProfileInfoAsync succeeds.
            EditablePlaceholder = LocalizationService.GetString("ProfileEntryPlaceholderUpdating");
        }

        #endregion

        #region Overrides

        public override async Task Initialize()
        {
            await base.Initialize();

            // start getting data from internet
            await LoadProfileInfoAsync().ConfigureAwait(false);
        }

        #endregion

        #region Workers

        /// <summary>
        /// Runs the request inside Task.Run and returns true only when the response carries a
        /// ProfileInfoViewDTO. Any other response shows the server's reason as a short toast, or a
        /// generic localized message as a long toast when no reason is given. Exceptions show the
        /// unknown-error toast and yield false.
        /// </summary>
        protected async Task<bool> LoadProfileInfoAsync()
        {
            return await Task.Run(async () =>
            {
                try
                {
                    var apiResponse = await ApiService.GetProfileInfoAsync().ConfigureAwait(false);
                    // The type pattern also rejects a null Value, so a missing body takes the
                    // error path.
                    if (apiResponse.Value is ProfileInfoViewDTO profileInfo)
                    {
                        SharedData.UserName = profileInfo.Username;
                        SharedData.Email = profileInfo.Email;
                        SharedData.Country = profileInfo.Country;
                        SharedData.ReferrerName = profileInfo.ReferrerName;

                        // Stored before the bound properties are set, so later comparisons use the
                        // server's values rather than user edits.
                        receivedProfile = profileInfo;

                        UserName = profileInfo.Username;
                        ReferrerName = profileInfo.ReferrerName;

                        // This only ever switches the flag on; a profile that has a referrer
                        // leaves it at its previous value, false on first load.
                        if (String.IsNullOrEmpty(profileInfo.ReferrerName))
                        {
                            IsNeedInputReferrer = true;
                        }
                        EditablePlaceholder = "";
                        return true;
                    }
                    else
                    {
                        var reason = apiResponse.GetErrorReason();
                        if (!String.IsNullOrEmpty(reason))
                        {
                            MessageService.ShowToast(reason);
                        }
                        else
                        {
                            MessageService.ShowToastLong(LocalizationService.GetString("ApiErrorReceivingData"));
                        }
                    }
                }
                catch
                {
                    MessageService.ShowToastLong(LocalizationService.GetString("ApiUnknownError"));
                }
                return false;
            }).ConfigureAwait(false);
        }

        #endregion

        #region DataProperties

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value, nameof(UserName)); }
        }

        public string ReferrerName
        {
            get { return referrerName; }
            set { SetProperty(ref referrerName, value, nameof(ReferrerName)); }
        }

        public bool IsNeedInputReferrer
        {
            get { return isNeedInputReferrer; }
            set { SetProperty(ref isNeedInputReferrer, value, nameof(IsNeedInputReferrer)); }
        }

        public string EditablePlaceholder
        {
            get { return editablePlaceholder; }
            set { SetProperty(ref editablePlaceholder, value, nameof(EditablePlaceholder)); }
        }

        public IMvxCommand ChangePasswordCommand
        {
            get
            {
                if (changePasswordCommand == null)
                {
                    changePasswordCommand = new MvxCommand(() =>
                    {
                        DialogService.ShowChangePasswordDialog();
                    });
                }
                return changePasswordCommand;
            }
        }

        #endregion

        #region BackEnergy

        public override void ViewDisappearing()
        {
            try
            {
                // Nothing is sent if the profile was never received.
                if (receivedProfile is ProfileInfoViewDTO profileInfo)
                {
                    // A name counts as changed only when the values differ and at least one is
                    // non-empty. For example, a server value of null and a field value of ""
                    // differ as strings but are both empty, so no update; a server value of "abc"
                    // and a field value of "" is a change.
                    bool isChanged = UserName != profileInfo.Username 
                        && (!String.IsNullOrEmpty(profileInfo.Username) || !String.IsNullOrEmpty(UserName));

                    // A referrer is sent only when the server had none and the user entered one;
                    // otherwise null is passed in its place.
                    bool isNeedUpdateReferrer = String.IsNullOrEmpty(profileInfo.ReferrerName) && !String.IsNullOrEmpty(ReferrerName);

                    if (isChanged || isNeedUpdateReferrer)
                    {
                        // start updating
                        ApiService.UpdateProfileAsync(UserName, isNeedUpdateReferrer ? ReferrerName : null);
                        // The update task is started without being awaited, so the screen goes on
                        // leaving while the request runs, and the referrer entry is hidden
                        // immediately.
                        IsNeedInputReferrer = false;
                    }
                }
            }
            catch { }
            // The base call runs even when the comparison throws, because exceptions are caught
            // above.
            base.ViewDisappearing();
        }

        #endregion
    }
}
