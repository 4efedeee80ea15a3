using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// A progress diagram showing Progress (0 to 1); the renderer draws it in the VisualType form.
    /// </summary>
    public class EProgressBar : View
    {
        public enum ViewType
        {
            RadialReverse
        }

        public static readonly BindableProperty VisualTypeProperty =
            BindableProperty.Create("VisualType", typeof(ViewType), typeof(EProgressBar), ViewType.RadialReverse);

        public static readonly BindableProperty RadialThicknessBackgroundProperty =
            BindableProperty.Create("RadialThicknessBackground", typeof(int), typeof(EProgressBar), 0);

        public static readonly BindableProperty RadialThicknessForegroundProperty =
            BindableProperty.Create("RadialThicknessForeground", typeof(int), typeof(EProgressBar), 0);

        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create("Progress", typeof(double), typeof(EProgressBar), 0d);
    }
}
