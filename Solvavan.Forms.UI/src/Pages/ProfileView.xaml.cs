using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class ProfileView : MvxContentPageBaseMusic<ProfileViewModel>
    {
        public ProfileView()
        {
            InitializeComponent();
        }
    }
}
