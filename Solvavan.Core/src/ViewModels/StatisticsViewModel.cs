/*
 * Loads a user's earnings statistics for a chosen period and turns them into bindable data for a
 * pie chart and per-service lists of daily bars. Initialize requests the last seven days. After
 * that, PeriodChangedCommand sets the header text, toggles the period selector and reloads for the
 * chosen period. LoadStatisticAsync runs on a background task: it maps the period to a start date,
 * calls the API, and builds one pie slice and one SoundServiceItem per returned statistic item,
 * giving both the same color. While loading, and after any failure, the content is hidden and
 * EmptyText holds a localized status or the server's error reason.
 */
namespace Solvavan.Core.ViewModels
{
    using Solvavan.Core.Services;
    using Solvavan.Core.ViewModels.Base;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using PublicApi.Client;
    using PublicApi.Domain.DTOs.Statistic;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class StatisticsViewModel
        : BaseContentViewModel
    {
        /// <summary>
        /// A pie slice is a color plus an angle in degrees, filled from one item's share of the
        /// total points.
        /// </summary>
        public class StatisticsDiagram : IDiagramItem
        {
            public string ItemColor { get; set; }

            public float SizeDegrees { get; set; }
        }

        /// <summary>
        /// One row in the per-service list. Only Expanded and PeriodicalItems raise change
        /// notifications, so the other properties have to be set before the row is bound.
        /// </summary>
        public class SoundServiceItem : MvvmCross.ViewModels.MvxNotifyPropertyChanged
        {
            private bool expanded;
            private IMvxCommand expandDiagramCommand;
            private ObservableCollection<PeriodicalItem> periodicalItems;

            public SoundServiceItem()
            {
                // White is only a default; LoadStatisticAsync replaces it with the color of the
                // matching pie slice.
                this.ColorIndicator = "#ffffff";
            }

            public string DisplayName { get; set; }

            public int Percent { get; set; }

            /// <summary>
            /// Appends a percent sign to the truncated integer percent, so 33 becomes "33%".
            /// </summary>
            public string PercentString => this.Percent.ToString() + "%";

            public int EarnOnPeriod { get; set; }

            public string Icon { get; set; }

            public string ColorIndicator { get; set; }

            public bool Expanded
            {
                get => this.expanded;
                set => this.SetProperty(ref this.expanded, value);
            }

            /// <summary>
            /// The command is created on first access and then reused; each run flips Expanded,
            /// which opens or closes the row's daily bars.
            /// </summary>
            public IMvxCommand ExpandDiagramCommand
            {
                get
                {
                    if (this.expandDiagramCommand == null)
                    {
                        this.expandDiagramCommand = new MvxCommand(() =>
                        {
                            this.Expanded = !this.Expanded;
                        });
                    }
                    return this.expandDiagramCommand;
                }
            }

            public ObservableCollection<PeriodicalItem> PeriodicalItems
            {
                get => this.periodicalItems;
                set => this.SetProperty(ref this.periodicalItems, value);
            }
        }

        private string emptyText;
        private bool isVisibleContent;
        private StatisticInfoViewDTO statistic;
        private ObservableCollection<IDiagramItem> statisticsCircleDiagramItems;
        private ObservableCollection<SoundServiceItem> soundServices;
        private string periodHeaderText;
        private bool periodSelectorExpanded;
        private IMvxAsyncCommand<string> periodChangedCommand;

        protected ILocalizationService LocalizationService { get; private set; }

        protected IApiService ApiService { get; private set; }

        protected IMessageService MessageService { get; private set; }

        /// <summary>
        /// Slice colors are taken in order and wrap around, so item index 6 gets 6 % 5 = 1, the
        /// second color.
        /// </summary>
        public string[] DiagramColors =
        {
            "#9014ee",
            "#f42850",
            "#f6a93b",
            "#7ed321",
            "#4a90e2"
        };

        public StatisticsViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, ILocalizationService localizationService, IApiService apiService, IMessageService messageService)
            : base(logProvider, navigationService, sharedDataService)
        {
            this.LocalizationService = localizationService;
            this.ApiService = apiService;
            this.MessageService = messageService;

            // Matches the Last7Days period that Initialize loads first.
            this.PeriodHeaderText = this.LocalizationService.GetString("StatisticsLast7Days");
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await this.LoadStatisticAsync(PeriodType.Last7Days).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns true only when the API returned a value and the view data were rebuilt. API
        /// errors and exceptions both set EmptyText, hide the content and return false.
        /// </summary>
        protected async Task<bool> LoadStatisticAsync(PeriodType period)
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // Shows a "receiving data" text and hides the previous content while the
                    // request runs.
                    this.EmptyText = this.LocalizationService.GetString("ApiReceivingDataBegin");
                    if (this.IsVisibleContent)
                    {
                        this.IsVisibleContent = false;
                    }

                    // Start dates keep the current time of day. Most ranges count today as their
                    // first day, so Last7Days goes back 6 days to cover 7 calendar days.
                    var now = DateTime.UtcNow;
                    var startDate = now;
                    switch (period)
                    {
                        // Last24Hours passes the same instant as both start and end.
                        case PeriodType.Last24Hours:
                            startDate = now;
                            break;
                        case PeriodType.Last7Days:
                            startDate = now.AddDays(-6);
                            break;
                        case PeriodType.Last30Days:
                            startDate = now.AddDays(-29);
                            break;
                        case PeriodType.Last60Days:
                            startDate = now.AddDays(-59);
                            break;
                        case PeriodType.Last90Days:
                            startDate = now.AddDays(-89);
                            break;
                        case PeriodType.ThisMonth:
                            // Steps back to the first of the month: on day 15 it adds -14 days.
                            startDate = now.AddDays(-now.Day + 1);
                            break;
                        case PeriodType.ThisWeek:
                            // DayOfWeek counts Sunday as 0, so on a Wednesday (3) this steps back
                            // 3 days to Sunday, and on a Sunday it stays on today.
                            startDate = now.AddDays(-(int)now.DayOfWeek);
                            break;
                    }

                    var statResponse = await this.ApiService.GetStatisticAsync(startDate, now).ConfigureAwait(false);

                    if (statResponse.Value != null)
                    {
                        var statistic = statResponse.Value;
                        this.Statistic = statistic;
                        var totalPoints = statistic.TotalPoints;

                        var diagramItems = new ObservableCollection<IDiagramItem>();
                        var soundServices = new ObservableCollection<SoundServiceItem>();

                        for (int i = 0; i < statistic.StatisticItems.Count; i++)
                        {
                            var item = statistic.StatisticItems[i];
                            // Negative points count as zero, and a zero total gives every item a
                            // zero share, so this never divides by zero.
                            var percent = (totalPoints > 0 ? (item.Points > 0 ? item.Points : 0) / totalPoints : 0);
                            var diagramColor = this.DiagramColors[i % this.DiagramColors.Length];

                            // A share of 0.25 becomes a 90-degree slice here and Percent 25 below.
                            // Percent is truncated toward zero, so a share of 0.339 shows as 33.
                            diagramItems.Add(new StatisticsDiagram
                            {
                                ItemColor = diagramColor,
                                SizeDegrees = (float)(percent * 360),
                            });

                            var soundServiceItem = new SoundServiceItem()
                            {
                                DisplayName = item.Title,
                                Percent = (int)(percent * 100),
                                EarnOnPeriod = (int)item.Points,
                                ColorIndicator = diagramColor,
                            };

                            // A title that parses as a PlayerType takes its icon and display name
                            // from the shared sound service list (Enum.TryParse also accepts a
                            // numeric title). If no shared entry matches, the raw title stays and
                            // no icon is set.
                            if (Enum.TryParse(item.Title, out PlayerType player))
                            {
                                var sound = this.SharedData.SoundServiceItems.FirstOrDefault(x => x.Type == player);

                                if (sound != null)
                                {
                                    soundServiceItem.Icon = sound.Icon;
                                    soundServiceItem.DisplayName = sound.DisplayName;
                                }
                            }
                            else
                            {
                                // A title equal to the string Reformation.PlayerToString gives for
                                // Youhole is mapped to the shared Youhole entry here.
                                if (item.Title == Reformation.PlayerToString(PlayerType.Youhole))
                                {
                                    var sound = this.SharedData.SoundServiceItems.FirstOrDefault(x => x.Type == PlayerType.Youhole);

                                    if (sound != null)
                                    {
                                        soundServiceItem.Icon = sound.Icon;
                                        soundServiceItem.DisplayName = sound.DisplayName;
                                    }
                                }
                                else
                                {
                                    // Bonus and Referrals get a fixed icon and a localized name.
                                    // Any other unmatched title keeps its raw text and gets no
                                    // icon.
                                    switch (item.Title)
                                    {
                                        case "Bonus":
                                            {
                                                soundServiceItem.Icon = "vector_icon_bonus";
                                                soundServiceItem.DisplayName = this.LocalizationService.GetString("Bonus");
                                                break;
                                            }
                                        case "Referrals":
                                            {
                                                soundServiceItem.Icon = "vector_icon_referrals";
                                                soundServiceItem.DisplayName = this.LocalizationService.GetString("Referrals");
                                                break;
                                            }
                                    }
                                }
                            }

                            // Each daily entry becomes a bar whose legend is the string form of
                            // its Day and whose value is its points.
                            soundServiceItem.PeriodicalItems = new ObservableCollection<PeriodicalItem>(item.PointsPerDay.Select(x => new PeriodicalItem()
                            {
                                Legend = x.Day + "",
                                Value = (float)x.Points,
                            }).ToList());

                            soundServices.Add(soundServiceItem);
                        }

                        // The collections are assigned only after they are fully built, so
                        // bindings see one replacement per collection instead of one change per
                        // added item.
                        this.StatisticsCircleDiagramItems = diagramItems;
                        this.SoundServices = soundServices;

                        // Clearing EmptyText and showing the content marks a successful load.
                        this.EmptyText = "";
                        this.IsVisibleContent = true;
                        return true;
                    }
                    else
                    {
                        // A non-empty reason from the response is shown as it is; otherwise a
                        // generic localized error is shown.
                        var res = statResponse.GetErrorReason();
                        if (!string.IsNullOrEmpty(res))
                        {
                            this.EmptyText = res;
                        }
                        else
                        {
                            this.EmptyText = this.LocalizationService.GetString("ApiErrorReceivingData");
                        }
                        if (this.IsVisibleContent)
                        {
                            this.IsVisibleContent = false;
                        }
                    }
                }
                catch
                {
                    // Any exception, whether from the API call or from mapping the items, ends
                    // here and shows the generic unknown-error text.
                    this.EmptyText = this.LocalizationService.GetString("ApiUnknownError");
                    if (this.IsVisibleContent)
                    {
                        this.IsVisibleContent = false;
                    }
                }

                return false;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// One daily bar: a text legend and a numeric value.
        /// </summary>
        public class PeriodicalItem : IBarItem
        {
            public string Legend { get; set; }

            public float Value { get; set; }
        }

        public string EmptyText
        {
            get => this.emptyText;
            set => this.SetProperty(ref this.emptyText, value);
        }

        public bool IsVisibleContent
        {
            get => this.isVisibleContent;
            set => this.SetProperty(ref this.isVisibleContent, value);
        }

        /// <summary>
        /// The raw API result from the last successful load; a failed load leaves the previous
        /// value in place.
        /// </summary>
        public StatisticInfoViewDTO Statistic
        {
            get => this.statistic;
            set => this.SetProperty(ref this.statistic, value);
        }

        public ObservableCollection<IDiagramItem> StatisticsCircleDiagramItems
        {
            get => this.statisticsCircleDiagramItems;
            set => this.SetProperty(ref this.statisticsCircleDiagramItems, value);
        }

        public ObservableCollection<SoundServiceItem> SoundServices
        {
            get => this.soundServices;
            set => this.SetProperty(ref this.soundServices, value);
        }

        public string PeriodHeaderText
        {
            get => this.periodHeaderText;
            set => this.SetProperty(ref this.periodHeaderText, value);
        }

        public bool PeriodSelectorExpanded
        {
            get => this.periodSelectorExpanded;
            set => this.SetProperty(ref this.periodSelectorExpanded, value);
        }

        /// <summary>
        /// Takes the name of a PeriodType as a string; the command is created once and reused.
        /// </summary>
        public IMvxAsyncCommand<string> PeriodChangedCommand => this.periodChangedCommand ?? (this.periodChangedCommand = new MvxAsyncCommand<string>(async (period) =>
        {
            try
            {
                if (Enum.TryParse<PeriodType>(period, out var periodType))
                {
                    var title = string.Empty;

                    // Only these five periods get a header, so Last24Hours and Last90Days leave
                    // the header empty.
                    switch (periodType)
                    {
                        case PeriodType.Last30Days:
                            title = this.LocalizationService.GetString("StatisticsLast30Days");
                            break;
                        case PeriodType.Last60Days:
                            title = this.LocalizationService.GetString("StatisticsLast60Days");
                            break;
                        case PeriodType.Last7Days:
                            title = this.LocalizationService.GetString("StatisticsLast7Days");
                            break;
                        case PeriodType.ThisMonth:
                            title = this.LocalizationService.GetString("StatisticsThisMonth");
                            break;
                        case PeriodType.ThisWeek:
                            title = this.LocalizationService.GetString("StatisticsThisWeek");
                            break;
                    }

                    this.PeriodHeaderText = title;
                    // The selector is toggled before the reload starts, so choosing a period
                    // closes an open selector while the data are still loading.
                    this.PeriodSelectorExpanded = !this.PeriodSelectorExpanded;

                    await this.LoadStatisticAsync(periodType).ConfigureAwait(false);
                }
                else
                {
                    // A parameter that is not a PeriodType name only toggles the selector and
                    // loads nothing.
                    this.PeriodSelectorExpanded = !this.PeriodSelectorExpanded;
                }
            }
            catch
            {
            }
        }));

        /// <summary>
        /// What the pie chart reads from each item: a color string and an angle in degrees.
        /// </summary>
        public interface IDiagramItem
        {
            string ItemColor { get; set; }

            float SizeDegrees { get; set; }
        }

        /// <summary>
        /// What the bar lists read from each item: a legend text and a bar value.
        /// </summary>
        public interface IBarItem
        {
            string Legend { get; set; }

            float Value { get; set; }
        }
    }
}
