/*
 * Binding converter that inverts a bool in both directions, so a view can bind to the opposite of
 * a view-model flag and write the inverse back.
 */
using System;
using System.Globalization;

namespace Solvavan.Core.Convertors
{
    using System;
    using System.Globalization;
    using MvvmCross.Converters;

    public class NegateBooleanValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(
            bool value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(
            bool value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return !value;
        }
    }
}
