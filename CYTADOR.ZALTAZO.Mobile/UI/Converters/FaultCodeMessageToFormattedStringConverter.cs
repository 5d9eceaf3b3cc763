/*
 * Turns an HTML fault-code message into a FormattedString of styled spans. The markup is
 * flattened, &nbsp; and &ndash; are replaced and <br/> becomes a placeholder, then the fragment is
 * parsed as XML. Each span directly under the first div, or under the root, becomes one Span whose
 * color, background, bold, italic, size and underline come from its style attribute. The result is
 * framed by a leading and a trailing line break; input that is not a string, or does not parse,
 * gives null.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class FaultCodeMessageToFormattedStringConverter : IValueConverter
    {
        const double _DEFAULT_FONT_SIZE = 15;
        const string _DEFAULT_FONT_COLOR = "#777";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string htmlString)
            {
                var output = Regex.Replace(htmlString, @"\r\n?|\n", "");
                // Drops a stray ";'>" only where it begins the message, directly before a word
                // character.
                output = Regex.Replace(output, @"^;'>\b", "");
                // A placeholder stands in for the line break, so the break survives XML parsing
                // and the Trim below, and it is restored after them.
                output = Regex.Replace(output, @"<br[ ]*\/>", "{new-line}");
                output = output.Replace("&nbsp;", " ").Replace("&ndash;", "-");

                var formattedString = new FormattedString();
                // XDocument needs well-formed XML with one root, so the fragment is wrapped;
                // with entities other than the two replaced above or unclosed tags there is
                // nothing to show.
                XDocument doc;
                try
                {
                    doc = XDocument.Parse($"<root>{output}</root>");
                }
                catch (System.Xml.XmlException)
                {
                    return null;
                }
                var rootNode = doc.Root.Element("div");
                // Spans nested deeper, inside other spans or further divs, are not read.
                var nodes = (rootNode ?? doc.Root).Elements("span");
                foreach (var node in nodes)
                {
                    var text = node.Value.Trim().Replace("{new-line}", Environment.NewLine);
                    var style = node.Attribute("style")?.Value;

                    // The lookbehind keeps "background-color" from being read as the text color;
                    // only six-digit hex values count, and anything else falls back to #777.
                    var rgxForegroundColor = Regex.Match(style ?? "", @"(?<!-)color:\s*#(?<hex>[0-9a-fA-F]{6})");
                    string fontColor = rgxForegroundColor.Success ? "#" + rgxForegroundColor.Groups["hex"].Value : _DEFAULT_FONT_COLOR;
                    Color foreground = Color.FromArgb(fontColor);

                    var rgxBackgroundColor = Regex.Match(style ?? "", @"background-color:\s*#(?<hex>[0-9a-fA-F]{6})");
                    var backgroundColor = rgxBackgroundColor.Success ? "#" + rgxBackgroundColor.Groups["hex"].Value : null;
                    Color? background = backgroundColor != null ? Color.FromArgb(backgroundColor) : null;

                    bool isBold = Regex.Match(style ?? "", @"font-weight:\s*(?<weight>bold|bolder)").Success;

                    FontAttributes fontStyle = isBold ? FontAttributes.Bold : FontAttributes.None;
                    var italicMatch = Regex.Match(style ?? "", @"font-style:\s*(?<style>italic|oblique)");
                    // "oblique" matches the pattern but leaves the span non-italic.
                    if (italicMatch.Success && italicMatch.Groups["style"].Value != "oblique")
                        fontStyle |= FontAttributes.Italic;

                    var fontSizeMatch = Regex.Match(style ?? "", @"font-size:\s*(?<size>[0-9.]+)\s*(?<unit>px|pt|em|rem|%)*");
                    var fontSize = fontSizeMatch.Success ? fontSizeMatch.Groups["size"].Value : _DEFAULT_FONT_SIZE.ToString();
                    var unit = fontSizeMatch.Groups["unit"].Value;
                    // CSS sizes take a decimal point whatever the device's culture.
                    double size = double.TryParse(fontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out double fs) ? fs : _DEFAULT_FONT_SIZE;

                    // pt converts to px at 96/72, so 12pt gives 16. em multiplies by the parent
                    // element's font-size, or by 15 if it has none, so 1.2em gives 18. rem uses
                    // 15, and px, % or no unit keep the number as written.
                    if (unit == "pt") size *= 1.3333333333333333;
                    else if (unit == "em")
                    {
                        var parentNode = node.Parent;
                        var parentStyle = parentNode?.Attribute("style")?.Value;
                        var parentFontSizeMatch = Regex.Match(parentStyle ?? "", @"font-size:\s*(?<size>[0-9.]+)\s*(?<unit>px|pt|em|rem|%)*");
                        var parentFontSize = parentFontSizeMatch.Success ? parentFontSizeMatch.Groups["size"].Value : _DEFAULT_FONT_SIZE.ToString();
                        double parentSize = double.TryParse(parentFontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out double pfs) ? pfs : _DEFAULT_FONT_SIZE;

                        size *= parentSize;
                    }
                    else if (unit == "rem") size *= _DEFAULT_FONT_SIZE;

                    var textDecorationMatch = Regex.Match(style ?? "", @"text-decoration:\s*(?<deco>underline|overline|line-through)");
                    // Overline and line-through also end up as an underline.
                    var textDecoration = textDecorationMatch.Success ? TextDecorations.Underline : TextDecorations.None;

                    var span = new Span { Text = text, TextColor = foreground, FontAttributes = fontStyle, FontSize = size, TextDecorations = textDecoration };
                    if (background != null) span.BackgroundColor = background;
                    formattedString.Spans.Add(span);
                }

                // The two line-break spans are added even when no span was found.
                formattedString.Spans.Insert(0, new Span { Text = Environment.NewLine });
                formattedString.Spans.Add(new Span { Text = Environment.NewLine });

                return formattedString;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}
