using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Solvavan.Forms.UI
{
    /// <summary>
    /// The Forms application: it holds the resources the pages share. The phone host sets its
    /// MainPage through the presenter.
    /// </summary>
    public partial class FormsApp : Application
    {
        public FormsApp()
        {
            InitializeComponent();
        }
    }
}
