/*
 * State shared by every view model through ISharedDataService: the balance and level, the music
 * service cards, the hints, the locale the texts were built for and the onboarding flag, which is
 * kept in settings so it survives a restart.
 */
namespace Solvavan.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MvvmCross;
    using MvvmCross.ViewModels;
    using Plugin.Settings;
    using Solvavan.Core.Model.ClientMessages;
    using Solvavan.Core.Services;

    public class SharedCoreData : MvxNotifyPropertyChanged
    {
        const string showOnboardingKey = "show_onboarding";

        private int level;
        private bool isViewEnjoyDialog;
        private bool isDetectedVPN;
        private bool isPlayingService;
        private bool isEnabledBalanceAnimation;
        private decimal animatedBalance;
        private bool showHint;
        private int hintCount;
        private string statusDescription;
        private bool isPlayingOurSong;
        private string playingArtist;
        private string playingTrack;

        public SharedCoreData()
        {
            SoundServiceItems = new List<SoundServiceItem>();
            foreach (PlayerType type in new[] { PlayerType.Spotify, PlayerType.Google, PlayerType.Apple, PlayerType.Amazon,
                PlayerType.Deezer, PlayerType.Napster, PlayerType.Youhole, PlayerType.Pandora })
            {
                SoundServiceItems.Add(new SoundServiceItem(type));
            }
            HintItems = new List<HintItem>();
        }

        public List<SoundServiceItem> SoundServiceItems { get; }

        public SoundServiceItem BindableItemSpotify => Item(PlayerType.Spotify);
        public SoundServiceItem BindableItemGoogle => Item(PlayerType.Google);
        public SoundServiceItem BindableItemApple => Item(PlayerType.Apple);
        public SoundServiceItem BindableItemAmazon => Item(PlayerType.Amazon);
        public SoundServiceItem BindableItemDeezer => Item(PlayerType.Deezer);
        public SoundServiceItem BindableItemNapster => Item(PlayerType.Napster);

        private SoundServiceItem Item(PlayerType type) => SoundServiceItems.First(s => s.Type == type);

        public string CurrentUsedlocale { get; private set; }

        /// <summary>
        /// Rebuilds the texts of the service cards in the current culture and remembers it.
        /// </summary>
        public void UpdateLocale()
        {
            var localization = Mvx.IoCProvider.Resolve<ILocalizationService>();
            foreach (var item in SoundServiceItems)
            {
                item.UpdateLocale(localization);
            }
            StatusDescription = localization.GetString("HomeStatusDescription");
            CurrentUsedlocale = localization.CurrentCulture.Name;
        }

        public bool ShowOnboardingValue
        {
            get => CrossSettings.Current.GetValueOrDefault(showOnboardingKey, true);
            set => CrossSettings.Current.AddOrUpdateValue(showOnboardingKey, value);
        }

        public decimal Balance { get; set; }

        public decimal AnimatedBalance
        {
            get => animatedBalance;
            set => SetProperty(ref animatedBalance, value);
        }

        public void SynchronizeAnimatedBalance()
        {
            AnimatedBalance = Balance;
        }

        public int PointDuration { get; set; }

        public bool IsEnabledBalanceAnimation
        {
            get => isEnabledBalanceAnimation;
            set => SetProperty(ref isEnabledBalanceAnimation, value);
        }

        public int Level
        {
            get => level;
            set => SetProperty(ref level, value);
        }

        public int AchievementsCount { get; set; }

        public bool IsViewEnjoyDialog
        {
            get => isViewEnjoyDialog;
            set => SetProperty(ref isViewEnjoyDialog, value);
        }

        public bool IsDetectedVPN
        {
            get => isDetectedVPN;
            set
            {
                if (SetProperty(ref isDetectedVPN, value))
                {
                    RaisePropertyChanged(nameof(IsShowVpnOnHome));
                }
            }
        }

        public bool IsShowVpnOnHome => IsDetectedVPN;

        public DateTime LastUpdatedTimeUTCMainInfo { get; set; }

        public string ReferrerName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Country { get; set; }

        public List<HintItem> HintItems { get; set; }

        public bool ShowHint
        {
            get => showHint;
            private set => SetProperty(ref showHint, value);
        }

        /// <summary>
        /// The number of enabled hints, shown on the hint badge.
        /// </summary>
        public int HintCount
        {
            get => hintCount;
            private set => SetProperty(ref hintCount, value);
        }

        public void UpdateHintsUI()
        {
            HintCount = HintItems.Count(h => h.Enabled);
            ShowHint = HintCount > 0;
        }

        public bool IsPlayingService
        {
            get => isPlayingService;
            set => SetProperty(ref isPlayingService, value);
        }

        public bool IsPlayingOurSong
        {
            get => isPlayingOurSong;
            set => SetProperty(ref isPlayingOurSong, value);
        }

        public string PlayingArtist
        {
            get => playingArtist;
            set => SetProperty(ref playingArtist, value);
        }

        public string PlayingTrack
        {
            get => playingTrack;
            set => SetProperty(ref playingTrack, value);
        }

        public int WorkPhonesCount { get; set; }
        public bool IsViewWorkPhonesCount { get; set; }

        public string StatusDescription
        {
            get => statusDescription;
            set => SetProperty(ref statusDescription, value);
        }
    }
}
