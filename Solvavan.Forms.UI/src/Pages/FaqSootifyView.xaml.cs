/*
 * Code-behind for a page bound to FaqSootifyViewModel, presented with NoHistory so it is not kept
 * for back navigation.
 */
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solvavan.Core.ViewModels;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class FaqSootifyView : MvxContentPageBaseMusic<FaqSootifyViewModel>
    {
        public FaqSootifyView()
        {
            // Builds the page from its XAML markup.
            InitializeComponent();
        }
    }
}
