/*
 * Turns a whitespace-separated string into a comma-separated list; other values come back as their
 * ToString text, and ConvertBack passes values through unchanged.
 */
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class FaultCodeToUiConverter : IValueConverter
    {
        public bool IsInverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string source)
            {
                var cleanedInput = Regex.Replace(source, @"\r\n?|\n", " ");
                // Runs of spaces and line breaks become a single separator: "P0101\nP0102  P0103"
                // gives "P0101, P0102, P0103".
                var tokens = cleanedInput.Split(" ", StringSplitOptions.RemoveEmptyEntries);
                return string.Join(", ", tokens);
            }

            // A null value gives null.
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value;
    }
}
