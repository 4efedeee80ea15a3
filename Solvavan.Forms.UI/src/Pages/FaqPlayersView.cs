using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;

namespace Solvavan.Forms.UI.Pages
{
    /// <summary>
    /// Страница для отображения статьи содержащей варианты тонкой настройки внутренних плееров.
    /// </summary>
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class FaqPlayersView : MvxContentPageBaseMusic<FaqPlayersViewModel>
    {
        public FaqPlayersView()
        {
            // Loads the XAML; both notification-state sections and their bindings exist only after
            // this call.
            InitializeComponent();
        }
    }
}
