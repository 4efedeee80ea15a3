/*
 * Shows point-exchange plans for promoting a track, grouped by platform, and passes the chosen
 * plan on together with the track. MvvmCross calls Prepare with the track before Initialize, and
 * Initialize awaits the base setup and then LoadExchangeItems. That method fetches the tariff
 * plans, groups them by platform title into ExchangeGroup lists and reports its status through
 * EmptyText. ExchangeCommand then navigates to the track selector with the tapped plan and the
 * stored track.
 */
using MvvmCross.ViewModels;
using System;
using PublicApi.Domain.DTOs.Achievement;
using System.Threading.Tasks;
using System.Linq;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Commands;
using System.Collections.ObjectModel;
using Solvavan.Core.Services;
using PublicApi.Domain.DTOs.Music;
using PublicApi.Domain.DTOs.PromoteTariffPlan;
using System.Collections.Generic;

namespace Solvavan.Core.ViewModels
{
    public class ExchangePointsViewModel : BaseContentViewModel<ArtistStreamedTrackDTO>
    {
        #region viewmodelpreparation

        /// <summary>
        /// Track received in Prepare and forwarded unchanged by ExchangeCommand.
        /// </summary>
        ArtistStreamedTrackDTO choosedTrack;

        protected ILocalizationService LocalizationService { get; set; }
        protected IApiService ApiService { get; private set; }
        protected IMessageService MessageService { get; private set; }

        public ExchangePointsViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            ISharedDataService sharedDataService,
            ILocalizationService localizationService,
            IApiService apiService,
            IMessageService messageService)
            : base(logProvider, navigationService, sharedDataService)
        {
            this.LocalizationService = localizationService;
            this.ApiService = apiService;
            this.MessageService = messageService;
            // Starts as an empty collection, so bindings have a non-null source before loading
            // finishes.
            ExchangeItems = new ObservableCollection<ExchangeGroup>();
        }
        public override async Task Initialize()
        {
            await base.Initialize();
            await LoadExchangeItems().ConfigureAwait(false);
        }
        public override void Prepare(ArtistStreamedTrackDTO track)
        {
            choosedTrack = track;
        }
        #endregion

        #region bindingfields

        /// <summary>
        /// Status text for the list. It holds the loading text while the request runs, an error
        /// text on failure, and an empty string when the server returns no plans. After a
        /// successful non-empty load it keeps the loading text.
        /// </summary>
        string emptyText;
        public string EmptyText
        {
            get { return emptyText; }
            set { SetProperty(ref emptyText, value); }
        }

        public ObservableCollection<ExchangeGroup> exchangeItems;
        public ObservableCollection<ExchangeGroup> ExchangeItems
        {
            get { return exchangeItems; }
            set { SetProperty(ref exchangeItems, value); }
        }

        #endregion

        #region loadsection

        protected async Task LoadExchangeItems()
        {
            EmptyText = LocalizationService.GetString("ApiReceivingDataBegin");

            // An exception inside the request shows the unknown-error text and leaves
            // ExchangeItems unchanged.
            await Task.Run(async () =>
            {
                try
                {
                    var itemsResp = await ApiService.GetPromoteTariffPlans();
                    if (itemsResp.Success())
                    {
                        // GroupBy keeps the order in which platforms first appear and the order of
                        // plans within each group. Plans A (P1), B (P2) and C (P1) give group P1
                        // [A, C] followed by group P2 [B].
                        var items = itemsResp.Value.GroupBy(i => i.PlatformTitle)
                            .Select(group => new ExchangeGroup(group.Key, group.ToList())).ToList();
                        // The collection is replaced rather than filled, so the view sees a single
                        // property change.
                        ExchangeItems = new ObservableCollection<ExchangeGroup>(items);

                        if (ExchangeItems.Count == 0)
                        {
                            EmptyText = "";
                        }
                    }
                    else
                    {
                        var message = itemsResp.GetErrorReason();
                        if (!string.IsNullOrEmpty(message))
                        {
                            EmptyText = message;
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
            }).ConfigureAwait(false);
        }
        #endregion

        #region bindingbuttons

        IMvxAsyncCommand<object> exchangeCommand;
        public IMvxAsyncCommand<object> ExchangeCommand
        {
            get
            {
                if (exchangeCommand == null)
                {
                    // The parameter arrives as object. The as cast yields a null Tariff when it is
                    // not a PromoteTariffPlanDTO, and navigation still goes ahead.
                    exchangeCommand = new MvxAsyncCommand<object>(async (item) =>
                    {
                        await NavigationService.Navigate<ExchangingPointsTrackSelectorViewModel, ExchangingPointsTrackSelectorViewModel.ParamData>(new ExchangingPointsTrackSelectorViewModel.ParamData()
                        {
                            Tariff = item as PromoteTariffPlanDTO,
                            Track = choosedTrack
                        });
                    });
                }
                return exchangeCommand;
            }
        }
        #endregion

        /// <summary>
        /// A list of plans that also carries its platform title, so a single object holds both a
        /// group's items and its label.
        /// </summary>
        public class ExchangeGroup : List<PromoteTariffPlanDTO>
        {
            public string Title { get; set; }
            public ExchangeGroup(string platform, List<PromoteTariffPlanDTO> items) : base(items)
            {
                Title = platform;
            }
        }
    }
}
