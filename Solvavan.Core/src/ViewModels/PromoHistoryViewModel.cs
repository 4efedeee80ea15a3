/*
 * Fetches the user's promotion campaigns when the screen initializes and shows them as a list,
 * with EmptyText carrying loading, empty or error messages. LoadPromoHistoryItems sets EmptyText
 * to a loading message and calls the API. It then either wraps each campaign in
 * PromoteCampaignDTO_UI or replaces EmptyText with a "no history" or error message. The wrapper
 * copies the campaign's fields and adds a status line built from localized texts and the current
 * culture, so the list can bind to it directly.
 */
using MvvmCross.Logging;
using MvvmCross.Navigation;
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using MvvmCross.Commands;
using System.Collections.ObjectModel;

using Solvavan.Core.ViewModels.Base;
using PublicApi.Client;
using Solvavan.Core.Services;

namespace Solvavan.Core.ViewModels
{
    public class PromoHistoryViewModel : BaseContentViewModel
    {
        #region Backing fields

        /// <summary>
        /// Message shown in place of the list. It is set when loading begins and replaced when the
        /// result is empty or the request fails.
        /// </summary>
        private string emptyText;

        #endregion

        #region Properties

        protected ILocalizationService LocalizationService { get; private set; }

        protected IApiService ApiService { get; private set; }

        protected IMessageService MessageService { get; private set; }

        public ObservableCollection<PublicApi.Domain.DTOs.Music.PromoteCampaignDTO> promoHistoryItems;

        #endregion

        #region Constructors

        public PromoHistoryViewModel(
            IMvxLogProvider logProvider, 
            IMvxNavigationService navigationService, 
            ISharedDataService sharedDataService,
            ILocalizationService localizationService,
            IApiService apiService,
            IMessageService messageService
            )
            : base(logProvider, navigationService, sharedDataService)
        {
            LocalizationService = localizationService;
            ApiService = apiService;
            MessageService = messageService;
        }

        #endregion

        #region Overrides

        public override async Task Initialize()
        {
            await base.Initialize();

            // start getting data from internet
            await LoadPromoHistoryItems();
        }

        #endregion

        #region Workers

        protected async Task LoadPromoHistoryItems()
        {
            // The whole load runs inside Task.Run, and its body catches every exception. A request
            // that throws therefore shows the unknown-error text and leaves the list unchanged.
            await Task.Run(async () =>
            {
                try
                {
                    EmptyText = LocalizationService.GetString("ApiReceivingDataBegin");
                    var apiResponse = await ApiService.GetPromoteCampaigns();

                    if (apiResponse.Success())
                    {
                        // Items are built only when at least one campaign came back. A zero count
                        // shows the localized no-history text and keeps PromoHistoryItems at its
                        // previous value, which is null on first load.
                        if (apiResponse.Value.Count > 0)
                        {
                            var preparedList = new List<PromoteCampaignDTO_UI>();
                            foreach (var item in apiResponse.Value)
                            {
                                // The localized status texts and the culture are looked up for
                                // each item and stored in it, so StatusFormatted can be computed
                                // later without the localization service.
                                preparedList.Add(new PromoteCampaignDTO_UI(
                                    item, 
                                    LocalizationService.GetString("PromoHistoryStatusCompleted"),
                                    LocalizationService.GetString("PromoHistoryStatusInProgress"),
                                    LocalizationService.CurrentCulture));
                            }

                            // The collection is typed as the base DTO but holds the wrapper
                            // objects, so each element's runtime type still carries
                            // StatusFormatted.
                            PromoHistoryItems =
                                new ObservableCollection<PublicApi.Domain.DTOs.Music.PromoteCampaignDTO>(preparedList);
                        }
                        else
                        {
                            EmptyText = LocalizationService.GetString("PromoHistoryNoHistoryYet");
                        }
                        return;
                    }
                    else
                    {
                        // The server's reason is preferred; the generic localized text is used
                        // only when the reason is null or empty.
                        var reason = apiResponse.GetErrorReason();
                        if (!String.IsNullOrEmpty(reason))
                        {
                            EmptyText = reason;
                        }
                        else
                        {
                            EmptyText = LocalizationService.GetString("ApiCantDownloadData");
                        }
                    }
                }
                catch
                {
                    EmptyText = LocalizationService.GetString("ApiUnknownError");
                }
            });
        }

        #endregion

        #region DataProperties

        public string EmptyText
        {
            get { return emptyText; }
            set
            {
                SetProperty(ref emptyText, value, nameof(EmptyText));
            }
        }

        public ObservableCollection<PublicApi.Domain.DTOs.Music.PromoteCampaignDTO> PromoHistoryItems
        {
            get
            {
                return this.promoHistoryItems;
            }
            set
            {
                SetProperty(ref promoHistoryItems, value, nameof(PromoHistoryItems));
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Copies eleven fields one by one from the received campaign. A field that is not copied
        /// here keeps its default value in the wrapper.
        /// </summary>
        public class PromoteCampaignDTO_UI : PublicApi.Domain.DTOs.Music.PromoteCampaignDTO
        {
            private string statusCompleteText;
            private string statusInProgressText;

            public PromoteCampaignDTO_UI(
                PublicApi.Domain.DTOs.Music.PromoteCampaignDTO parent,
                string statusComplete,
                string statusInProgress,
                System.Globalization.CultureInfo culture)
            {
                Id = parent.Id;
                CreatedUtcDate = parent.CreatedUtcDate;
                TrackTitle = parent.TrackTitle;
                Artist = parent.Artist;
                AlbumTitle = parent.AlbumTitle;
                PlatformTitle = parent.PlatformTitle;
                Status = parent.Status;
                LastUpdateUtcDate = parent.LastUpdateUtcDate;
                CurrentListeningCount = parent.CurrentListeningCount;
                PointsUsed = parent.PointsUsed;
                ImageUrl = parent.ImageUrl;

                statusCompleteText = statusComplete;
                statusInProgressText = statusInProgress;
                CurrentCulture = culture;
            }

            public System.Globalization.CultureInfo CurrentCulture { get; set; }

            /// <summary>
            /// Maps Status to display text. "progress" and any unrecognized value give the
            /// in-progress text. "finished" gives the completed text, a space, and
            /// LastUpdateUtcDate written in the culture's short date pattern. Any exception, such
            /// as one from a null CurrentCulture, yields an empty string.
            /// </summary>
            public string StatusFormatted
            {
                get
                {
                    string result = "";
                    try
                    {
                        switch (Status)
                        {
                            case "progress":
                                result = statusInProgressText;
                                break;
                            case "finished":
                                result = statusCompleteText + " " + LastUpdateUtcDate.ToString(CurrentCulture.DateTimeFormat.ShortDatePattern, CurrentCulture);
                                break;
                            default:
                                result = statusInProgressText;
                                break;
                        }
                    }
                    catch
                    {
                        result = "";
                    }
                    return result;
                }

            }
        }

        #endregion

    }
}
