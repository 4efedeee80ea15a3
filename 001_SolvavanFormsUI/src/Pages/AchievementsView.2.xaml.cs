using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Solvavan.Forms.UI.CustomControls;
using Solvavan.Core.Models;

namespace Solvavan.Forms.UI.Pages
{
    public partial class AchievementsView : MvxContentPageBaseMusic<AchievementsViewModel>
    {
        public class GridDetails : Grid
        {
            public int ExpandedHeight;
            public StackLayout stackLayoutDetails;
            public Label labelDetails;
            BoxView boxViewDetails;

            public GridDetails()
            {
                HeightRequest = 1;
                VerticalOptions = LayoutOptions.FillAndExpand;
                WidthRequest = DisplayWidth;
                Padding = 0;
                Margin = new Thickness(20, 0);
                boxViewDetails = new BoxView { BackgroundColor = Color.FromRgb(35, 37, 41), CornerRadius = new CornerRadius(2, 12, 12, 12) };
                stackLayoutDetails = new StackLayout { Margin = 4, VerticalOptions = LayoutOptions.FillAndExpand };
                labelDetails = new Label { Text = "New", VerticalOptions = LayoutOptions.FillAndExpand, Margin = 4, TextColor = Color.FromRgb(145, 146, 148) };

                this.Children.Add(boxViewDetails);
                Children.Add(stackLayoutDetails);
                stackLayoutDetails.Children.Add(labelDetails);

                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition { Height = GridLength.Auto }
                };
                Grid.SetRow(stackLayoutDetails, 0);
            }
        }
    }
}
