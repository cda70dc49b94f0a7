/*
 * Turns a boolean into a WPF visibility the opposite way round, so a bound element collapses while
 * the value is true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Vellelia.CWSI.Client.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only a boxed true collapses; false, null or any non-boolean value gives Visible, so
            // an unset binding leaves the element shown.
            return (value is Boolean && (Boolean)value) ? Visibility.Collapsed : Visibility.Visible;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return (value is Visibility && (Visibility)value == Visibility.Visible);
        }
    }
}
