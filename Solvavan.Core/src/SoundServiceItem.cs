/*
 * One music service card on the home screen: its type, name and icon, today's remaining listening
 * share, the genre chosen for its playlists and the flags that pick which panel the card shows.
 */
namespace Solvavan.Core
{
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    using Solvavan.Core.Model.Songs;
    using Solvavan.Core.Services;

    public class SoundServiceItem : MvxNotifyPropertyChanged
    {
        private bool expanded;
        private bool isActive;
        private bool showDiagram;
        private double progress = 1;
        private string limitExceededText;
        private bool isLimitExceeded;
        private bool isViewFAQ;
        private string shortTextFAQ;
        private bool isNeedAccessRequest;
        private bool isAccessRequested;
        private string openPlaylistDescription;
        private string buttonTextOpen;
        private IMvxCommand expandServiceCommand;

        public SoundServiceItem(PlayerType type)
        {
            Type = type;
            DisplayName = Reformation.PlayerToString(type);
            Icon = "vector_icon_" + type.ToString().ToLower();
        }

        public PlayerType Type { get; }

        public string DisplayName { get; }

        public string Icon { get; }

        public PlaylistGenre LastSelectedGenre { get; set; }

        public bool IsActive
        {
            get => isActive;
            set => SetProperty(ref isActive, value);
        }

        public bool ShowDiagram
        {
            get => showDiagram;
            set => SetProperty(ref showDiagram, value);
        }

        public bool Expanded
        {
            get => expanded;
            set => SetProperty(ref expanded, value);
        }

        public IMvxCommand ExpandServiceCommand => expandServiceCommand ??
            (expandServiceCommand = new MvxCommand(() => Expanded = !Expanded));

        /// <summary>
        /// Share of the daily listening limit still left: 1 when nothing was listened today.
        /// </summary>
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }

        public string LimitExceededText
        {
            get => limitExceededText;
            set => SetProperty(ref limitExceededText, value);
        }

        public bool IsLimitExceeded
        {
            get => isLimitExceeded;
            set => SetProperty(ref isLimitExceeded, value);
        }

        public bool IsViewFAQ
        {
            get => isViewFAQ;
            set => SetProperty(ref isViewFAQ, value);
        }

        public string ShortTextFAQ
        {
            get => shortTextFAQ;
            set => SetProperty(ref shortTextFAQ, value);
        }

        public bool IsNeedAccessRequest
        {
            get => isNeedAccessRequest;
            set => SetProperty(ref isNeedAccessRequest, value);
        }

        public bool IsAccessRequested
        {
            get => isAccessRequested;
            set => SetProperty(ref isAccessRequested, value);
        }

        public string OpenPlaylistDescription
        {
            get => openPlaylistDescription;
            set => SetProperty(ref openPlaylistDescription, value);
        }

        public string ButtonTextOpen
        {
            get => buttonTextOpen;
            set => SetProperty(ref buttonTextOpen, value);
        }

        public void UpdateLocale(ILocalizationService localization)
        {
            ButtonTextOpen = localization.GetString("HomeButtonOpen");
            OpenPlaylistDescription = localization.GetString("HomeOpenPlaylistDescription");
            ShortTextFAQ = string.Format(localization.GetString("HomeFaqShortDescrApp"), DisplayName);
        }
    }
}
