// Stand-in for the Lottie.Forms package: the view that plays a Lottie animation. It only keeps
// its values; a phone's renderer would draw the animation.
namespace Lottie.Forms
{
    using Xamarin.Forms;

    public class AnimationView : View
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), null);

        public static readonly BindableProperty LoopProperty =
            BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false);

        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(nameof(Speed), typeof(float), typeof(AnimationView), 1f);

        public string Animation
        {
            get { return (string)this.GetValue(AnimationProperty); }
            set { this.SetValue(AnimationProperty, value); }
        }

        public bool Loop
        {
            get { return (bool)this.GetValue(LoopProperty); }
            set { this.SetValue(LoopProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)this.GetValue(AutoPlayProperty); }
            set { this.SetValue(AutoPlayProperty, value); }
        }

        public float Speed
        {
            get { return (float)this.GetValue(SpeedProperty); }
            set { this.SetValue(SpeedProperty, value); }
        }
    }
}
