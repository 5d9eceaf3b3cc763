/*
 * Collapses each run of consecutive line feeds in a string to one; other values pass through
 * unchanged.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class RemoveDuplicateNewlinesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string input)
            {
                // Only adjacent "\n" merge: "a\n\n\nb" gives "a\nb", while "a\r\n\r\nb" stays as
                // it is.
                return Regex.Replace(input, @"\n+", "\n");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("ConvertBack is not supported for this converter.");
        }
    }
}
