/*
 * A WPF value converter that turns any bound value into true when it is null and false otherwise;
 * converting back always gives null.
 */
using System;
using System.Windows.Data;

namespace Norremex.Converters
{
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
