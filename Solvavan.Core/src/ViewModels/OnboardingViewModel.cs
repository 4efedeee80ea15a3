/*
 * Drives the first-run introduction: a fixed list of three slides, each with an image, a caption
 * and a font size, plus the index of the slide being shown. The view binds to OnboardingItems and
 * CurrentItem. OnboardCommand advances the index one step per call. CloseOnboardCommand clears the
 * onboarding flag in shared data and then moves on to the login screen.
 */
using System;
using System.Collections.ObjectModel;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Solvavan.Core.ViewModels.Base;
using Solvavan.Core.Services;

namespace Solvavan.Core.ViewModels
{
    public class OnboardingViewModel : BaseContentViewModel
    {
        #region Nested Types

        /// <summary>
        /// One slide: the image file name, the caption and the font size the caption is drawn at.
        /// </summary>
        public class OnboardingItem
        {
            public string ImageName { get; set; }

            public string Text { get; set; }

            /// <summary>
            /// The third slide, whose caption is the longest, uses 24; the first two use 36.
            /// </summary>
            public int TextSize { get; set; }
        }

        #region Private Properties

        private ObservableCollection<OnboardingItem> onboardingItems;
        /// <summary>
        /// Index of the slide being shown, starting at 0. Changes are raised through SetProperty,
        /// so a bound view follows them.
        /// </summary>
        private int currentItem;

        private ISharedDataService _sharedDataService;
        private IMvxAsyncCommand closeOnboardCommand;
        private IMvxCommand onboardCommand;

        #endregion

        #endregion
        #region Public Properties
        public ObservableCollection<OnboardingItem> OnboardingItems
        {
            get { return onboardingItems; }
            set { SetProperty(ref onboardingItems, value, nameof(OnboardingItems)); }
        }

        public int CurrentItem
        {
            get { return currentItem; }
            set { SetProperty(ref currentItem, value, nameof(CurrentItem)); }
        }

        #endregion

        #region Constructors

        public OnboardingViewModel(IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            ISharedDataService sharedDataService,
            ILocalizationService localizationService,
            IApiService apiService,
            IMessageService messageService)
            : base(logProvider, navigationService, sharedDataService)
        {
            CurrentItem = 0;
            _sharedDataService = sharedDataService;

            // The slide captions are literal English strings and are not looked up through the
            // localization service.
            OnboardingItems = new ObservableCollection<OnboardingItem>()
            {
                new OnboardingItem(){TextSize = 36,ImageName = "onboard_1.jpg", Text = "Are you a musician and want to gain a new audience?"},
                new OnboardingItem(){TextSize = 36,ImageName = "onboard_2.jpg", Text = "Then listen music of other musicians like you and earn points."},
                new OnboardingItem(){TextSize = 24, ImageName = "onboard_3.jpg", Text = "You'll be able to convert those points into the streams of your own music. This way you will get new audience and a real boost of your tracks in streaming services." },
            };
        }

        #endregion

        #region Commands

        public IMvxAsyncCommand CloseOnboardCommand
        {
            get
            {
                if (closeOnboardCommand == null)
                {
                    closeOnboardCommand = new MvxAsyncCommand(async () =>
                    {
                        // The flag is cleared before navigating, so it is already false when the
                        // login screen opens.
                        _sharedDataService.SharedData.ShowOnboardingValue = false;
                        await NavigationService.Navigate<LoginViewModel>();
                    });
                }
                return closeOnboardCommand;
            }
        }

        public IMvxCommand OnboardCommand
        {
            get
            {
                if (onboardCommand == null)
                {
                    onboardCommand = new MvxCommand(() =>
                    {
                        // The guard stops at the last slide, so with three slides the index goes 0,
                        // 1, 2 and then stops increasing; further calls change nothing.
                        if (CurrentItem < OnboardingItems.Count - 1)
                        {
                            CurrentItem = CurrentItem + 1;
                        }
                    });
                }
                return onboardCommand;

            }
        }

        #endregion

    }
}
