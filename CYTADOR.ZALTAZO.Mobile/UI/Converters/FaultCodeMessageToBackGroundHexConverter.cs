using System;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters;

/// <summary>
/// Reads the background-color of the first div in the fault message HTML and returns it as a Color,
/// or #333 by default.
/// </summary>
public class FaultCodeMessageToBackGroundHexConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
    {
        // Default background color
        string backgroundHex = "#333";        

        if (value == null)
        {
            return Microsoft.Maui.Graphics.Color.FromArgb(backgroundHex);
        }

        string? html = value as string;
        if (html is not null)
        {
            // Remove unwanted leading characters (e.g. ";' target=")
            html = Regex.Replace(html, @"^;'>\b", "");

            // Replace HTML entity for non-breaking space (if any)
            html = html.Replace("&nbsp;", "");
            // These entities are not defined in XML and would make the parse fail.
            html = html.Replace("&ndash;", "");

            // Wrap the content in a root element to ensure valid XML/XHTML structure
            string xhtml = "<root>" + html + "</root>";

            // Parse the wrapped string with XDocument; HTML that is not valid XML keeps the default
            XDocument doc;
            try
            {
                doc = XDocument.Parse(xhtml);
            }
            catch (System.Xml.XmlException)
            {
                return Microsoft.Maui.Graphics.Color.FromArgb(backgroundHex);
            }

            // Get the style value from the first div element
            string styleValue = doc.Root.Element("div")?.Attribute("style")?.Value;

            if (!string.IsNullOrEmpty(styleValue))
            {
                // Extract the "background-color" value
                Regex styleRegex = new Regex(@"background-color:\s*#?([0-9A-Fa-f]{6})");
                Match match = styleRegex.Match(styleValue);                
                if (match.Success) {
                    backgroundHex = "#" + match.Groups[1].Value; 
                }
            }
        }

        return Microsoft.Maui.Graphics.Color.FromArgb(backgroundHex);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
    {
        throw new NotSupportedException();

    } 
}
