/*
 * Code-behind for a contact page bound to ContactUsViewModel, presented without navigation history
 * and with its XAML compiled at build time.
 */
using Solvavan.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvvmCross.Forms.Presenters.Attributes.MvxContentPagePresentationAttribute(NoHistory = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsView : MvxContentPageBaseMusic<ContactUsViewModel>
    {
        public ContactUsView()
        {
            // Builds the page's controls from its XAML; code that uses named controls must come
            // after this call.
            InitializeComponent();
        }
    }
}
