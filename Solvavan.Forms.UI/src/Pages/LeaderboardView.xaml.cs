/*
 * Builds the leaderboard page and the rows of its lists. Tapping a child of the dropdown either
 * toggles the dropdown or picks a leaderboard period: it rewrites the header, collapses the list
 * and tells the view model. Every row comes from one code-built template. In that template a
 * congratulations card and a normal entry share one cell, and two opposite triggers show one or
 * the other. The triggers read the row's Position and a ShowCongratulations flag from the binding
 * context of regionCollection.
 */
using System;
using System.Text.RegularExpressions;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Solvavan.Forms.UI.Effects;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)] 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardView : MvxContentPageBaseMusic<LeaderboardViewModel>
    {
        private static readonly Color AvatarBackgroundColor = Color.FromHex("#24272C");
        private static readonly Color SecondaryTextColor = Color.FromHex("#5D5E61");
        private static readonly Color SeparatorColor = Color.FromHex("#2E3033");

        /// <summary>
        /// Created lazily on first read of DropCommand, then reused for every tap target.
        /// </summary>
        Command<string> dropCommand;
        public Command<string> DropCommand => dropCommand ?? (dropCommand = new Command<string>((idObj) =>
        {
            // The tap parameter must be an integer string, or int.Parse throws. A value of -1
            // means the header itself was tapped.
            var id = int.Parse(idObj);
            if (id == -1)
            {
                ExpandEffect.SetExpanded(expandableGrid, !ExpandEffect.GetExpanded(expandableGrid));
                return;
            }

            // The first letter is kept as is, and the remaining words are split apart and
            // lowercased. Example ThisWeek: the first regex gives "This Week", lowercased "this
            // week", Substring(1) gives "his week", plus "T" gives "This week". Example Top10:
            // only the second regex matches, giving "Top 10".
            headerLabel.Text = ((LeaderboardType) id).ToString().Substring(0, 1) +
              Regex.Replace(
                    Regex.Replace(
                        ((LeaderboardType) id).ToString(),
                        @"([a-z0-9])([A-Z])", "$1 $2"),
                    @"([a-z])([A-Z0-9])", "$1 $2").ToLower().Substring(1);
            // Picking a period also toggles the dropdown, which normally collapses it. The view
            // model then gets the same integer id.
            ExpandEffect.SetExpanded(expandableGrid, !ExpandEffect.GetExpanded(expandableGrid));
            ViewModel.PeriodChangedCommand.Execute(id);

        }));

        public LeaderboardView()
        {
            // Must run first, because stackLayout, expandableGrid and Resources are filled by it.
            InitializeComponent();
            foreach (var view in stackLayout.Children)
            {
                // Every child of the dropdown gets the same command. Only the parameter each child
                // passes tells the choices apart.
                XamEffects.Commands.SetTap(view,DropCommand);
            }
            // The rows of every list come from one template, which marks the winner and the user itself.
            var personDataTemplateSelector = (PersonDataTemplateSelector)Resources["personDataTemplateSelector"];
            // All three properties share one DataTemplate instance, so the selector's choice does
            // not change the layout. Winner and current-user styling come only from the bindings
            // and triggers inside the built row.
            personDataTemplateSelector.WinnerTemplate = personDataTemplateSelector.SidedTemplate =
                personDataTemplateSelector.UserTemplate = new DataTemplate(LoadLeaderboardItemTemplate);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Both grids go into the same single cell of an outer Grid and overlap.
        /// CreateFirstPlaceTrigger(true) and CreateFirstPlaceTrigger(false) make exactly one of
        /// them visible at a time.
        /// </summary>
        private object LoadLeaderboardItemTemplate()
        {
            var itemGrid = new Grid();
            itemGrid.Children.Add(CreateCongratulationsGrid());
            itemGrid.Children.Add(CreateEntryGrid());
            return itemGrid;
        }

        /// <summary>
        /// Hidden by default. It shows only for Position 1 while the congratulations flag is true.
        /// It has three star columns in a 25:50:25 ratio: avatar on the left, cup on the right, and
        /// two rows of text in the middle.
        /// </summary>
        private Grid CreateCongratulationsGrid()
        {
            var congratulationsGrid = new Grid
            {
                Margin = new Thickness(15, 0),
                IsVisible = false,
                RowSpacing = 0,
                HeightRequest = 90,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition(),
                    new RowDefinition()
                }
            };
            congratulationsGrid.Triggers.Add(CreateFirstPlaceTrigger(true));

            // Spans all three columns and both rows so it sits behind the avatar, cup and text.
            var background = new CustomGradient45Frame { CornerRadius = 8 };
            Grid.SetColumnSpan(background, 3);
            Grid.SetRowSpan(background, 2);
            congratulationsGrid.Children.Add(background);

            var avatar = CreateAvatar(58, LayoutOptions.Center);
            Grid.SetRowSpan(avatar, 2);
            Grid.SetColumn(avatar, 0);
            congratulationsGrid.Children.Add(avatar);

            var cup = new Image
            {
                Margin = new Thickness(10),
                Source = ImageSource.FromFile("cup")
            };
            Grid.SetRowSpan(cup, 2);
            Grid.SetColumn(cup, 2);
            congratulationsGrid.Children.Add(cup);

            var congratulationsText = new FormattedString();
            // The translated greeting is a fixed string taken when the row is built. The bound
            // Name follows it directly, so any separating space must come from the translation.
            congratulationsText.Spans.Add(new Span { Text = Translate("LeaderboardCongratulations") });
            var nameSpan = new Span();
            nameSpan.SetBinding(Span.TextProperty, "Name");
            congratulationsText.Spans.Add(nameSpan);

            var congratulationsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 15,
                FormattedText = congratulationsText
            };
            Grid.SetColumn(congratulationsLabel, 1);
            Grid.SetRow(congratulationsLabel, 0);
            congratulationsGrid.Children.Add(congratulationsLabel);

            var pointsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 17,
                FormattedText = CreatePointsText()
            };
            Grid.SetColumn(pointsLabel, 1);
            Grid.SetRow(pointsLabel, 1);
            congratulationsGrid.Children.Add(pointsLabel);

            return congratulationsGrid;
        }

        /// <summary>
        /// The fixed row heights 29 + 26 + 10 add up to the 65 HeightRequest. The first column is
        /// Auto, so it sizes to the position number. The star columns share the rest in a 20:50:23
        /// ratio.
        /// </summary>
        private Grid CreateEntryGrid()
        {
            var entryGrid = new Grid
            {
                ColumnSpacing = 0,
                IsVisible = true,
                RowSpacing = 0,
                HeightRequest = 65,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(23, GridUnitType.Star) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(29) },
                    new RowDefinition { Height = new GridLength(26) },
                    new RowDefinition { Height = new GridLength(10) }
                }
            };
            entryGrid.Triggers.Add(CreateFirstPlaceTrigger(false));

            var gradientFrame = new CustomGradient45Frame
            {
                StyleId = "gradientFrame",
                Margin = new Thickness(12, 0),
                CornerRadius = 8
            };
            // The gradient highlight behind the whole row shows only for the current user.
            gradientFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCurrentUser");
            Grid.SetColumnSpan(gradientFrame, 4);
            Grid.SetRowSpan(gradientFrame, 3);
            entryGrid.Children.Add(gradientFrame);

            var positionLabel = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            positionLabel.SetBinding(Label.TextProperty, "Position");
            Grid.SetRowSpan(positionLabel, 3);
            Grid.SetColumn(positionLabel, 0);
            entryGrid.Children.Add(positionLabel);

            var avatar = CreateAvatar(48, LayoutOptions.End);
            avatar.BackgroundColor = AvatarBackgroundColor;
            ((Image)avatar.Content).Aspect = Aspect.AspectFit;
            Grid.SetRowSpan(avatar, 2);
            Grid.SetColumn(avatar, 1);
            entryGrid.Children.Add(avatar);

            var nicknameLabel = new Label
            {
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.End
            };
            nicknameLabel.SetBinding(Label.TextProperty, "Nickname");
            Grid.SetColumn(nicknameLabel, 2);
            Grid.SetRow(nicknameLabel, 0);
            entryGrid.Children.Add(nicknameLabel);

            var nameLabel = new Label
            {
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                TextColor = SecondaryTextColor
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 2);
            Grid.SetRow(nameLabel, 1);
            entryGrid.Children.Add(nameLabel);

            var pointsLabel = new Label
            {
                FontSize = 13,
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = CreatePointsText()
            };
            Grid.SetColumn(pointsLabel, 3);
            Grid.SetRow(pointsLabel, 0);
            entryGrid.Children.Add(pointsLabel);

            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                BackgroundColor = SeparatorColor
            };
            // The separator lies in the 10-unit bottom row under the nickname and points columns
            // only. It is pinned to the bottom edge, and the item data decides whether it shows.
            separator.SetBinding(VisualElement.IsVisibleProperty, "SeparatorVisible");
            Grid.SetColumn(separator, 2);
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 2);
            entryGrid.Children.Add(separator);

            return entryGrid;
        }

        /// <summary>
        /// Both conditions must hold for the setter to apply. The first reads ShowCongratulations
        /// from the binding context of regionCollection, not from the row item. So every list using
        /// this template follows that one flag. The second compares the row's own Position. The
        /// expected values are written as strings.
        /// </summary>
        private MultiTrigger CreateFirstPlaceTrigger(bool isVisible)
        {
            var trigger = new MultiTrigger(typeof(Grid));
            trigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("BindingContext.ShowCongratulations", BindingMode.OneWay, source: regionCollection),
                Value = "True"
            });
            trigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Position"),
                Value = "1"
            });
            // The congratulations grid passes true and the entry grid passes false, so a
            // first-place row swaps one for the other.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = isVisible });
            return trigger;
        }

        /// <summary>
        /// The image source is bound to the item's Image property. The caller sets size and
        /// vertical placement; horizontal centring is fixed here.
        /// </summary>
        private static XamEffects.BorderView CreateAvatar(double size, LayoutOptions verticalOptions)
        {
            var avatarSource = new UriImageSource();
            avatarSource.SetBinding(UriImageSource.UriProperty, "Image");

            var avatar = new XamEffects.BorderView
            {
                VerticalOptions = verticalOptions,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = size,
                WidthRequest = size,
                Content = new Image
                {
                    BackgroundColor = AvatarBackgroundColor,
                    Source = avatarSource
                }
            };
            // The radius is always 24. For the 48-unit entry avatar that is half the size, which
            // makes a circle. The 58-unit congratulations avatar gets rounded corners with short
            // straight edges between them.
            avatar.SetValue(XamEffects.BorderView.CornerRadiusProperty, 24d);
            return avatar;
        }

        /// <summary>
        /// Used by both grids. Each call returns a new FormattedString, because one instance cannot
        /// belong to two labels. The bound Points value is followed directly by the translated
        /// suffix, with no space added here.
        /// </summary>
        private static FormattedString CreatePointsText()
        {
            var pointsText = new FormattedString();
            var pointsSpan = new Span();
            pointsSpan.SetBinding(Span.TextProperty, "Points");
            pointsText.Spans.Add(pointsSpan);
            pointsText.Spans.Add(new Span { Text = Translate("pts") });
            return pointsText;
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with a null service provider, and the result is cast to
            // string. The text is resolved once, when the row is built.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private void __InitComponentRuntime ()
        {
            // The XAML for this page type has to be loaded before the lookups. FindByName only
            // finds names that the loaded tree has registered.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof (global::Solvavan.Forms.UI.Pages.LeaderboardView));
            // Each named element is copied into the field used by the code above, such as
            // regionCollection in the triggers and stackLayout in the constructor.
            tabbedView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Solvavan.Forms.UI.CustomControls.TabbedView> ((global::Xamarin.Forms.Element)this, "tabbedView");
            grid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "grid");
            allCountriesCollection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "allCountriesCollection");
            countryView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "countryView");
            regionCollection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView> ((global::Xamarin.Forms.Element)this, "regionCollection");
            expandableGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "expandableGrid");
            stackLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout> ((global::Xamarin.Forms.Element)this, "stackLayout");
            headerButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> ((global::Xamarin.Forms.Element)this, "headerButton");
            headerLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> ((global::Xamarin.Forms.Element)this, "headerLabel");
        }
    }
}
