/*
 * Builds the leaderboard page's compiled XAML, then gives eight named images their pictures from
 * embedded resources. Seven of them share one button image and the eighth gets a separate
 * total-score image.
 */
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.Pages.Common;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardView : MvxContentPageBaseMusic<LeaderboardViewModel>
    {
        public LeaderboardView()
        {
            // This must run before the image assignments, because it creates the image0 to image7
            // elements that they set.
            InitializeComponent();

            image0.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image1.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image2.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image3.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image4.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image5.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            image6.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.top_score_button.png");
            // Only image7 uses this resource, unlike the seven above.
            image7.Source = ImageSource.FromResource("Solvavan.Forms.UI.Images.total_score_btn.png");
        }
    }
}
