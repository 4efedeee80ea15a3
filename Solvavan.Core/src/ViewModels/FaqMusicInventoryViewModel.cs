/*
 * Backs a help screen with no state or commands of its own; it only passes its services to the
 * base content view model.
 */
using Solvavan.Core.Services;
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace Solvavan.Core.ViewModels
{
    public class FaqMusicInventoryViewModel : BaseContentViewModel
    {
        public FaqMusicInventoryViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, ISharedDataService sharedDataService) : base(logProvider, navigationService, sharedDataService)
        {
        }
    }
}
