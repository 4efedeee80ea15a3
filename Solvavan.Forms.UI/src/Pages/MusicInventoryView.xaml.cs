/*
 * Code-behind for an MvvmCross Forms page bound to MusicInventoryViewModel, presented with
 * NoHistory so it stays out of navigation history.
 */
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class MusicInventoryView : MvxContentPageBaseMusic<Core.ViewModels.MusicInventoryViewModel>
    {
        bool FirstInit = true;
        bool FirstClick = true;

        public MusicInventoryView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
