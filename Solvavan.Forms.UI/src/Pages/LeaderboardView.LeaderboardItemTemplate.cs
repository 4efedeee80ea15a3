/*
 * Builds in code the visual tree for one leaderboard entry: an outer Grid that holds a winner
 * congratulations card and a regular ranking row in the same cell. LoadDataTemplate first looks up
 * the element named regionCollection through parentValues, so that both parts can bind to its
 * BindingContext.ShowCongratulations, while all other bindings resolve against the entry itself.
 * Two mirrored MultiTriggers show the card and hide the row only when that flag is on and Position
 * is 1, so at most one of the two is visible per entry. A fresh NameScope on the container lets
 * the name gradientFrame resolve per item.
 */
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XamEffects;

namespace Solvavan.Forms.UI.Pages
{
    public partial class LeaderboardView : MvxContentPageBaseMusic<LeaderboardViewModel>
    {
        private sealed partial class LeaderboardItemTemplate
        {
            /// <summary>
            /// Returns a new container on every call, so each item gets its own controls, name
            /// scope and triggers rather than sharing instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Stays null if no parent resolves the name, in which case the two
                // ShowCongratulations bindings below get no explicit source.
                object regionCollection = null;
                // Walks parentValues in order and stops at the first Element whose FindByName
                // finds regionCollection; entries that are not Elements are skipped.
                foreach (var parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        regionCollection = element.FindByName("regionCollection");
                        if (regionCollection != null)
                            break;
                    }
                }

                // Shared by the winner avatar and the row avatar so the space behind an image that
                // has not loaded yet looks the same in both.
                var avatarBackground = Color.FromRgb(36, 39, 44);

                // Both child grids are added without row or column settings, so they sit in the
                // same cell and overlap; visibility alone decides which one is seen.
                var container = new Grid();
                // Scoping names to this container keeps gradientFrame registrations of different
                // items from clashing.
                var nameScope = new NameScope();
                NameScope.SetNameScope(container, nameScope);

                // Winner card, shown only for the first place when congratulations are on
                var congratulationsGrid = new Grid
                {
                    Margin = new Thickness(15, 0),
                    IsVisible = false,
                    RowSpacing = 0,
                    HeightRequest = 90
                };

                // The setter applies only while every condition holds; once either stops matching,
                // IsVisible returns to the false set above.
                var congratulationsTrigger = new MultiTrigger(typeof(Grid));
                congratulationsTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("BindingContext.ShowCongratulations", BindingMode.OneWay, source: regionCollection),
                    Value = "True"
                });
                // Position is bound without a source, so it reads from the entry's own
                // BindingContext, unlike the condition above.
                congratulationsTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Position"),
                    Value = "1"
                });
                congratulationsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                congratulationsGrid.Triggers.Add(congratulationsTrigger);

                // Star widths 25/50/25 split the width in quarter/half/quarter, e.g. 300 units
                // gives 75, 150 and 75.
                congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
                congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
                congratulationsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
                // Two default rows share the 90-unit HeightRequest, 45 each, giving the greeting
                // the top half and the points the bottom half.
                congratulationsGrid.RowDefinitions.Add(new RowDefinition());
                congratulationsGrid.RowDefinitions.Add(new RowDefinition());

                // Spans all three columns and both rows so it forms the background behind the
                // avatar, text and cup.
                var congratulationsFrame = new CustomGradient45Frame { CornerRadius = 8 };
                Grid.SetColumnSpan(congratulationsFrame, 3);
                Grid.SetRowSpan(congratulationsFrame, 2);
                congratulationsGrid.Children.Add(congratulationsFrame);

                // The avatar image source is bound to the entry's Image property, so the picture
                // follows the item it is shown for.
                var winnerAvatarSource = new UriImageSource();
                winnerAvatarSource.SetBinding(UriImageSource.UriProperty, "Image");
                var winnerAvatar = new BorderView
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 58,
                    WidthRequest = 58,
                    CornerRadius = 24,
                    Content = new Image
                    {
                        BackgroundColor = avatarBackground,
                        Source = winnerAvatarSource
                    }
                };
                // Spanning both rows with Center options puts the 58-unit avatar in the middle of
                // the left quarter.
                Grid.SetRowSpan(winnerAvatar, 2);
                Grid.SetColumn(winnerAvatar, 0);
                congratulationsGrid.Children.Add(winnerAvatar);

                // Placed in the right quarter, mirroring the avatar on the left.
                var cupImage = new Image
                {
                    Margin = new Thickness(10),
                    Source = "cup"
                };
                Grid.SetRowSpan(cupImage, 2);
                Grid.SetColumn(cupImage, 2);
                congratulationsGrid.Children.Add(cupImage);

                var winnerNameSpan = new Span();
                winnerNameSpan.SetBinding(Span.TextProperty, "Name");
                var congratulationsText = new FormattedString();
                // The greeting is resolved once while the template is built and assigned as plain
                // text, then followed by the bound Name span.
                congratulationsText.Spans.Add(new Span { Text = (string)new TranslateExtension { Text = "LeaderboardCongratulations" }.ProvideValue(null) });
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

                var winnerPointsSpan = new Span();
                winnerPointsSpan.SetBinding(Span.TextProperty, "Points");
                var winnerPointsText = new FormattedString();
                winnerPointsText.Spans.Add(winnerPointsSpan);
                // The unit suffix is fixed at build time; only the Points span before it updates
                // with the binding.
                winnerPointsText.Spans.Add(new Span { Text = (string)new TranslateExtension { Text = "pts" }.ProvideValue(null) });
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

                container.Children.Add(congratulationsGrid);

                // Regular leaderboard row, hidden for the winner while the card is shown
                var rowGrid = new Grid
                {
                    ColumnSpacing = 0,
                    IsVisible = true,
                    RowSpacing = 0,
                    HeightRequest = 65
                };

                // Same two conditions as the card trigger but sets false, so the regular row is
                // hidden exactly when the card is shown and reappears otherwise.
                var rowTrigger = new MultiTrigger(typeof(Grid));
                rowTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("BindingContext.ShowCongratulations", BindingMode.OneWay, source: regionCollection),
                    Value = "True"
                });
                rowTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("Position"),
                    Value = "1"
                });
                rowTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                rowGrid.Triggers.Add(rowTrigger);

                // The Auto column fits the position number; the other three split what remains as
                // 20/50/23 stars, e.g. 279 units left gives 60, 150 and 69.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(23, GridUnitType.Star) });
                // Fixed row heights 29 + 26 + 10 add up to the 65-unit HeightRequest, with the
                // last row holding the separator.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(29) });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(26) });
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });

                var gradientFrame = new CustomGradient45Frame
                {
                    Margin = new Thickness(12, 0),
                    CornerRadius = 8
                };
                // The gradient background shows only for the entry whose IsCurrentUser is true,
                // highlighting that user's row.
                gradientFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCurrentUser");
                // Spans all four columns and three rows so it lies behind every other child of the
                // row.
                Grid.SetColumnSpan(gradientFrame, 4);
                Grid.SetRowSpan(gradientFrame, 3);
                // Registers the frame in this item's scope so FindByName on the container can find
                // it.
                nameScope.RegisterName("gradientFrame", gradientFrame);
                // StyleId is filled with the same name only if nothing else has set it.
                if (gradientFrame.StyleId == null)
                    gradientFrame.StyleId = "gradientFrame";
                rowGrid.Children.Add(gradientFrame);

                var positionLabel = new Label
                {
                    Margin = new Thickness(16, 0, 0, 0),
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Spans all three rows and is centred vertically, so the number sits in the middle
                // of the 65-unit row.
                positionLabel.SetBinding(Label.TextProperty, "Position");
                Grid.SetRowSpan(positionLabel, 3);
                Grid.SetColumn(positionLabel, 0);
                rowGrid.Children.Add(positionLabel);

                var avatarSource = new UriImageSource();
                avatarSource.SetBinding(UriImageSource.UriProperty, "Image");
                // With VerticalOptions End across the first two rows (55 units), the 48-unit
                // avatar sits against the bottom of the text area, above the separator row.
                var avatar = new BorderView
                {
                    HeightRequest = 48,
                    BackgroundColor = avatarBackground,
                    WidthRequest = 48,
                    CornerRadius = 24,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.End,
                    Content = new Image
                    {
                        Aspect = Aspect.AspectFit,
                        BackgroundColor = avatarBackground,
                        Source = avatarSource
                    }
                };
                Grid.SetRowSpan(avatar, 2);
                Grid.SetColumn(avatar, 1);
                rowGrid.Children.Add(avatar);

                var nicknameLabel = new Label
                {
                    FontSize = 15,
                    VerticalTextAlignment = TextAlignment.End
                };
                // Aligned to the end of the 29-unit top row so the nickname rests just above the
                // name line below it.
                nicknameLabel.SetBinding(Label.TextProperty, "Nickname");
                Grid.SetColumn(nicknameLabel, 2);
                Grid.SetRow(nicknameLabel, 0);
                rowGrid.Children.Add(nicknameLabel);

                var nameLabel = new Label
                {
                    FontSize = 13,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromRgb(93, 94, 97)
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                Grid.SetColumn(nameLabel, 2);
                Grid.SetRow(nameLabel, 1);
                rowGrid.Children.Add(nameLabel);

                var pointsSpan = new Span();
                pointsSpan.SetBinding(Span.TextProperty, "Points");
                var pointsText = new FormattedString();
                pointsText.Spans.Add(pointsSpan);
                pointsText.Spans.Add(new Span { Text = (string)new TranslateExtension { Text = "pts" }.ProvideValue(null) });
                // Shares the top row with the nickname, so points and nickname line up along the
                // same baseline area.
                var pointsLabel = new Label
                {
                    FontSize = 13,
                    VerticalTextAlignment = TextAlignment.End,
                    FormattedText = pointsText
                };
                Grid.SetColumn(pointsLabel, 3);
                Grid.SetRow(pointsLabel, 0);
                rowGrid.Children.Add(pointsLabel);

                // End alignment and a height of 1 draw a thin line at the bottom of the 10-unit
                // last row.
                var separator = new BoxView
                {
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 1,
                    BackgroundColor = Color.FromRgb(46, 48, 51)
                };
                // Bound per entry, so each item decides whether its separator is drawn.
                separator.SetBinding(VisualElement.IsVisibleProperty, "SeparatorVisible");
                // Covers the name and points columns only, leaving the position and avatar columns
                // without a line.
                Grid.SetColumn(separator, 2);
                Grid.SetColumnSpan(separator, 2);
                Grid.SetRow(separator, 2);
                rowGrid.Children.Add(separator);

                container.Children.Add(rowGrid);
                // The container carries both the card and the row; the triggers above pick which
                // one is seen for this entry.
                return container;
            }
        }
    }
}
