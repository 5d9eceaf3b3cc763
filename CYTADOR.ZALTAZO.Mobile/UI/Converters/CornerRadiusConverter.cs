using System;
using Microsoft.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters;

/// <summary>
///  this converter will make your UI elements have fully rounded corners based on their size.
/// </summary>
public class CornerRadiusConverter : IValueConverter
{
    /// <summary>
    /// Half the size gives a fully rounded shape, e.g. width 40 gives radius 20.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is double width)
        {
            return width / 2;
        }
        // Non-double values pass through unchanged.
        return value;

    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
    {
        throw new NotSupportedException();
    }
}
