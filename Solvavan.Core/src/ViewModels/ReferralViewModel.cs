/*
 * Loads the user's referral code, share link, referred users and the bonus amounts behind the
 * referral rules, then lets the user copy the code or share the link. LoadReferralInfo awaits the
 * referral request and then the bonus request. It fills the bound properties only when both
 * succeed with values, and shows a toast otherwise. The copy and share commands do nothing while
 * ReferralCode or ReferralLink is empty, so they have no effect before loading finishes or after
 * it fails.
 */
using System;
using System.Text;
using MvvmCross.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using System.Linq;
using PublicApi.Client;
using PublicApi.Domain.DTOs.Referral;
using PublicApi.Domain.DTOs.Bonus;

namespace Solvavan.Core.ViewModels
{
    public class ReferralViewModel : BaseContentViewModel
    {
        #region Backing Fields

        /// <summary>
        /// Rules text with the bonus amounts filled in. It stays null if either named bonus entry
        /// is missing.
        /// </summary>
        private string referralRulesDescriptionText;

        private string referralCode;

        private string referralLink;

        private ObservableCollection<ReferralUserDTO> referralItems;

        private IMvxCommand copyReferralCodeCommand;

        private IMvxCommand shareReferralLinkCommand;

        #endregion

        #region Properties

        protected ILocalizationService LocalizationService { get; set; }

        protected IApiService ApiService { get; private set; }

        protected IMessageService MessageService { get; private set; }

        protected IJobService JobService { get; private set; }

        #endregion

        #region Constructors

        public ReferralViewModel(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService, 
            ISharedDataService sharedDataService,
            ILocalizationService localizationService,
            IApiService apiService,
            IMessageService messageService,
            IJobService jobService
            )
            : base(logProvider, navigationService, sharedDataService)
        {
            LocalizationService = localizationService;
            ApiService = apiService;
            MessageService = messageService;
            JobService = jobService;
        }

        #endregion

        #region Overrides

        public override async Task Initialize()
        {
            await base.Initialize();

            // start getting data from internet
            await LoadReferralInfo().ConfigureAwait(false);
        }

        #endregion

        #region Workers

        /// <summary>
        /// Runs inside Task.Run and returns true only after the code, link and users are set.
        /// Exceptions, such as one from a null ReferralUsers list in the loop, are caught, show
        /// the unknown-error toast and return false.
        /// </summary>
        protected async Task<bool> LoadReferralInfo()
        {
            return await Task.Run(async () =>
            {
                try
                {
                    var referralResponse = await ApiService.GetReferralInfoAsync().ConfigureAwait(false);
                    // The bonus request starts only after the referral request finishes, and both
                    // must succeed before anything is shown.
                    var bonusResponse = await ApiService.GetBonusInfoAsync().ConfigureAwait(false);

                    if (referralResponse.Success() && referralResponse.Value != null
                        && bonusResponse.Success() && bonusResponse.Value != null)
                    {
                        var receivedData = referralResponse.Value;
                        // Bonuses are found by exact name. The entry named "ReferrerBonus"
                        // supplies the amount shown for the friend, and "ReferrerSecondLevelBonus"
                        // supplies the amount shown for the referrer. FirstOrDefault takes the
                        // first match and gives null when there is none.
                        var refereeBonus = bonusResponse.Value.FirstOrDefault(e => e.BonusName == "ReferrerBonus");
                        var refererBonus = bonusResponse.Value.FirstOrDefault(e => e.BonusName == "ReferrerSecondLevelBonus");
                        if (refereeBonus != null && refererBonus != null)
                        {
                            // Each amount is cast to int and formatted with "N0" in the current
                            // culture, so grouping follows the locale and no decimals appear. For
                            // example, 1500 and 500 become "1,500" and "500" under en-US, with a
                            // sum of "2,000". The format string receives the sum first, then the
                            // friend's amount, then the referrer's.
                            var pointsForFriend = ((int)refereeBonus.Points).ToString("N0", LocalizationService.CurrentCulture);
                            var pointsForReferrer = ((int)refererBonus.Points).ToString("N0", LocalizationService.CurrentCulture);
                            var pointsSum = ((int)refereeBonus.Points + (int)refererBonus.Points).ToString("N0", LocalizationService.CurrentCulture);

                            ReferralRulesDescriptionText = String.Format(
                            LocalizationService.GetString("ReferralLabelReferalRulesAbout"),
                            pointsSum, pointsForFriend, pointsForReferrer);
                        }


                        #region Main data

                        // Set even when the rules text could not be built, since only that text
                        // depends on the bonuses.
                        ReferralCode = receivedData.ReferralCode;
                        ReferralLink = receivedData.ReferralLink;

                        #endregion

                        #region User data

                        // Each user is given the current culture before the collection is built,
                        // so every item carries the culture the screen uses.
                        foreach (var item in receivedData.ReferralUsers)
                        {
                            item.CurrentCulture = LocalizationService.CurrentCulture;
                        }
                        ReferralItems = new ObservableCollection<ReferralUserDTO>(receivedData.ReferralUsers);
                        #endregion
                        return true;
                    }
                    else
                    {
                        // The reason is read from the referral response only; a failing bonus
                        // response adds no reason of its own.
                        var reason = referralResponse.GetErrorReason();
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

        public string ReferralRulesDescriptionText
        {
            get { return referralRulesDescriptionText; }
            set { SetProperty(ref referralRulesDescriptionText, value, nameof(ReferralRulesDescriptionText)); }
        }

        public string ReferralCode
        {
            get { return referralCode; }
            set { SetProperty(ref referralCode, value, nameof(ReferralCode)); }
        }

        public string ReferralLink
        {
            get { return referralLink; }
            set { SetProperty(ref referralLink, value, nameof(ReferralLink)); }
        }

        public ObservableCollection<ReferralUserDTO> ReferralItems
        {
            get { return referralItems; }
            set { SetProperty(ref referralItems, value, nameof(ReferralItems)); }
        }

        public IMvxCommand CopyReferralCodeCommand
        {
            get
            {
                if (copyReferralCodeCommand == null)
                {
                    copyReferralCodeCommand = new MvxCommand(() =>
                    {
                        // Nothing is copied while the code is null or empty.
                        if (!String.IsNullOrEmpty(ReferralCode))
                        {
                            JobService.CopyToClipboard("ReferralCode", ReferralCode);
                        }
                    });
                }
                return copyReferralCodeCommand;
            }
        }

        public IMvxCommand ShareReferralLinkCommand
        {
            get
            {
                if (shareReferralLinkCommand == null)
                {
                    shareReferralLinkCommand = new MvxCommand(() =>
                    {
                        if (!String.IsNullOrEmpty(ReferralLink))
                        {
                            // Shares with "#MusicEarns" as the first argument and a body made of
                            // the localized text, a space, a newline and the link.
                            JobService.Share("#MusicEarns", LocalizationService.GetString("ShareBodyText") + " \n" + ReferralLink);
                        }
                    });
                }
                return shareReferralLinkCommand;
            }
        }

        #endregion
    }
}
