/*
 * A Frame that carries two bindable colors, a left and a right gradient color, each with a preset
 * hex default and one-way binding. The class itself only stores the values and draws nothing.
 */
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls {
    public class CustomGradient45Frame : Frame {
        /// <summary>
        /// The string name matches the CLR property below. A property never set reads back as its
        /// hex default.
        /// </summary>
        public static readonly BindableProperty BackgroundColorGradientLeftProperty =
            BindableProperty.Create("BackgroundColorGradientLeft", typeof(Color), typeof(Color), Xamarin.Forms.Color.FromHex("#9014ee"), BindingMode.OneWay);
        public static readonly BindableProperty BackgroundColorGradientRightProperty =
            BindableProperty.Create ("BackgroundColorGradientRight", typeof (Color), typeof (Color),Xamarin.Forms.Color.FromHex("#3905cd"), BindingMode.OneWay);

        public CustomGradient45Frame () { }
        public Color BackgroundColorGradientLeft {
            get {
                return (Color) GetValue (BackgroundColorGradientLeftProperty);
            }
            set {
                SetValue (BackgroundColorGradientLeftProperty, value);
            }
        }
        public Color BackgroundColorGradientRight {
            get {
                return (Color) GetValue (BackgroundColorGradientRightProperty);
            }
            set {
                SetValue (BackgroundColorGradientRightProperty, value);
            }
        }
    }
}
