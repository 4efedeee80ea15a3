/*
 * Loads the leaderboard of a chosen period from the backend and exposes its three lists as
 * bindable collections. Initialize shows the ThisMonth board. PeriodChangedCommand loads the
 * board for whichever period the view selects; a failed load shows the server's reason as a toast
 * and leaves the lists as they were. Each rebuild makes fresh User rows and appends the answer's
 * CurrentUser to any list that has no row flagged IsCurrentUser. It then sets ShowCongratulations
 * and hides row separators before publishing the lists through the three collection properties.
 */
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Solvavan.Core.Services;
using Solvavan.Core.Model;
using Solvavan.Core.ViewModels.Base;
using PublicApi.Domain.DTOs.Leaderboard;

namespace Solvavan.Core.ViewModels
{
    public class LeaderboardViewModel : BaseContentViewModel
    {
        private bool showCongratulations;
        private bool showUsersRank;
        private IMvxAsyncCommand<int> periodChangedCommand;
        private User currentUser;
        /// <summary>
        /// These are the backing fields for the Region, Country and AllCountries properties.
        /// ShowLeaderboard declares locals with the same names, so inside that method the fields
        /// are reached only through the properties.
        /// </summary>
        public MvxObservableCollection<User> region;
        public MvxObservableCollection<User> country;
        public MvxObservableCollection<User> all;

        protected ILocalizationService LocalizationService { get; private set; }

        protected IApiService ApiService { get; private set; }

        protected IMessageService MessageService { get; private set; }

        public LeaderboardViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService, IJobService jobService,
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
            await ShowLeaderboard(LeaderboardType.ThisMonth);
        }
        public bool ShowCongratulations
        {
            get { return showCongratulations; }
            set { SetProperty(ref showCongratulations, value); }
        }
        public bool ShowUsersRank
        {
            get { return showUsersRank; }
            set { SetProperty(ref showUsersRank, value); }
        }
        
        public IMvxAsyncCommand<int> PeriodChangedCommand => periodChangedCommand
                ?? (periodChangedCommand = new MvxAsyncCommand<int>(
                     async (int period) =>
                     {
                         // The integer from the view is cast straight to LeaderboardType, so the
                         // view must send the enum's numeric values.
                         await ShowLeaderboard((LeaderboardType)period);
                     }));

        public User CurrentUser
        {
            get { return currentUser; }
            set { SetProperty(ref currentUser, value); }
        }

        private async Task ShowLeaderboard(LeaderboardType selectedPeriod)
        {
            var response = await ApiService.GetLeaderboardAsync(selectedPeriod);
            if (!response.Success())
            {
                var reason = response.GetErrorReason();
                if (!String.IsNullOrEmpty(reason))
                    MessageService.ShowToast(reason);
                else
                    MessageService.ShowToastLong(LocalizationService.GetString("ApiErrorReceivingData"));
                return;
            }

            // The answer's own row is appended to each list that does not hold it, so the same
            // object may stand in all three lists.
            CurrentUser = ToUser(response.Value.CurrentUser);
            var all = new MvxObservableCollection<User>(response.Value.AllCountries.Select(ToUser));
            if (all.Count(x => x.IsCurrentUser) == 0)
                all.Add(CurrentUser);

            var region = new MvxObservableCollection<User>(response.Value.Region.Select(ToUser));
            if (region.Count(x => x.IsCurrentUser) == 0)
                region.Add(CurrentUser);

            var country = new MvxObservableCollection<User>(response.Value.Country.Select(ToUser));
            if (country.Count(x => x.IsCurrentUser) == 0)
                country.Add(CurrentUser);
            // Only LastMonths and LastWeek set the flag. Every other period, including ThisMonth
            // at startup, clears it.
            if (selectedPeriod == LeaderboardType.LastMonths || selectedPeriod == LeaderboardType.LastWeek)
            {
                ShowCongratulations = true;
            }
            else
                ShowCongratulations = false;

            // While the flag is set, the top row of each list loses its separator.
            if (ShowCongratulations)
            {
                all[0].SeparatorVisible = false;
                region[0].SeparatorVisible = false;
                country[0].SeparatorVisible = false;
            }


            // Hides the separator on the current user's row and on the row above it. The i != 0
            // guard stops a read at index -1 when the flagged row is first. For example, where
            // the flagged row is at index 3, rows 3 and 2 lose separators. Separators are only
            // ever turned off here, and every row is fresh from the answer.
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].IsCurrentUser)
                {
                    all[i].SeparatorVisible = false;
                    if (i != 0)
                        all[i - 1].SeparatorVisible = false;
                }
            }
            for (int i = 0; i < region.Count; i++)
            {
                if (region[i].IsCurrentUser)
                {
                    region[i].SeparatorVisible = false;
                    if (i != 0)
                        region[i - 1].SeparatorVisible = false;
                }
            }
            for (int i = 0; i < country.Count; i++)
            {
                if (country[i].IsCurrentUser)
                {
                    country[i].SeparatorVisible = false;
                    if (i != 0)
                        country[i - 1].SeparatorVisible = false;
                }
            }

            Region = region;
            Country = country;
            AllCountries = all;
        }

        /// <summary>
        /// A row without an image keeps the default one.
        /// </summary>
        private static User ToUser(LeaderboardUserDTO row)
        {
            var user = new User() { Position = row.Position, Name = row.Name, Nickname = row.Nickname, Points = (int)row.Points, IsCurrentUser = row.IsCurrentUser };
            if (row.Image != null)
                user.Image = row.Image;
            return user;
        }

        /// <summary>
        /// Holds one leaderboard row. Its members are plain auto-properties, so changing one after
        /// the lists are published raises no PropertyChanged. For that reason ShowLeaderboard
        /// finishes all its edits before assigning the lists.
        /// </summary>
        public class User : MvxNotifyPropertyChanged
        {
            public string Image { get; set; } = "http://photomotion.ru/templates/skin/bstreet/images/avatar_male_48x48.png";
            /// <summary>
            /// Starts visible, and ShowLeaderboard only ever clears it.
            /// </summary>
            public bool SeparatorVisible { get; set; } = true;
            public int Position { get; set; }
            public string Name { get; set; }
            public string Nickname { get; set; }
            public int Points { get; set; }
            public bool IsCurrentUser { get; set; }
        }

        public MvxObservableCollection<User> Region
        {
            get { return region; }
            set { SetProperty(ref region, value); }
        }
        public MvxObservableCollection<User> Country
        {
            get { return country; }
            set { SetProperty(ref country, value); }
        }
        public MvxObservableCollection<User> AllCountries
        {
            get { return all; }
            set { SetProperty(ref all, value); }
        }
    }
}
