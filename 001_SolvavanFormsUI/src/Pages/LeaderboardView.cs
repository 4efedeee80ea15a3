using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardView : MvxContentPageBaseMusic<LeaderboardViewModel>
    {
        
    }
}
