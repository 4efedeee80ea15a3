/*
 * Code-behind for the ExchangePointsViewModel page, which MvvmCross shows without adding it to
 * navigation history.
 */
using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class ExchangePointsView : MvxContentPageBaseMusic<ExchangePointsViewModel>
    {
        public ExchangePointsView()
        {
            // Builds the XAML-declared layout; named elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
