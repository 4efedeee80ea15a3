/*
 * Content page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalOnBackView : ContentPage
    {
        public ModalOnBackView()
        {
            // Without this call the XAML-defined controls are never created.
            InitializeComponent();
        }
    }
}
