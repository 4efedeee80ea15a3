/*
 * Xamarin.Forms page for ReferralViewModel, presented by MvvmCross with NoHistory set.
 */
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.CustomControls;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class ReferralView : MvxContentPageBaseMusic<ReferralViewModel>
    {
        public ReferralView()
        {
            // Builds the controls from the paired XAML; they can't be used before this call.
            InitializeComponent();
        }
    }
}
