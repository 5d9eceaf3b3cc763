using System;
using Microsoft.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters;

/// <summary>
/// If used simply in a single binding, you can do {Binding IsDone, Converter={StaticResource InvertedBoolean}}.
/// Or, you can also use the Source property, which lets you grab an element by name using x:Name="MySwitch". 
/// which makes things like this even easier, as you don't need to go through the BindingContext: {Binding Source={x:Reference MySwitch}, Path=IsToggled, Converter={StaticResource InvertedBooleanConverter}}
/// </summary>
public class BooleanInvertedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
    {
        // Anything that is not a bool, null included, converts to false, in both directions.
        if (value is bool)
            return !((bool)value);
        else
            return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
    { 
        if (value is bool)
            return !((bool)value);
        else
            return false;
    } 

}
