/*
 * Halves a height to get a radius for rounded ends, returned as a double or, when
 * IsThicknessConverter is set, as a uniform Thickness.
 */
using System;
using System.Globalization;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class HeightToCornerRadiusConverter : IValueConverter
    {
        public bool IsThicknessConverter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (IsThicknessConverter)
            {
                if (value is double height)
                {
                    // Negative, NaN or infinite heights, and non-double values, give Thickness(0);
                    // a height of 40 gives Thickness(20).
                    if (height < 0 || double.IsNaN(height) || double.IsInfinity(height))
                    {
                        return new Thickness(0);
                    }
                    var cornerRadius = height / 2;
                    return new Thickness(cornerRadius);
                }

                return new Thickness(0);
            }
            // Here the value is cast directly, so a non-double throws; 40 gives 20, and zero,
            // negative or NaN heights give 0.
            double h = (double)value;
            if (h > 0) return h / 2;
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}
