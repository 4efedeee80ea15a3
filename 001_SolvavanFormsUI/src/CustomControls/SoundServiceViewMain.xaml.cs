using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Solvavan.Forms.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoundServiceViewMain : Grid
    {
        public SoundServiceViewMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backed by a bindable property so the hosting page can bind its own data context here.
        /// </summary>
        public object ParentBindingContext
        {
            get
            {
                return GetValue(ParentBindingContextProperty);
            }
            set
            {
                SetValue(ParentBindingContextProperty, value);
            }
        }

        static void OnParentBindingContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null and reference-equal values are ignored, so clearing the binding reassigns
            // nothing.
            if (newValue != oldValue && newValue != null)
                (bindable as SoundServiceViewMain).ParentBindingContext = newValue;
        }
    }
}
