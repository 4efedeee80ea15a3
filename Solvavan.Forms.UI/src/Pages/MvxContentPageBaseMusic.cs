/*
 * Redirects the back button on most pages to the view model's home command instead of normal back
 * navigation, except on four excluded page types, with default handling if the command throws.
 */
using Solvavan.Core.ViewModels.Base;
using MvvmCross.Forms.Views;
using MvvmCross.ViewModels;

namespace Solvavan.Forms.UI.Pages
{
    public class MvxContentPageBaseMusic<TViewModel> : MvxContentPage<TViewModel> where TViewModel: class, IMvxViewModel
	{
		public MvxContentPageBaseMusic()
		{
		}

		protected override bool OnBackButtonPressed()
		{
			bool val;
			// The comparison uses the exact runtime type, so a page derived from one of these
			// views is not excluded.
			if (GetType() != typeof(HomeView) && GetType() != typeof(NavigationMenuView) && GetType() != typeof(LoginView) && GetType() != typeof(ExchangingPointsTrackSelectorView))
			{
				try
				{
					(ViewModel as BaseContentViewModel).HomeCommand.Execute();
					val = true;
				}
				catch
				{
					// A view model that is not a BaseContentViewModel gives null from the cast, so
					// the call throws and ends up here.
					val = (base.OnBackButtonPressed());
				}
			}
			else
			{
				return (base.OnBackButtonPressed());
			}
			return val;
		}
	}
}
