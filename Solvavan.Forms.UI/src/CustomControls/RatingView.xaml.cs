/*
 * Runs a two-stage yes/no prompt. A yes on enjoyGrid brings in ratingGrid, and a no brings in
 * feedbackGrid, while enjoyGrid fades out. A yes or no on that second grid fades it out, disables
 * the view and hands off to one of four bindable ICommand properties. Each transition is set up
 * only by assigning AnimationEffect values on the grids, all with a start delay of 100. The grids
 * and the Clicked handlers come from the XAML markup loaded by InitializeComponent.
 */
using Solvavan.Forms.UI.Effects;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    public partial class RatingView : Grid
    {
        /// <summary>
        /// Each of the four commands matches one answer on the second stage; the handlers below
        /// call them with a null parameter.
        /// </summary>
        public static readonly BindableProperty RatingYesCommandProperty = BindableProperty.Create("RatingYesCommand",
                                                typeof(ICommand),
                                                typeof(RatingView));


        public static readonly BindableProperty RatingNoCommandProperty = BindableProperty.Create("RatingNoCommand",
                                                typeof(ICommand),
                                                typeof(RatingView));

        public static readonly BindableProperty FeedbackYesCommandProperty = BindableProperty.Create("FeedbackYesCommand",
                                                typeof(ICommand),
                                                typeof(RatingView));

        public static readonly BindableProperty FeedbackNoCommandProperty = BindableProperty.Create("FeedbackNoCommand",
                                        typeof(ICommand),
                                        typeof(RatingView));

        /// <summary>
        /// Rating Command
        /// </summary>
        public ICommand RatingYesCommand
        {
            get { return (ICommand)GetValue(RatingYesCommandProperty); }
            set { SetValue(RatingYesCommandProperty, value); }
        }

        /// <summary>
        /// Rating Command
        /// </summary>
        public ICommand RatingNoCommand
        {
            get { return (ICommand)GetValue(RatingNoCommandProperty); }
            set { SetValue(RatingNoCommandProperty, value); }
        }

        /// <summary>
        /// FeedBack Command
        /// </summary>
        public ICommand FeedbackYesCommand
        {
            get { return (ICommand)GetValue(FeedbackYesCommandProperty); }
            set { SetValue(FeedbackYesCommandProperty, value); }
        }

        /// <summary>
        /// FeedBack Command
        /// </summary>
        public ICommand FeedbackNoCommand
        {
            get { return (ICommand)GetValue(FeedbackNoCommandProperty); }
            set { SetValue(FeedbackNoCommandProperty, value); }
        }

        /// <summary>
        /// Base length for the AnimationEffect durations: slide-ins use it whole (500) and
        /// fade-outs use half (500 / 2 = 250).
        /// </summary>
        int duration = 500;

        public RatingView()
        {
            // Loads the XAML that supplies enjoyGrid, ratingGrid, feedbackGrid and the click
            // wiring, so it must run before any handler can touch those grids.
            InitializeComponent();
        }

        private void OnEnjoyNo_Clicked(object sender, EventArgs e)
        {
            // Offsets feedbackGrid 500 to the left before showing it, so that with the translate
            // target of 0 set below it moves in from the side rather than appearing in place.
            feedbackGrid.TranslationX = -500;
            feedbackGrid.IsVisible = true;
            AnimationEffect.SetDuration(feedbackGrid, duration);
            AnimationEffect.SetTranslateXTo(feedbackGrid, 0);
            AnimationEffect.SetStartDelay(feedbackGrid, 100);
            AnimationEffect.SetDuration(enjoyGrid, duration / 2);
            AnimationEffect.SetFadeTo(enjoyGrid, 0);
            AnimationEffect.SetStartDelay(enjoyGrid, 100);
        }

        private void OnEnjoyYes_Clicked(object sender, EventArgs e)
        {
            // Mirrors the no path: ratingGrid starts 500 to the right, so it comes in from the
            // side opposite feedbackGrid.
            ratingGrid.TranslationX = 500;
            ratingGrid.IsVisible = true;
            AnimationEffect.SetDuration(ratingGrid, duration);
            AnimationEffect.SetTranslateXTo(ratingGrid, 0);
            AnimationEffect.SetStartDelay(ratingGrid, 100);

            AnimationEffect.SetDuration(enjoyGrid, duration / 2);
            AnimationEffect.SetFadeTo(enjoyGrid, 0);
            AnimationEffect.SetStartDelay(enjoyGrid, 100);
        }

        private void OnFeedbackNo_Clicked(object sender, EventArgs e)
        {
            // Turns off the whole view before the fade and the command, so the answer stands;
            // nothing in this class sets IsEnabled back to true.
            IsEnabled = false;
            AnimationEffect.SetDuration(feedbackGrid, duration / 2);
            AnimationEffect.SetFadeTo(feedbackGrid, 0);
            AnimationEffect.SetStartDelay(feedbackGrid, 100);

            // The fade is set up whatever happens here; the command runs only when
            // CanExecute(null) returns true.
            if (FeedbackNoCommand.CanExecute(null)) FeedbackNoCommand.Execute(null);
        }

        private void OnFeedbackYes_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            AnimationEffect.SetDuration(feedbackGrid, duration / 2);
            AnimationEffect.SetFadeTo(feedbackGrid, 0);
            AnimationEffect.SetStartDelay(feedbackGrid, 100);

            // Same as the no answer above, except that it calls FeedbackYesCommand.
            if (FeedbackYesCommand.CanExecute(null)) FeedbackYesCommand.Execute(null);
        }

        private void OnRatingNo_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            AnimationEffect.SetDuration(ratingGrid, duration / 2);
            AnimationEffect.SetFadeTo(ratingGrid, 0);
            AnimationEffect.SetStartDelay(ratingGrid, 100);

            // Fades ratingGrid out over 250, then runs RatingNoCommand only if CanExecute(null)
            // allows it.
            if (RatingNoCommand.CanExecute(null)) RatingNoCommand.Execute(null);
        }

        private void OnRatingYes_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            AnimationEffect.SetDuration(ratingGrid, duration / 2);
            AnimationEffect.SetFadeTo(ratingGrid, 0);
            AnimationEffect.SetStartDelay(ratingGrid, 100);

            // Same check as RatingNoCommand, with a null parameter passed to both CanExecute and
            // Execute.
            if (RatingYesCommand.CanExecute(null)) RatingYesCommand.Execute(null);
        }
    }
}
