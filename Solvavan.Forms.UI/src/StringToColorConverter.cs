using System;
using System.Globalization;
using Xamarin.Forms;

namespace Solvavan.Forms.UI
{
    /// <summary>
    /// Turns a colour text such as "#F6B93B" into a Color.
    /// </summary>
    public class StringToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string hex ? Color.FromHex(hex) : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
