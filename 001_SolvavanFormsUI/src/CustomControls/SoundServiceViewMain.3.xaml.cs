using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Solvavan.Core;
using System.Timers;

namespace Solvavan.Forms.UI.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoundServiceViewMain : Grid
    {
        /// <summary>
        /// One-way from parent to control, default null; OnParentBindingContextPropertyChanged runs
        /// only when the value changes.
        /// </summary>
        public static readonly BindableProperty ParentBindingContextProperty =
            BindableProperty.Create(nameof(ParentBindingContext), typeof(object), typeof(SoundServiceViewMain), null, BindingMode.OneWay, null, OnParentBindingContextPropertyChanged);
    }
}
