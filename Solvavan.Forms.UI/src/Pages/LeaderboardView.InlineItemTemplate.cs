/*
 * Builds the visual tree for one leaderboard entry in code: a root Grid holds two overlapping
 * children, a winner banner and a regular rank row. Both children carry a MultiTrigger on the same
 * two conditions. The first is the page-level ShowCongratulations flag, read from
 * regionCollection's BindingContext. The second is the entry's Position equal to 1. When both
 * hold, the banner shows and the row hides; otherwise the row shows, so exactly one is visible.
 * Static captions come from Translate, while Image, Name, Nickname, Points, IsCurrentUser and
 * SeparatorVisible bind to each entry's own BindingContext.
 */
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using MvvmCross.Forms.Presenters.Attributes;
using XamEffects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class LeaderboardView : MvxContentPageBaseMusic<LeaderboardViewModel>
    {
        /// <summary>
        /// InitializeComponent creates the elements declared in XAML; the template's triggers bind
        /// to regionCollection, so the template should only be built after this has run.
        /// </summary>
        public LeaderboardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Calls the TranslateExtension markup extension directly with a null service provider and
        /// casts the result to string. The text is resolved once, when the template is built, so
        /// the spans using it keep that value afterwards.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private object LoadLeaderboardItemTemplate()
        {
            var root = new Grid();

            // Banner shown for the winner when congratulations are enabled
            var congratulationsGrid = new Grid
            {
                Margin = new Thickness(15, 0),
                IsVisible = false,
                RowSpacing = 0,
                HeightRequest = 90
            };

            // Both conditions must hold at the same moment. The first binding has an explicit
            // source, so it reads the flag from the collection's BindingContext rather than from
            // the entry.
            var congratulationsTrigger = new MultiTrigger(typeof(Grid));
            congratulationsTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("BindingContext.ShowCongratulations", BindingMode.OneWay, source: regionCollection),
                Value = "True"
            });
            // With no source, this binds to the entry's Position. For example, when the flag is
            // true, the entry at Position 1 shows the banner and the entry at Position 2 keeps it
            // hidden.
            congratulationsTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Position"),
                Value = "1"
            });
            // The setter only applies while both conditions hold; once either fails, IsVisible
            // returns to the false set above.
            congratulationsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            congratulationsGrid.Triggers.Add(congratulationsTrigger);

            // Star widths split the banner 25/50/25. For instance, 300 units of width inside the
            // 15-unit margins gives 75, 150 and 75.
            congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            // These two default rows share the 90-unit height equally, 45 each, because RowSpacing
            // is 0.
            congratulationsGrid.RowDefinitions.Add(new RowDefinition());
            congratulationsGrid.RowDefinitions.Add(new RowDefinition());

            // Added first and spanning every cell, so it is drawn beneath the avatar, cup and
            // labels that follow.
            var congratulationsBackground = new CustomGradient45Frame { CornerRadius = 8 };
            Grid.SetColumnSpan(congratulationsBackground, 3);
            Grid.SetRowSpan(congratulationsBackground, 2);
            congratulationsGrid.Children.Add(congratulationsBackground);

            var winnerImageSource = new UriImageSource();
            winnerImageSource.SetBinding(UriImageSource.UriProperty, "Image");
            var winnerImage = new Image
            {
                BackgroundColor = Color.FromHex("#24272C"),
                Source = winnerImageSource
            };
            // The winner's avatar is centred in the left column across both rows, giving it the
            // full 90-unit height to centre in.
            var winnerBorder = new BorderView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 58,
                WidthRequest = 58,
                CornerRadius = 24,
                Content = winnerImage
            };
            Grid.SetRowSpan(winnerBorder, 2);
            Grid.SetColumn(winnerBorder, 0);
            congratulationsGrid.Children.Add(winnerBorder);

            // The cup sits in the right column opposite the avatar, also spanning both rows.
            var cupImage = new Image
            {
                Margin = new Thickness(10),
                Source = "cup"
            };
            Grid.SetRowSpan(cupImage, 2);
            Grid.SetColumn(cupImage, 2);
            congratulationsGrid.Children.Add(cupImage);

            // The top caption puts the translated prefix first and the bound Name after it.
            var winnerNameSpan = new Span();
            winnerNameSpan.SetBinding(Span.TextProperty, "Name");
            var congratulationsText = new FormattedString();
            congratulationsText.Spans.Add(new Span { Text = Translate("LeaderboardCongratulations") });
            congratulationsText.Spans.Add(winnerNameSpan);
            var congratulationsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 15,
                FormattedText = congratulationsText
            };
            Grid.SetColumn(congratulationsLabel, 1);
            Grid.SetRow(congratulationsLabel, 0);
            congratulationsGrid.Children.Add(congratulationsLabel);

            // Under the caption, the bound Points comes first with the translated suffix appended.
            var winnerPointsSpan = new Span();
            winnerPointsSpan.SetBinding(Span.TextProperty, "Points");
            var winnerPointsText = new FormattedString();
            winnerPointsText.Spans.Add(winnerPointsSpan);
            winnerPointsText.Spans.Add(new Span { Text = Translate("pts") });
            var winnerPointsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 17,
                FormattedText = winnerPointsText
            };
            Grid.SetColumn(winnerPointsLabel, 1);
            Grid.SetRow(winnerPointsLabel, 1);
            congratulationsGrid.Children.Add(winnerPointsLabel);

            root.Children.Add(congratulationsGrid);

            // Regular leaderboard row, hidden while the winner banner is shown
            var rankGrid = new Grid
            {
                ColumnSpacing = 0,
                IsVisible = true,
                RowSpacing = 0,
                HeightRequest = 65
            };

            // Uses the same two conditions as the banner trigger but sets IsVisible to false, so
            // the two grids always swap together.
            var rankTrigger = new MultiTrigger(typeof(Grid));
            rankTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("BindingContext.ShowCongratulations", BindingMode.OneWay, source: regionCollection),
                Value = "True"
            });
            rankTrigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Position"),
                Value = "1"
            });
            rankTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            rankGrid.Triggers.Add(rankTrigger);

            // The first column is Auto-sized to the position text; the remaining width splits
            // 20/50/23 among avatar, names and points.
            rankGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rankGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            rankGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            rankGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(23, GridUnitType.Star) });
            // The fixed row heights add up to 29 + 26 + 10 = 65, matching HeightRequest.
            rankGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(29) });
            rankGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(26) });
            rankGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });

            // The highlight appears only for the entry whose IsCurrentUser is true. It spans all 4
            // columns and 3 rows and is added first, so it stays behind the row content.
            var gradientFrame = new CustomGradient45Frame
            {
                Margin = new Thickness(12, 0),
                CornerRadius = 8
            };
            gradientFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCurrentUser");
            Grid.SetColumnSpan(gradientFrame, 4);
            Grid.SetRowSpan(gradientFrame, 3);
            rankGrid.Children.Add(gradientFrame);

            // This label spans all three rows in the Auto column. Its width therefore follows the
            // text, so "100" takes more space than "1" and narrows the star columns.
            var positionLabel = new Label
            {
                Margin = new Thickness(16, 0, 0, 0),
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center
            };
            positionLabel.SetBinding(Label.TextProperty, "Position");
            Grid.SetRowSpan(positionLabel, 3);
            Grid.SetColumn(positionLabel, 0);
            rankGrid.Children.Add(positionLabel);

            var avatarImageSource = new UriImageSource();
            avatarImageSource.SetBinding(UriImageSource.UriProperty, "Image");
            var avatarImage = new Image
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.FromHex("#24272C"),
                Source = avatarImageSource
            };
            // The avatar spans rows 0 and 1 (55 units) and is bottom-aligned. The 48-unit circle
            // thus leaves 7 units above it and ends where the separator row begins.
            var avatarBorder = new BorderView
            {
                HeightRequest = 48,
                BackgroundColor = Color.FromHex("#24272C"),
                WidthRequest = 48,
                CornerRadius = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Content = avatarImage
            };
            Grid.SetRowSpan(avatarBorder, 2);
            Grid.SetColumn(avatarBorder, 1);
            rankGrid.Children.Add(avatarBorder);

            // The nickname is bottom-aligned in the 29-unit top row so it sits directly above the
            // name in row 1.
            var nicknameLabel = new Label
            {
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.End
            };
            nicknameLabel.SetBinding(Label.TextProperty, "Nickname");
            Grid.SetColumn(nicknameLabel, 2);
            Grid.SetRow(nicknameLabel, 0);
            rankGrid.Children.Add(nicknameLabel);

            var nameLabel = new Label
            {
                FontSize = 13,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#5D5E61")
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 2);
            Grid.SetRow(nameLabel, 1);
            rankGrid.Children.Add(nameLabel);

            // Points share the top row with the nickname, in the last column.
            var pointsSpan = new Span();
            pointsSpan.SetBinding(Span.TextProperty, "Points");
            var pointsText = new FormattedString();
            pointsText.Spans.Add(pointsSpan);
            pointsText.Spans.Add(new Span { Text = Translate("pts") });
            var pointsLabel = new Label
            {
                FontSize = 13,
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = pointsText
            };
            Grid.SetColumn(pointsLabel, 3);
            Grid.SetRow(pointsLabel, 0);
            rankGrid.Children.Add(pointsLabel);

            // The separator is anchored to the bottom of the 10-unit spacer row and spans only
            // columns 2–3, so it starts after the avatar. SeparatorVisible lets each entry hide
            // it.
            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#2E3033")
            };
            separator.SetBinding(VisualElement.IsVisibleProperty, "SeparatorVisible");
            Grid.SetColumn(separator, 2);
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 2);
            rankGrid.Children.Add(separator);

            // Both grids occupy the root's single cell, so they overlap, and the triggers decide
            // which one is seen.
            root.Children.Add(rankGrid);

            return root;
        }
    }
}
