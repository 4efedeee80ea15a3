using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    /// <summary>
    /// The rounded background card of a list row; the renderer paints CardBackgroundColor.
    /// </summary>
    public class ECardView : ContentView
    {
        public static readonly BindableProperty CardBackgroundColorProperty =
            BindableProperty.Create(nameof(CardBackgroundColor), typeof(Color), typeof(ECardView), Color.Default);

        public Color CardBackgroundColor
        {
            get => (Color)GetValue(CardBackgroundColorProperty);
            set => SetValue(CardBackgroundColorProperty, value);
        }
    }
}
