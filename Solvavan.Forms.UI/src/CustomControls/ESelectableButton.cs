/*
 * A Xamarin.Forms Button subclass that adds bindable settings for four separate corner radii, a
 * click color, an active flag and an active color. Each setting is a public property backed by a
 * static BindableProperty, so it can be set from XAML, styles, bindings or code. The class itself
 * only stores these values and reads none of them.
 */
using Xamarin.Forms;

namespace Solvavan.Forms.UI.CustomControls
{
    public class ESelectableButton : Button
    {
        /// <summary>
        /// One default shared by all four corner properties, so an unset corner reads back as 2.
        /// </summary>
        public const int DefaultCornerRadiusValue = 2;

        public ESelectableButton()
        {
        }

        /// <summary>
        /// Each wrapper property goes through GetValue and SetValue, so XAML, bindings, styles and
        /// code all read and write the same stored value; the getter's cast depends on the stored
        /// value having the registered type.
        /// </summary>
        public int CornerRadiusLeft
        {
            get => (int) GetValue(CornerRadiusLeftProperty);
            set => SetValue(CornerRadiusLeftProperty, value);
        }

        public int CornerRadiusTop
        {
            get => (int) GetValue(CornerRadiusTopProperty);
            set => SetValue(CornerRadiusTopProperty, value);
        }

        public int CornerRadiusRight
        {
            get => (int) GetValue(CornerRadiusRightProperty);
            set => SetValue(CornerRadiusRightProperty, value);
        }

        public int CornerRadiusBottom
        {
            get => (int) GetValue(CornerRadiusBottomProperty);
            set => SetValue(CornerRadiusBottomProperty, value);
        }

        public Color ClickColor
        {
            get => (Color) GetValue(ClickColorProperty);
            set => SetValue(ClickColorProperty, value);
        }

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public Color ActiveColor
        {
            get => (Color) GetValue(ActiveColorProperty);
            set => SetValue(ActiveColorProperty, value);
        }

        /// <summary>
        /// The four corner properties are registered the same way and are independent, so setting
        /// one corner leaves the other three at 2.
        /// </summary>
        public static readonly BindableProperty CornerRadiusLeftProperty =
            BindableProperty.Create(nameof(CornerRadiusLeft), typeof(int), typeof(int), DefaultCornerRadiusValue);

        public static readonly BindableProperty CornerRadiusTopProperty =
            BindableProperty.Create(nameof(CornerRadiusTop), typeof(int), typeof(int), DefaultCornerRadiusValue);

        public static readonly BindableProperty CornerRadiusRightProperty =
            BindableProperty.Create(nameof(CornerRadiusRight), typeof(int), typeof(int), DefaultCornerRadiusValue);

        public static readonly BindableProperty CornerRadiusBottomProperty =
            BindableProperty.Create(nameof(CornerRadiusBottom), typeof(int), typeof(int), DefaultCornerRadiusValue);

        /// <summary>
        /// Defaults are blue for ClickColor, false for IsActive and red for ActiveColor.
        /// </summary>
        public static readonly BindableProperty ClickColorProperty =
            BindableProperty.Create(nameof(ClickColor), typeof(Color), typeof(Color), Color.Blue);

        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(bool), false);

        public static readonly BindableProperty ActiveColorProperty =
            BindableProperty.Create(nameof(ActiveColor), typeof(Color), typeof(Color), Color.Red);
    }
}
