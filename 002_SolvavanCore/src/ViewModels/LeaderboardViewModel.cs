/*
 * Builds three fixed leaderboard lists for a chosen period and exposes them as bindable
 * collections. Initialize creates the current user and then shows the ThisMonth board.
 * PeriodChangedCommand rebuilds every list for whichever period the view selects. Each rebuild
 * makes fresh User rows and appends the shared CurrentUser instance to any list that has no row
 * flagged IsCurrentUser. It then sets ShowCongratulations and hides row separators before
 * publishing the lists through the three collection properties.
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
        public LeaderboardViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataSerice, IJobService jobService)
            : base(logProvider, navigationService, sharedDataSerice)
        {
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // Every later ShowLeaderboard call reuses this instance, so it must be set before the
            // first call. If it were null, a list lacking a flagged row would receive a null
            // entry, and the separator loop would throw on it. Separator flags cleared on this
            // object persist across period changes because the object is never recreated.
            CurrentUser = new User() { Position = 442, Name = "Lera", Nickname = "domugrele", Points = 10291, IsCurrentUser = true, Image = "http://avatars.mitosa.net/warcraft/002.jpg" };
            ShowLeaderboard(LeaderboardType.ThisMonth);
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
                         var selectedPeriod = (LeaderboardType)period;
                         ShowLeaderboard(selectedPeriod);
                     }));

        public User CurrentUser
        {
            get { return currentUser; }
            set { SetProperty(ref currentUser, value); }
        }

         private void ShowLeaderboard(LeaderboardType selectedPeriod)
        {
            var all = new MvxObservableCollection<User>
            {
                new User() { Position = 1, Name = "Lera", Nickname="domugrele", Points = 10291, IsCurrentUser = true, Image="http://avatars.mitosa.net/warcraft/036.jpg"},
                 new User() { Position = 2, Name = "Charlie Puth", Nickname="Attention", Points = 9121, Image="http://avatars.mitosa.net/warcraft/039.jpg"},
                  new User() { Position = 3, Name = "Kate", Nickname="Pocket P Song", Points = 8991 , Image="http://avatars.mitosa.net/warcraft/040.jpg"},
                   new User() { Position = 4, Name = "Lida", Nickname="cencad", Points = 7291, Image="http://avatars.mitosa.net/warcraft/038.jpg"},
                    new User() { Position = 5, Name = "LNDFK", Nickname="Change The Rapper", Points = 6891 , Image="http://avatars.mitosa.net/warcraft/021.jpg"},
            };

            // The first row here already carries IsCurrentUser, so CurrentUser is not added and
            // this list keeps five rows.
            if (all.Count(x => x.IsCurrentUser) == 0)
                all.Add(CurrentUser);

            var region = new MvxObservableCollection<User>
            {
                 new User() { Position = 1, Name = "Anastasia", Nickname="athareris" , Points = 14234, Image="http://avatars.mitosa.net/warcraft/039.jpg" },
                  new User() { Position = 2, Name = "Mykhailo", Nickname="Attention", Points = 13552 , Image="http://avatars.mitosa.net/warcraft/0.jpg"},
                   new User() { Position = 3, Name = "Daria", Nickname="moncofo", Points = 3242 , Image="http://avatars.mitosa.net/warcraft/045.jpg"},
                    new User() { Position = 4, Name = "Adele", Nickname="World Anew", Points = 1334, Image="http://avatars.mitosa.net/warcraft/070.jpg"},
                     new User() { Position = 5, Name = "Piter", Nickname="ruempus", Points = 1114, Image="http://avatars.mitosa.net/warcraft/065.jpg"},
            };

            // No row here is flagged, so CurrentUser is appended as a sixth row, at index 5,
            // keeping its own Position and Points.
            if (region.Count(x => x.IsCurrentUser) == 0)
                region.Add(CurrentUser);

            var country = new MvxObservableCollection<User>
            {
                new User() { Position = 1, Name = "Ed Sheeran", Nickname="irsoras", Points = 10291, Image="http://avatars.mitosa.net/warcraft/036.jpg"},
                 new User() { Position = 2, Name = "Ivan", Nickname="litrunot", Points = 9121, Image="http://avatars.mitosa.net/warcraft/039.jpg"},
                  new User() { Position = 3, Name = "Liza", Nickname="esheandot", Points = 8991 , Image="http://avatars.mitosa.net/warcraft/040.jpg"},
                   new User() { Position = 4, Name = "Andrei", IsCurrentUser = true, Nickname="rutro", Points = 7291, Image="http://avatars.mitosa.net/warcraft/042.jpg"},
                    new User() { Position = 5, Name = "Olena", Nickname="hidsasido", Points = 6891 , Image="http://avatars.mitosa.net/warcraft/021.jpg"},
            };

            // The row at index 3 is flagged, so CurrentUser is not added to this list even though
            // that row is a different User object.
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
                all[0].SeporatorVisible = false;
                region[0].SeporatorVisible = false;
                country[0].SeporatorVisible = false;
            }


            // Hides the separator on the current user's row and on the row above it. The i != 0
            // guard stops a read at index -1 when the flagged row is first. For example, in the
            // country list the flagged row is at index 3, so rows 3 and 2 lose separators. In the
            // region list CurrentUser sits at index 5, so rows 5 and 4 lose them. Separators are
            // only ever turned off here: fresh rows start visible, but CurrentUser keeps whatever
            // it had.
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].IsCurrentUser)
                {
                    all[i].SeporatorVisible = false;
                    if (i != 0)
                        all[i - 1].SeporatorVisible = false;
                }
            }
            for (int i = 0; i < region.Count; i++)
            {
                if (region[i].IsCurrentUser)
                {
                    region[i].SeporatorVisible = false;
                    if (i != 0)
                        region[i - 1].SeporatorVisible = false;
                }
            }
            for (int i = 0; i < country.Count; i++)
            {
                if (country[i].IsCurrentUser)
                {
                    country[i].SeporatorVisible = false;
                    if (i != 0)
                        country[i - 1].SeporatorVisible = false;
                }
            }

            AllCountries = country;
            Region = all;
            Country = region;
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
            public bool SeporatorVisible { get; set; } = true;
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
