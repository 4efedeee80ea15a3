/*
 * Content page bound to FaqMusicInventoryViewModel, which MvvmCross presents without keeping it in
 * the navigation history.
 */
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms.Xaml;
using Solvavan.Core.ViewModels;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class FaqMusicInventoryView : MvxContentPageBaseMusic<FaqMusicInventoryViewModel>
    {        
        /// <summary>
        /// InitializeComponent loads the paired XAML layout and must run before any of its controls
        /// are used.
        /// </summary>
        public FaqMusicInventoryView () { InitializeComponent (); }
    }
}
