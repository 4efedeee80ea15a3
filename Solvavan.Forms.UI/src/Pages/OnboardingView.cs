/*
 * Animates the text of an onboarding carousel as the user moves between slides. Each label in the
 * slide template is recorded in labels when it first receives a binding context, so the list order
 * follows the order in which labels got their slides. On a position change, the label at the
 * previous position is faded out with a duration of 500, and the label at the new position is
 * faded in with a duration of 9000 and a slight horizontal shift. All of this is set through
 * attached properties of AnimationEffect. The first recorded label gets the fade-in settings
 * directly, so the opening slide animates without any position change.
 */
using System;
using System.Collections.Generic;
using Solvavan.Core.ViewModels;
using Solvavan.Forms.UI.Effects;
using MvvmCross.Forms.Presenters.Attributes;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.Pages
{
    [MvxContentPagePresentation(NoHistory = true)]
    public partial class OnboardingView : MvxContentPageBaseMusic<OnboardingViewModel>
    {
        /// <summary>
        /// PositionChanged indexes this list by carousel position, which matches the slides only
        /// while labels are added in slide order.
        /// </summary>
        List<Label> labels = new List<Label>();
        public OnboardingView()
        {
            InitializeComponent();
            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void CarouselView_CurrentItemChanged(System.Object sender, Xamarin.Forms.CurrentItemChangedEventArgs e)
        {
            try
            {
                var visuals = OnboardCarousel.GetChildElements(new Point(100, 100));
                var currentItem = OnboardCarousel.CurrentItem;
                var template = OnboardCarousel.ItemTemplate.Values;
            }
            catch (Exception exception)
            {
            }

        }

        private void OnboardCarousel_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            try
            {
                // If either position has no recorded label yet, the indexer throws and the catch
                // leaves the rest unanimated. For example, moving from 0 to 3 with three labels
                // fades out label 0 but skips label 3.
                var previousLabel = labels[e.PreviousPosition];
                AnimationEffect.SetDuration(previousLabel, 500);
                AnimationEffect.SetInterpolator(previousLabel, AnimationEffect.Interpolator.CustomEase);
                AnimationEffect.SetFadeTo(previousLabel, 0);
                AnimationEffect.SetTranslateXTo(previousLabel, 0);
                AnimationEffect.SetStartDelay(previousLabel, 0);
                
                
                var currentLabel = labels[e.CurrentPosition];
                AnimationEffect.SetDuration(currentLabel, 9000);
                AnimationEffect.SetInterpolator(currentLabel, AnimationEffect.Interpolator.CustomEase);
                AnimationEffect.SetFadeTo(currentLabel, 1);
                // Fades to fully opaque with a TranslateXTo of 0.05, starting after a delay of
                // 200.
                AnimationEffect.SetTranslateXTo(currentLabel, 0.05);
                AnimationEffect.SetStartDelay(currentLabel, 200);
                
            }
            catch (Exception exception)
            {

            }
        }

        void Label_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        void OnboardCarousel_ChildrenReordered(System.Object sender, System.EventArgs e)
        {
        }

        void OnboardCarousel_ChildAdded(System.Object sender, Xamarin.Forms.ElementEventArgs e)
        {
        }

        void OnboardCarousel_Scrolled(System.Object sender, Xamarin.Forms.ItemsViewScrolledEventArgs e)
        {
        }

        void Label_ChildAdded(System.Object sender, Xamarin.Forms.ElementEventArgs e)
        {

        }

        void Label_BindingContextChanged(System.Object sender, System.EventArgs e)
        {
            // A label is listed once, when it first gets a slide; a later or cleared context adds
            // no duplicate or empty entry.
            var label = sender as Label;
            if (label.BindingContext == null || labels.Contains(label))
                return;
            labels.Add(label);

            // This runs for every newly recorded label, so the first label's fade-in settings are
            // reapplied each time another label joins.
            var firstLabel = labels[0];
            
            AnimationEffect.SetDuration(firstLabel, 9000);
            AnimationEffect.SetInterpolator(firstLabel, AnimationEffect.Interpolator.CustomEase);
            AnimationEffect.SetFadeTo(firstLabel, 1);
            AnimationEffect.SetTranslateXTo(firstLabel, 0.05);
            AnimationEffect.SetStartDelay(firstLabel, 200);
        }
    }
}
