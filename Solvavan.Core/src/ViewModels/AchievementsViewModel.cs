/*
 * Loads the listener's level, earned achievements and bonus table from the API and turns them into
 * bindable state for the rewards screen. Initialize awaits the base setup and then
 * LoadAchievementInfo. That method runs both requests on a pool thread, fills the level, the star
 * count and the shared data, and formats bonus point amounts into localized descriptions. It also
 * marks which of a fixed set of achievement entries are earned and relabels the week's activity
 * days in the current culture. Two toggle commands flip the expanded flags of the details and
 * level panels.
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
using PublicApi.Domain.DTOs.Bonus;

namespace Solvavan.Core.ViewModels
{
    /// <summary>
    /// Its displayed state is filled once per Initialize call, through LoadAchievementInfo.
    /// </summary>
    public class AchievementsViewModel : BaseContentViewModel
    {
        /// <summary>
        /// The services are assigned once in the constructor, and the private setters mean only
        /// this class can replace them.
        /// </summary>
        protected IApiService ApiService { get; private set; }
        
        protected IMessageService MessageService { get; private set; }

        protected ILocalizationService LocalizationService { get; private set; }

        public AchievementsViewModel(IMvxLogProvider logProvider, 
            IMvxNavigationService navigationService,
            ISharedDataService sharedDataService,
            IApiService apiService,
            IMessageService messageService,
            ILocalizationService localizationService)
            : base(logProvider, navigationService, sharedDataService)
        {
            this.LocalizationService = localizationService;
            this.ApiService = apiService;
            this.MessageService = messageService;
        }

        #region bindingfields

        /// <summary>
        /// Expanded state of the details panel, changed here only through ExpandDetailsCommand.
        /// SetProperty raises a change notification only when the new value differs from the stored
        /// one.
        /// </summary>
        bool detailsExpanded;
        public bool DetailsExpanded
        {
            get { return detailsExpanded; }
            set { SetProperty(ref detailsExpanded, value); }
        }


        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance. The lambda contains no await and completes synchronously. Each execution
        /// inverts the flag, so two taps bring it back to its starting value.
        /// </summary>
        IMvxAsyncCommand expandDetailsCommand;
        public IMvxAsyncCommand ExpandDetailsCommand
        {
            get
            {
                if (expandDetailsCommand == null)
                {
                    expandDetailsCommand = new MvxAsyncCommand(async () =>
                    {
                        DetailsExpanded = !DetailsExpanded;
                    });
                }
                return expandDetailsCommand;
            }
        }

        bool levelExpanded;
        public bool LevelExpanded
        {
            get { return levelExpanded; }
            set { SetProperty(ref levelExpanded, value); }
        }


        /// <summary>
        /// Uses the same lazy, cached pattern as ExpandDetailsCommand, but toggles LevelExpanded.
        /// </summary>
        IMvxAsyncCommand levelExpandedCommand;
        public IMvxAsyncCommand LevelExpandedCommand
        {
            get
            {
                if (levelExpandedCommand == null)
                {
                    levelExpandedCommand = new MvxAsyncCommand(async () =>
                    {
                        LevelExpanded = !LevelExpanded;
                    });
                }
                return levelExpandedCommand;
            }
        }

        /// <summary>
        /// Filled from a localized template with two placeholders, the daily and the weekly
        /// activity bonus points. It first receives underscores and keeps them if either bonus is
        /// missing from the bonus list.
        /// </summary>
        string weekActivityDescriptionText;
        public string WeekActivityDescriptionText
        {
            get { return weekActivityDescriptionText; }
            set { SetProperty(ref weekActivityDescriptionText, value); }
        }

        /// <summary>
        /// Starts empty and is set only when the server reports a positive point count for the next
        /// level; otherwise it keeps its previous value.
        /// </summary>
        string pointsToNextLevel = "";
        public string PointsToNextLevel
        {
            get { return pointsToNextLevel; }
            set { SetProperty(ref pointsToNextLevel, value); }
        }

        /// <summary>
        /// Level number copied from the achievements response; the same value is also written to
        /// SharedData.
        /// </summary>
        int countLevel;
        public int CountLevel
        {
            get { return countLevel; }
            set { SetProperty(ref countLevel, value); }
        }

        /// <summary>
        /// Counts every achievement entry the server returned, not just the items matched in
        /// AchievementItems, so the two numbers can differ.
        /// </summary>
        public int countStars = 0;
        public int CountStars
        {
            get { return countStars; }
            set { SetProperty(ref countStars, value); }
        }

        /// <summary>
        /// The current week's day entries. They are published only when the server sends exactly
        /// seven, and their Day strings are replaced with localized abbreviations first.
        /// </summary>
        ObservableCollection<DayActivityDTO> activityItems;
        public ObservableCollection<DayActivityDTO> ActivityItems
        {
            get { return activityItems; }
            set { SetProperty(ref activityItems, value); }
        }

        /// <summary>
        /// Built in LoadAchievementInfo and always replaced as a whole rather than edited in place,
        /// so a view rebinds on the property change.
        /// </summary>
        ObservableCollection<AchievementItem> achievementItems;
        public ObservableCollection<AchievementItem> AchievementItems
        {
            get { return achievementItems; }
            set { SetProperty(ref achievementItems, value); }
        }
        #endregion

        #region InitSection

        /// <summary>
        /// The result of LoadAchievementInfo is not inspected here. Success and failure both let
        /// initialization finish normally, with failures already reported by toast inside the load.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            await LoadAchievementInfo().ConfigureAwait(false);
        }

        #endregion

        #region loadSection

        /// <summary>
        /// Returns true only when both the achievements request and the bonus request succeed with
        /// non-null values. An API failure or any exception shows a toast and returns false. The
        /// work runs inside Task.Run, so the properties are assigned off the caller's thread.
        /// </summary>
        protected async Task<bool> LoadAchievementInfo()
        {
            return await Task.Run(async () =>
            {
                try
                {
                    // Reset before the requests: underscores fill both placeholders and the
                    // achievement list is emptied, so a failed load shows placeholders and no
                    // items rather than earlier data.
                    WeekActivityDescriptionText = string.Format(LocalizationService.GetString("AchievementsActivityDescription"), "_", "_");
                    AchievementItems = new ObservableCollection<AchievementItem>();

                    // The two requests run one after the other; the bonus request starts only once
                    // the achievements response has arrived.
                    var response = await ApiService.GetAchievementsInfoAsync().ConfigureAwait(false);
                    var bonusResponse = await ApiService.GetBonusInfoAsync().ConfigureAwait(false);

                    // Both responses are required, because earned status comes from the first and
                    // point amounts come from the second.
                    if (response.Success() && response.Value != null && bonusResponse.Success() && bonusResponse.Value != null)
                    {

                        var data = response.Value;

                        CountLevel = data.Level;
                        // Counts every returned achievement, including system names that are not
                        // in the fixed list built below.
                        CountStars = data.Achievements.Count;

                        // SharedData receives the same values, so code that holds the shared
                        // service can read them without another request.
                        SharedData.Level = data.Level;
                        SharedData.AchievementsCount = data.Achievements.Count;

                        // Bonus entries are found by exact name, and if a name repeats the first
                        // match wins.
                        var dayActivity = bonusResponse.Value.FirstOrDefault(e => e.BonusName == "DayActivityBonus");
                        var weekActivity = bonusResponse.Value.FirstOrDefault(e => e.BonusName == "WeekActivityBonus");

                        if (dayActivity != null && weekActivity != null)
                        {
                            // Points are truncated to an integer and then formatted with the
                            // current culture's group separators. For example, 1500.7 becomes 1500
                            // and prints as 1,500 under an English culture.
                            string dayPoints = ((int)dayActivity.Points).ToString("N0", LocalizationService.CurrentCulture);
                            string weekPoints = ((int)weekActivity.Points).ToString("N0", LocalizationService.CurrentCulture);

                            WeekActivityDescriptionText = string.Format(LocalizationService.GetString("AchievementsActivityDescription"), dayPoints, weekPoints);
                        }

                        // A null or non-positive value leaves PointsToNextLevel untouched. For 250
                        // points, F0 gives 250, and the text becomes the next-level label, a
                        // space, 250, a space and the points label.
                        if (data.PointsForNextLevel != null && data.PointsForNextLevel > 0)
                        {
                            PointsToNextLevel = LocalizationService.GetString("AchievementsNextLevel") + " " + (data.PointsForNextLevel?.ToString("F0") ?? "-") + " " + LocalizationService.GetString("AchievementsPoints");
                        }

                        // Each entry's SourceEnabled is the system name used both to match an
                        // earned achievement and to find its bonus. Description and
                        // DescriptionAchieved start as localized templates whose first placeholder
                        // receives the bonus points. Name is always Heart here.
                        ObservableCollection<AchievementItem> items = new ObservableCollection<AchievementItem>()
                        {
                            //level achievements
                            new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_1",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus1"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus1") },
                            new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_2",
                                DescriptionAchieved =LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus2"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus2") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_3",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus3"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus3") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_4",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus4"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus4") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_5",
                                DescriptionAchieved =LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus5"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus5") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_6",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus6"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus6") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_7",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus7"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus7") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_8",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus8"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus8") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_9",
                                DescriptionAchieved =LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus9"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus9") },
                                                        new AchievementItem() { Name="Heart", SourceEnabled="LevelBonus_10",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedLevelBonus10"),
                                Description = LocalizationService.GetString("AchievementsDescriptionLevelBonus10") },

                            //withdrawal achievements
                            new AchievementItem() { Name="Heart", SourceEnabled="WithdrawalBonus_1",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedConversionBonus1"),
                                Description = LocalizationService.GetString("AchievementsDescriptionConversionBonus1") },
                            new AchievementItem() { Name="Heart", SourceEnabled="WithdrawalBonus_3",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedConversionBonus50000"),
                                Description = LocalizationService.GetString("AchievementsDescriptionConversionBonus50000") },
                            new AchievementItem() { Name="Heart", SourceEnabled="WithdrawalBonus_5",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedConversionBonus100000"),
                                Description = LocalizationService.GetString("AchievementsDescriptionConversionBonus100000") },
                            new AchievementItem() { Name="Heart", SourceEnabled="WithdrawalBonus_10",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedConversionBonus200000"),
                                Description = LocalizationService.GetString("AchievementsDescriptionConversionBonus200000") },
                            new AchievementItem() { Name="Heart", SourceEnabled="WithdrawalBonus_20",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedConversionBonus500000"),
                                Description = LocalizationService.GetString("AchievementsDescriptionConversionBonus500000") },

                            //activity achievements
                            new AchievementItem() { Name="Heart", SourceEnabled="ActivityBonus_3",
                                DescriptionAchieved =  LocalizationService.GetString("AchievementsDescriptionAchievedActivityBonus3"),
                                Description = LocalizationService.GetString("AchievementsDescriptionActivityBonus3") },
                            new AchievementItem() { Name="Heart", SourceEnabled="ActivityBonus_7",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedActivityBonus7"),
                                Description = LocalizationService.GetString("AchievementsDescriptionActivityBonus7") },
                            new AchievementItem() { Name="Heart", SourceEnabled="ActivityBonus_10",
                                DescriptionAchieved =  LocalizationService.GetString("AchievementsDescriptionAchievedActivityBonus10"),
                                Description = LocalizationService.GetString("AchievementsDescriptionActivityBonus10") },
                            new AchievementItem() { Name="Heart", SourceEnabled="ActivityBonus_14",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedActivityBonus14"),
                                Description = LocalizationService.GetString("AchievementsDescriptionActivityBonus14") },
                            new AchievementItem() { Name="Heart", SourceEnabled="ActivityBonus_30",
                                DescriptionAchieved = LocalizationService.GetString("AchievementsDescriptionAchievedActivityBonus30"),
                                Description = LocalizationService.GetString("AchievementsDescriptionActivityBonus30") },
                        };

                        // The descriptions are finished before the list is published, because
                        // AchievementItem raises change notification only for Status; text edited
                        // later would not reach a bound view.
                        foreach (var achievementItem in items)
                        {
                            // An item counts as earned when any returned achievement has the same
                            // system name, and repeated matches change nothing further.
                            if (data.Achievements.Any(e => e.SystemName == achievementItem.SourceEnabled))
                            {
                                achievementItem.Status = true;
                            }

                            // Without a matching bonus entry, both texts stay as the raw localized
                            // strings.
                            var value = bonusResponse.Value.FirstOrDefault(e => e.BonusName == achievementItem.SourceEnabled);
                            if (value != null)
                            {
                                string gained = ((int)value.Points).ToString("N0", LocalizationService.CurrentCulture);
                                // The same truncated, culture-formatted amount goes into both
                                // texts, so the earned and unearned wording show the same number.
                                achievementItem.Description = string.Format(achievementItem.Description, gained);

                                achievementItem.DescriptionAchieved = string.Format(achievementItem.DescriptionAchieved, gained);
                            }
                        }

                        AchievementItems = items;

                        // Any other count, null included, leaves ActivityItems at its previous
                        // value, which is null before the first successful load.
                        if (data.CurrentWeekActivity != null && data.CurrentWeekActivity.Count == 7)
                        {
                            try
                            {
                                // Reference date for the day labels. Each weekday is turned into a
                                // real date relative to it, so the culture can supply that date's
                                // abbreviated name.
                                var baseMonday = new DateTime(2019, 10, 21);

                                foreach (var day in data.CurrentWeekActivity)
                                {
                                    // An unrecognized Day value leaves save false and the entry
                                    // keeps its text as received.
                                    var offset = DayOfWeek.Sunday;
                                    var save = false;
                                    switch (day.Day)
                                    {
                                        case "Mon":
                                            offset = DayOfWeek.Monday;
                                            save = true;
                                            break;
                                        case "Tue":
                                            offset = DayOfWeek.Tuesday;
                                            save = true;
                                            break;
                                        case "Wed":
                                            offset = DayOfWeek.Wednesday;
                                            save = true;
                                            break;
                                        case "Thu":
                                            offset = DayOfWeek.Thursday;
                                            save = true;
                                            break;

                                        case "Fri":
                                            offset = DayOfWeek.Friday;
                                            save = true;
                                            break;
                                        case "Sat":
                                            offset = DayOfWeek.Saturday;
                                            save = true;
                                            break;
                                        case "Sun":
                                            offset = DayOfWeek.Sunday;
                                            save = true;
                                            break;
                                    }

                                    if (save)
                                    {
                                        // DayOfWeek numbers Sunday as 0 and Saturday as 6. So
                                        // Monday maps to the reference date itself, Tuesday to one
                                        // day later, Saturday to five days later and Sunday to the
                                        // day before.
                                        var date = baseMonday.AddDays((int)offset - 1);
                                        // The ddd format gives the abbreviated weekday name of
                                        // that date in the current culture, and the DTO is changed
                                        // in place.
                                        day.Day = date.ToString("ddd", LocalizationService.CurrentCulture);

                                        // For cultures whose name starts with pt, an abbreviation
                                        // longer than three characters is cut to its first three;
                                        // a four-character abbreviation, for example, loses its
                                        // last character.
                                        if(LocalizationService.CurrentCulture.Name.StartsWith("pt") && day.Day.Length > 3)
                                        {
                                            day.Day = day.Day.Substring(0, 3);
                                        }
                                    }
                                    
                                }
                            }
                            catch { }
                            // Reached even when relabeling throws, since the empty catch only ends
                            // the loop; entries not yet processed keep their original Day text.
                            ActivityItems = new ObservableCollection<DayActivityDTO>(data.CurrentWeekActivity);
                        }

                        return true;
                    }
                    else
                    {
                        // The reason is read from the achievements response only, even when that
                        // call succeeded and the bonus call failed. An empty reason falls back to
                        // the long generic toast.
                        var message = response.GetErrorReason();
                        if (!string.IsNullOrEmpty(message))
                        {
                            MessageService.ShowToast(message);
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
                // Reached on an API failure and on any exception; an exception shows the
                // unknown-error toast.
                return false;
            }).ConfigureAwait(false);
        }
        #endregion

        /// <summary>
        /// One row of the achievement list. Only Status raises change notification; the other
        /// properties are plain and are set before the list is published.
        /// </summary>
        public class AchievementItem : MvxNotifyPropertyChanged
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string DescriptionAchieved { get; set; }

            bool status;
            public bool Status
            {
                get { return status; }
                set { SetProperty(ref status, value); }
            }

            public string SourceEnabled { get; set; }
        }
    }
}
