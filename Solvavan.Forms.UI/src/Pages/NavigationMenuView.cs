/*
 * Shows the navigation menu page and, each time it appears, gives every child of
 * navigationListView AnimationEffect settings: an X target of 0, a duration of 350, a custom ease
 * and staggered start delays.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Solvavan.Core.ViewModels;
using MvvmCross.Forms.Presenters.Attributes;
using Solvavan.Forms.UI.Effects;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(WrapInNavigationPage = true, NoHistory = false)]
    public partial class NavigationMenuView
    {
        public NavigationMenuView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The settings are applied again on every appearance, not just at construction.
            NavigationAppearing();
        }

        public void NavigationAppearing()
        {
            try
            {
                int delay = 0;
                int duration = 350;
                foreach (var item in navigationListView.Children)
                {
                    AnimationEffect.SetTranslateXTo(item, 0);
                    AnimationEffect.SetDuration(item, duration);
                    AnimationEffect.SetInterpolator(item, AnimationEffect.Interpolator.CustomEase);
                    // The increment happens before the call, so the first three items get delays
                    // of 40, 80 and 120.
                    AnimationEffect.SetStartDelay(item, delay += 40);
                }
            }
            catch
            {
            }
        }

    }
}
