using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solvavan.Core.ViewModels;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentationAttribute(NoHistory = true)]
    public partial class FaqView : MvxContentPageBaseMusic<FaqViewModel>
    {
        public FaqView()
        {
            InitializeComponent();
        }
    }
}
