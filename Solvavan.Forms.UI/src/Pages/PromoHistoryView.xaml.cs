/*
 * Code-behind for a page bound to PromoHistoryViewModel, presented by MvvmCross with NoHistory
 * set.
 */
using Solvavan.Core.ViewModels;

using MvvmCross.Forms.Presenters.Attributes;
using MvvmCross.Forms.Views;

using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
	[MvxContentPagePresentation(NoHistory = true)]
	public partial class PromoHistoryView : MvxContentPageBaseMusic<PromoHistoryViewModel>
	{
		public PromoHistoryView()
		{
			// Builds the controls declared in the page's XAML before the page is used.
			InitializeComponent();
		}
	}
}
