/*
 * Maps a value to whether it holds something: a non-blank string or any non-null object gives
 * true, and IsInverted flips the result.
 */
using System.Globalization;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class ObjectToBooleanConverter : IValueConverter, IMarkupExtension
    {
        public bool IsInverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isValid = false;

            if (value is string str)
            {
                isValid = !String.IsNullOrWhiteSpace(str);
            }
            else
            {
                isValid = value is not null;
            }

            return IsInverted ? !isValid : isValid;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value;

        /// <summary>
        /// Returning itself lets XAML use the converter directly as a markup extension.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
            => this;
    }
}
