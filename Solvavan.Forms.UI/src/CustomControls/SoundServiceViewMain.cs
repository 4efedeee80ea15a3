/*
 * Builds in code an expandable card for one music service. A 70-unit header row runs
 * ExpandServiceCommand when tapped, and ExpandEffect grows the card to 418 units. The body row
 * holds inactive, active, limit-exceeded and access-request panels. Most of these panels appear
 * only when their view-model flags match and HeightRequest equals 418, so body content waits for
 * full expansion. Page-wide state is read from ParentBindingContext through bindings whose source
 * is this control.
 */
using System;
using Solvavan.Forms.UI.Effects;
using Lottie.Forms;
using XamEffects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoundServiceViewMain : Grid
    {
        public static readonly BindableProperty ParentBindingContextProperty =
            BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(SoundServiceViewMain), null, BindingMode.OneWay, null, OnParentBindingContextPropertyChanged);

        Grid gridExpanded;
        Label phonesCounter;
        VectorImage expandArrow;
        ECheckIndicator ourSongCheckIndicator;

        private static readonly Color DarkGrayText = Color.FromHex("#5C5E60");
        private static readonly Color TrackGrayText = Color.FromHex("#5D5E61");
        private static readonly Color CheckIndicatorColor = Color.FromHex("#6D0DE0");
        private const string BoldFontFamily = "IBMPlexSans-Bold.ttf#IBMPlexSans-Bold";

        public SoundServiceViewMain()
        {
            InitializeComponent();
        }

        public object ParentBindingContext
        {
            get
            {
                return GetValue(ParentBindingContextProperty);
            }
            set
            {
                SetValue(ParentBindingContextProperty, value);
            }
        }

        static void OnParentBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
                (bindable as SoundServiceViewMain).ParentBindingContext = newValue;
        }

        private static object FindResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// The fields are created first because later triggers bind to phonesCounter and
        /// ourSongCheckIndicator as their sources.
        /// </summary>
        private void InitializeComponent()
        {
            gridExpanded = this;
            phonesCounter = new Label();
            expandArrow = new VectorImage();
            ourSongCheckIndicator = new ECheckIndicator();

            Margin = new Thickness(0, -1, 0, 0);
            HeightRequest = 70;
            RowSpacing = 0;
            ColumnSpacing = 0;
            SetValue(ExpandEffect.CollapseHeightProperty, 70);
            SetBinding(ExpandEffect.ExpandedProperty, new Binding("Expanded", BindingMode.OneWay));
            SetValue(ExpandEffect.ExpandHeightProperty, 418);

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(13, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Card background
            var card = new ECardView();
            Grid.SetRowSpan(card, 2);
            Grid.SetColumnSpan(card, 6);
            card.CardBackgroundColor = (Color)FindResource("backgroundCard");
            Children.Add(card);

            // Tappable header area
            var headerBorder = new BorderView
            {
                HeightRequest = 70,
                Margin = new Thickness(5),
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                CornerRadius = 10
            };
            Grid.SetColumnSpan(headerBorder, 6);
            headerBorder.SetBinding(Commands.TapProperty, new Binding("ExpandServiceCommand", BindingMode.OneTime));
            headerBorder.SetValue(TouchEffect.ColorProperty, (Color)FindResource("rippleSelectedColor"));
            Children.Add(headerBorder);

            // Service icon
            var serviceIcon = new VectorImage
            {
                InputTransparent = true,
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            serviceIcon.SetValue(MvvmCross.Forms.Bindings.Bi.ndProperty, "Source Icon, Mode=OneTime");
            Children.Add(serviceIcon);

            // Service name
            var serviceName = new Label
            {
                InputTransparent = true,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = new Thickness(8, 0, 0, 0),
                FontSize = 14,
                TextColor = DarkGrayText,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(serviceName, 1);
            serviceName.SetValue(MvvmCross.Forms.Bindings.Bi.ndProperty, "Text DisplayName, Mode=OneTime");
            Children.Add(serviceName);

            // Work phones icon, hidden while the counter is shown
            var workPhonesIcon = new VectorImage
            {
                InputTransparent = true,
                Source = "vector_icon_work_phones",
                HeightRequest = 37,
                WidthRequest = 37,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(workPhonesIcon, 2);
            var workPhonesIconTrigger = new DataTrigger(typeof(VectorImage))
            {
                Binding = new Binding("IsVisible", source: phonesCounter),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            };
            workPhonesIcon.Triggers.Add(workPhonesIconTrigger);
            Children.Add(workPhonesIcon);

            // Work phones counter
            phonesCounter.IsVisible = false;
            phonesCounter.InputTransparent = true;
            Grid.SetColumn(phonesCounter, 2);
            phonesCounter.SetBinding(Label.TextProperty, new Binding("ParentBindingContext.SharedData.WorkPhonesCount", BindingMode.OneWay, source: this));
            phonesCounter.Margin = new Thickness(0, 0, 1, 8);
            phonesCounter.LineBreakMode = LineBreakMode.NoWrap;
            phonesCounter.FontSize = 14;
            phonesCounter.TextColor = DarkGrayText;
            phonesCounter.VerticalOptions = LayoutOptions.Center;
            phonesCounter.HorizontalOptions = LayoutOptions.Center;
            phonesCounter.HorizontalTextAlignment = TextAlignment.Center;
            phonesCounter.VerticalTextAlignment = TextAlignment.Center;
            var phonesCounterTrigger = new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsActive", BindingMode.OneWay), Value = true },
                    new BindingCondition { Binding = new Binding("ParentBindingContext.SharedData.IsViewWorkPhonesCount", BindingMode.OneWay, source: this), Value = true }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            phonesCounter.Triggers.Add(phonesCounterTrigger);
            Children.Add(phonesCounter);

            // Clock icon
            var clockIcon = new VectorImage
            {
                InputTransparent = true,
                Image = "vector_icon_clock",
                HeightRequest = 31,
                WidthRequest = 31,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(clockIcon, 3);
            clockIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowDiagram", BindingMode.OneWay));
            Children.Add(clockIcon);

            // Progress diagram
            var progressBar = new EProgressBar
            {
                InputTransparent = true,
                Opacity = 0,
                HeightRequest = 37,
                WidthRequest = 37,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(progressBar, 3);
            progressBar.SetValue(EProgressBar.VisualTypeProperty, EProgressBar.ViewType.RadialReverse);
            progressBar.SetValue(EProgressBar.RadialThicknessBackgroundProperty, 4);
            progressBar.SetValue(EProgressBar.RadialThicknessForegroundProperty, 3);
            progressBar.SetBinding(EProgressBar.ProgressProperty, new Binding("Progress", BindingMode.OneWay));
            var progressBarTrigger = new DataTrigger(typeof(EProgressBar))
            {
                Binding = new Binding("ShowDiagram", BindingMode.OneWay),
                Value = true,
                Setters = { new Setter { Property = VisualElement.OpacityProperty, Value = 1.0 } }
            };
            progressBar.Triggers.Add(progressBarTrigger);
            Children.Add(progressBar);

            // Small equalizer animation
            var equalizerAnimation = new AnimationView
            {
                InputTransparent = true,
                IsVisible = false,
                Margin = new Thickness(-80),
                WidthRequest = 100,
                HeightRequest = 100
            };
            Grid.SetColumn(equalizerAnimation, 4);
            equalizerAnimation.SetValue(AnimationView.AnimationProperty, "tiny_equalizer1.json");
            equalizerAnimation.SetValue(AnimationView.LoopProperty, true);
            equalizerAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            var equalizerTrigger = new MultiTrigger(typeof(AnimationView))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsActive", BindingMode.OneWay), Value = true },
                    new BindingCondition { Binding = new Binding("HeightRequest", BindingMode.OneWay, source: this), Value = 70d }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            equalizerAnimation.Triggers.Add(equalizerTrigger);
            Children.Add(equalizerAnimation);

            // Expand arrow
            expandArrow.InputTransparent = true;
            Grid.SetColumn(expandArrow, 5);
            expandArrow.Image = "vector_icon_expand";
            expandArrow.SetBinding(VectorImage.ActiveProperty, new Binding("Expanded", BindingMode.OneWay));
            expandArrow.HorizontalOptions = LayoutOptions.Center;
            expandArrow.VerticalOptions = LayoutOptions.Center;
            expandArrow.Margin = new Thickness(0, 0, 10, 0);
            var expandArrowTrigger = new Trigger(typeof(VectorImage))
            {
                Property = VectorImage.ActiveProperty,
                Value = true,
                Setters = { new Setter { Property = VisualElement.RotationProperty, Value = -180d } }
            };
            expandArrow.Triggers.Add(expandArrowTrigger);
            Children.Add(expandArrow);

            // Inactive service panel
            var inactivePanel = new StackLayout
            {
                IsVisible = false,
                HeightRequest = 418
            };
            Grid.SetRow(inactivePanel, 1);
            Grid.SetColumnSpan(inactivePanel, 6);
            var inactivePanelTrigger = new MultiTrigger(typeof(StackLayout))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsLimitExceeded", BindingMode.OneWay), Value = false },
                    new BindingCondition { Binding = new Binding("IsActive", BindingMode.OneWay), Value = false },
                    new BindingCondition { Binding = new Binding("HeightRequest", BindingMode.OneWay, source: this), Value = 418d }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            inactivePanel.Triggers.Add(inactivePanelTrigger);

            var playlistDescription = new Label
            {
                TextColor = DarkGrayText,
                Margin = new Thickness(12, 3, 12, 0),
                FontFamily = BoldFontFamily,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            playlistDescription.SetBinding(Label.TextProperty, new Binding("OpenPlaylistDescription", BindingMode.OneWay));
            inactivePanel.Children.Add(playlistDescription);

            var chooseGenreLabel = new Label
            {
                TextColor = DarkGrayText,
                Margin = new Thickness(12, 3, 12, 0),
                FontFamily = BoldFontFamily,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            chooseGenreLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsViewFAQ", BindingMode.OneWay, (IValueConverter)FindResource("NegateBooleanConverter")));
            chooseGenreLabel.Text = Translate("ChooseTheGenre");
            inactivePanel.Children.Add(chooseGenreLabel);

            var genresSelector = new GenresSelector
            {
                Margin = new Thickness(12, 0, 12, 0)
            };
            genresSelector.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsViewFAQ", BindingMode.OneWay, (IValueConverter)FindResource("NegateBooleanConverter")));
            genresSelector.SetBinding(GenresSelector.ServiceProperty, new Binding("Type", BindingMode.OneWay));
            inactivePanel.Children.Add(genresSelector);

            var openPlaylistButton = new EGradient45Button
            {
                Margin = new Thickness(12, 0, 12, 0),
                CornerRadius = 18,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = 13,
                Padding = new Thickness(10, 0, 10, 0)
            };
            openPlaylistButton.SetBinding(Button.CommandProperty, new Binding("ParentBindingContext.OpenPlaylistInMusicServiceCommand", BindingMode.OneWay, source: this));
            openPlaylistButton.SetBinding(Button.CommandParameterProperty, new Binding("Type", BindingMode.OneTime));
            openPlaylistButton.SetBinding(Button.TextProperty, new Binding("ButtonTextOpen", BindingMode.OneTime));
            inactivePanel.Children.Add(openPlaylistButton);

            var faqText = new Label
            {
                Margin = new Thickness(12, 0, 12, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = DarkGrayText,
                FontFamily = BoldFontFamily,
                LineBreakMode = LineBreakMode.WordWrap
            };
            faqText.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsViewFAQ", BindingMode.OneWay));
            faqText.SetBinding(Label.TextProperty, new Binding("ShortTextFAQ", BindingMode.OneWay));
            inactivePanel.Children.Add(faqText);

            var openFaqButton = new EGradient45Button
            {
                Margin = new Thickness(12, 0, 12, 0),
                CornerRadius = 18,
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = 13,
                Padding = new Thickness(10, 0, 10, 0),
                HeightRequest = 36
            };
            openFaqButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsViewFAQ", BindingMode.OneWay));
            openFaqButton.SetBinding(Button.CommandProperty, new Binding("ParentBindingContext.FaqNavigateCommand", BindingMode.OneWay, source: this));
            openFaqButton.SetBinding(Button.CommandParameterProperty, new Binding("Type", BindingMode.OneTime));
            openFaqButton.Text = Translate("BtnActionOpenFAQ");
            inactivePanel.Children.Add(openFaqButton);

            Children.Add(inactivePanel);

            // Active service panel
            var activePanel = new Grid
            {
                RowSpacing = 0,
                IsVisible = false,
                HeightRequest = 418,
                Margin = new Thickness(10, 0, 10, 0)
            };
            Grid.SetRow(activePanel, 1);
            Grid.SetColumnSpan(activePanel, 6);
            var activePanelTrigger = new MultiTrigger(typeof(Grid))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsLimitExceeded", BindingMode.OneWay), Value = false },
                    new BindingCondition { Binding = new Binding("IsActive", BindingMode.OneWay), Value = true },
                    new BindingCondition { Binding = new Binding("HeightRequest", BindingMode.OneWay, source: this), Value = 418d }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            activePanel.Triggers.Add(activePanelTrigger);
            activePanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(34) });
            activePanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            activePanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            activePanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            activePanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            activePanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            activePanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(36) });

            var balanceAnimation = new AnimationView
            {
                Margin = new Thickness(0, -25),
                WidthRequest = 325,
                HeightRequest = 150
            };
            Grid.SetRow(balanceAnimation, 0);
            Grid.SetColumnSpan(balanceAnimation, 3);
            balanceAnimation.SetValue(AnimationView.AnimationProperty, "animation-w700-h300.json");
            balanceAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentBindingContext.SharedData.IsEnabledBalanceAnimation", BindingMode.OneWay, source: this));
            balanceAnimation.SetValue(AnimationView.LoopProperty, true);
            balanceAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            balanceAnimation.SetValue(AnimationView.SpeedProperty, 0.5f);
            activePanel.Children.Add(balanceAnimation);

            var equalizerOffAnimation = new AnimationView
            {
                Margin = new Thickness(0, -25),
                WidthRequest = 325,
                HeightRequest = 150
            };
            Grid.SetRow(equalizerOffAnimation, 0);
            Grid.SetColumnSpan(equalizerOffAnimation, 3);
            equalizerOffAnimation.SetValue(AnimationView.AnimationProperty, "lottie_equalizer_off.json");
            equalizerOffAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("ParentBindingContext.SharedData.IsEnabledBalanceAnimation", BindingMode.OneWay, (IValueConverter)FindResource("NegateBooleanConverter"), source: this));
            equalizerOffAnimation.SetValue(AnimationView.LoopProperty, true);
            equalizerOffAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            equalizerOffAnimation.SetValue(AnimationView.SpeedProperty, 0.5f);
            activePanel.Children.Add(equalizerOffAnimation);

            var statusDescription = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, 0),
                FontSize = 14,
                TextColor = TrackGrayText
            };
            Grid.SetRow(statusDescription, 1);
            Grid.SetColumnSpan(statusDescription, 3);
            statusDescription.SetBinding(Label.TextProperty, new Binding("ParentBindingContext.SharedData.StatusDescription", BindingMode.OneWay, source: this));
            activePanel.Children.Add(statusDescription);

            ourSongCheckIndicator.Margin = new Thickness(10, 0, 0, 0);
            Grid.SetRow(ourSongCheckIndicator, 2);
            ourSongCheckIndicator.SetBinding(ECheckIndicator.CheckedProperty, new Binding("ParentBindingContext.SharedData.IsPlayingOurSong", BindingMode.OneWay, source: this));
            ourSongCheckIndicator.SetValue(BoxView.CornerRadiusProperty, new CornerRadius(12));
            ourSongCheckIndicator.BackgroundColor = CheckIndicatorColor;
            Grid.SetColumn(ourSongCheckIndicator, 0);
            ourSongCheckIndicator.VerticalOptions = LayoutOptions.Center;
            ourSongCheckIndicator.WidthRequest = 24;
            ourSongCheckIndicator.HeightRequest = 24;
            ourSongCheckIndicator.HorizontalOptions = LayoutOptions.End;
            activePanel.Children.Add(ourSongCheckIndicator);

            var nowPlaying = new StackLayout
            {
                Margin = new Thickness(10, 3, 0, 3),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(nowPlaying, 2);
            Grid.SetColumn(nowPlaying, 1);

            var playingArtist = new Label
            {
                FontSize = 15,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            playingArtist.SetBinding(Label.TextProperty, new Binding("ParentBindingContext.SharedData.PlayingArtist", BindingMode.OneWay, source: this));
            nowPlaying.Children.Add(playingArtist);

            var playingTrack = new Label
            {
                FontSize = 13,
                TextColor = TrackGrayText,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            playingTrack.SetBinding(Label.TextProperty, new Binding("ParentBindingContext.SharedData.PlayingTrack", BindingMode.OneWay, source: this));
            nowPlaying.Children.Add(playingTrack);

            activePanel.Children.Add(nowPlaying);

            var pauseButton = new EGradient45Button
            {
                IsVisible = false,
                Margin = new Thickness(0, 0, 10, 0),
                Padding = new Thickness(0, -5, 0, 0),
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                Text = "||",
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "NokiaCellphone.ttf#NokiaCellphone",
                WidthRequest = 40,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(pauseButton, 2);
            Grid.SetColumn(pauseButton, 2);
            pauseButton.SetBinding(Button.CommandProperty, new Binding("ParentBindingContext.OpenMusicServiceCommand", BindingMode.OneWay, source: this));
            pauseButton.SetBinding(Button.CommandParameterProperty, new Binding("Type", BindingMode.OneWay));
            var pauseButtonTrigger = new DataTrigger(typeof(EGradient45Button))
            {
                Binding = new Binding("Checked", BindingMode.OneWay, source: ourSongCheckIndicator),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            pauseButton.Triggers.Add(pauseButtonTrigger);
            activePanel.Children.Add(pauseButton);

            var openPlaylistActiveButton = new EGradient45Button
            {
                IsVisible = false,
                Margin = new Thickness(12, 0, 12, 0),
                CornerRadius = 18,
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Fill,
                FontSize = 13,
                HeightRequest = 36
            };
            Grid.SetRow(openPlaylistActiveButton, 3);
            Grid.SetColumnSpan(openPlaylistActiveButton, 3);
            openPlaylistActiveButton.SetBinding(Button.CommandProperty, new Binding("ParentBindingContext.OpenPlaylistInMusicServiceCommand", BindingMode.OneWay, source: this));
            openPlaylistActiveButton.SetBinding(Button.CommandParameterProperty, new Binding("Type", BindingMode.OneTime));
            openPlaylistActiveButton.SetBinding(Button.TextProperty, new Binding("ButtonTextOpen", BindingMode.OneTime));
            var openPlaylistActiveTrigger = new DataTrigger(typeof(EGradient45Button))
            {
                Binding = new Binding("Checked", BindingMode.OneWay, source: ourSongCheckIndicator),
                Value = false,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            openPlaylistActiveButton.Triggers.Add(openPlaylistActiveTrigger);
            activePanel.Children.Add(openPlaylistActiveButton);

            Children.Add(activePanel);

            // Limit exceeded panel
            var limitExceededPanel = new StackLayout
            {
                IsVisible = false,
                HeightRequest = 418,
                Margin = new Thickness(10, 0, 10, 0)
            };
            Grid.SetRow(limitExceededPanel, 1);
            Grid.SetColumnSpan(limitExceededPanel, 6);
            var limitExceededTrigger = new MultiTrigger(typeof(StackLayout))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsLimitExceeded", BindingMode.OneWay), Value = true },
                    new BindingCondition { Binding = new Binding("HeightRequest", BindingMode.OneWay, source: this), Value = 418d }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            limitExceededPanel.Triggers.Add(limitExceededTrigger);

            var limitExceededText = new Label
            {
                TextColor = DarkGrayText,
                FontFamily = BoldFontFamily,
                BackgroundColor = (Color)FindResource("backgroundCard"),
                Margin = new Thickness(10, 10, 10, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            limitExceededText.SetBinding(Label.TextProperty, new Binding("LimitExceededText", BindingMode.OneWay));
            limitExceededPanel.Children.Add(limitExceededText);

            Children.Add(limitExceededPanel);

            // Access request panel
            var accessRequestPanel = new Grid
            {
                IsVisible = false,
                HeightRequest = 418,
                Margin = new Thickness(10, 0, 10, 10),
                BackgroundColor = (Color)FindResource("backgroundCard")
            };
            Grid.SetRow(accessRequestPanel, 1);
            Grid.SetColumnSpan(accessRequestPanel, 6);
            var accessRequestTrigger = new MultiTrigger(typeof(Grid))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsNeedAccessRequest", BindingMode.OneWay), Value = true },
                    new BindingCondition { Binding = new Binding("HeightRequest", BindingMode.OneWay, source: this), Value = 418d }
                },
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            };
            accessRequestPanel.Triggers.Add(accessRequestTrigger);

            var accessRequestContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };

            var accessRequestText = new Label
            {
                Margin = new Thickness(12, 10, 12, 0),
                TextColor = DarkGrayText,
                BackgroundColor = (Color)FindResource("backgroundCard"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("HomeSoundServiceAuthorizationRequest"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            accessRequestContent.Children.Add(accessRequestText);

            var accessRequestButton = new EGradient45Button
            {
                Margin = new Thickness(0, 10, 0, 0),
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 13,
                Padding = new Thickness(20, 0, 20, 0),
                HeightRequest = 30
            };
            accessRequestButton.SetBinding(Button.CommandProperty, new Binding("ParentBindingContext.AccessRequestMusicServiceCommand", BindingMode.OneWay, source: this));
            accessRequestButton.SetBinding(Button.CommandParameterProperty, new Binding("Type", BindingMode.OneTime));
            Grid.SetRow(accessRequestButton, 2);
            accessRequestButton.Text = Translate("HomeSoundServiceAuthorizationBtnText");
            accessRequestContent.Children.Add(accessRequestButton);

            accessRequestPanel.Children.Add(accessRequestContent);

            var accessRequestedText = new Label
            {
                Text = Translate("HomeSoundServiceAuthorizationRequested"),
                TextColor = DarkGrayText,
                BackgroundColor = (Color)FindResource("backgroundCard"),
                Margin = new Thickness(10, 10, 10, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            accessRequestedText.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAccessRequested", BindingMode.OneWay));
            accessRequestPanel.Children.Add(accessRequestedText);

            Children.Add(accessRequestPanel);
        }
    }
}
