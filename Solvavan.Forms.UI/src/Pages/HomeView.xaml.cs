/*
 * Page presented with no navigation history; each appearance resyncs the shared animated balance,
 * and the back button is swallowed while a static flag stays raised for two seconds.
 */
using System.Threading;
using System.Threading.Tasks;
using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class HomeView : MvxContentPageBaseMusic<HomeViewModel>
	{
	    public static bool doubleBackToExitPressedOnce = false;

        public HomeView ()
		{
            InitializeComponent ();
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewModel.SharedData.SynchronizeAnimatedBalance();
        }

        protected override bool OnBackButtonPressed()
        {
            doubleBackToExitPressedOnce = true;

            // Each press starts its own thread-pool task that clears the flag after 2000 ms, so an
            // earlier press's task can clear it sooner.
            Task.Run(() =>
            {
                try
                {
                    Thread.Sleep(2000);
                    doubleBackToExitPressedOnce = false;
                }

                catch
                {
                   // ignored
                }
            });

            // Returning true consumes the press, so the page never navigates back.
            return true;
        }

    }
}
