// Stand-in for the MvvmCross.Forms package: hands an MvvmCross value converter to Xamarin.Forms
// bindings as a Forms converter.
namespace MvvmCross.Forms.Converters
{
    using System;
    using System.Globalization;
    using MvvmCross.Converters;
    using Xamarin.Forms;

    public class MvxNativeValueConverter : IValueConverter
    {
        public IMvxValueConverter Converter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Converter.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Converter.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
