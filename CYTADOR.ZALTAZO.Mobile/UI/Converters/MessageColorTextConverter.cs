/*
 * Builds a bold FormattedString of a fault code's reference title, in which the part that also
 * appears in a span of the HTML message takes that span's text color. The nested extractor parses
 * the message with HtmlAgilityPack and finds the first span whose text and the title contain one
 * another, ignoring case. It returns the shared text with the span's color, and Convert then
 * splits the title around that text into up to three spans. A title with no match, no color or no
 * message stays one plain bold span.
 */
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using HtmlAgilityPack;
using System.Globalization;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class MessageColorTextConverter : IValueConverter
    {
        private class HtmlTextColorExtractor
        {
            public static (string, string) ExtractColorByText(string html, string searchText)
            {
                if (string.IsNullOrWhiteSpace(html) || string.IsNullOrWhiteSpace(searchText))
                    return default;

                var doc = new HtmlDocument();
                doc.LoadHtml(html);

                // SelectNodes returns null rather than an empty list when nothing matches.
                var nodes = doc.DocumentNode.SelectNodes("//span");
                if (nodes == null)
                    return default;

                foreach (var node in nodes)
                {
                    // HtmlAgilityPack's InnerText keeps entities undecoded, so &nbsp; is replaced
                    // by hand before comparing.
                    var innerText = node.InnerText.Replace("&nbsp;", " ").Trim();
                    // Containment is tested both ways and the shorter text is returned: a span
                    // "P0101" checked against the title "P0101 Mass Air Flow" yields "P0101".
                    if (!string.IsNullOrWhiteSpace(innerText) &&
                        (ContainsIgnoreCase(innerText, searchText) || ContainsIgnoreCase(searchText, innerText)))
                    {
                        // The first matching span wins even when its style has no color; an empty
                        // code then goes back and Convert falls back to the plain title.
                        string colorCode = ExtractColorFromStyle(node.GetAttributeValue("style", ""));
                        return innerText.Length > searchText.Length
                            ? (searchText, colorCode)
                            : (innerText, colorCode);
                    }
                }

                return default;
            }

            private static string ExtractColorFromStyle(string style)
            {
                // Only six-digit hex values count, and the lookbehind skips background-color.
                var match = System.Text.RegularExpressions.Regex.Match(style, @"(?<!-)color:\s*(#[0-9A-Fa-f]{6})");
                return match.Success ? match.Groups[1].Value : string.Empty;
            }

            private static bool ContainsIgnoreCase(string source, string toCheck)
                => source?.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FaultCodeViewModel faultCode)
            {
                var formattedString = new FormattedString();
                var referenceTitle = faultCode.ReferenceTitle?.Trim();
                var messageHtml = faultCode.Message?.Trim();

                // The title alone, uncoloured, when the title or the message is missing.
                if (string.IsNullOrWhiteSpace(referenceTitle) || string.IsNullOrWhiteSpace(messageHtml))
                {
                    formattedString.Spans.Add(new Span { Text = referenceTitle, FontAttributes = FontAttributes.Bold });
                    return formattedString;
                }

                var (colorText, colorCode) = HtmlTextColorExtractor.ExtractColorByText(messageHtml, referenceTitle);
                if (string.IsNullOrEmpty(colorText) || string.IsNullOrEmpty(colorCode))
                {
                    formattedString.Spans.Add(new Span { Text = referenceTitle, FontAttributes = FontAttributes.Bold });
                    return formattedString;
                }

                // The text before the colored part keeps its place in the title.
                var index = referenceTitle.IndexOf(colorText, StringComparison.Ordinal);
                if (index > 0)
                    formattedString.Spans.Add(new Span { Text = referenceTitle.Substring(0, index), FontAttributes = FontAttributes.Bold });

                formattedString.Spans.Add(new Span { Text = colorText, TextColor = Color.FromArgb(colorCode), FontAttributes = FontAttributes.Bold });

                // The text after the colored part; if the match differs from the title only in
                // case, the whole title follows.
                var remainingText = index < 0 ? referenceTitle : referenceTitle.Substring(index + colorText.Length);
                if (!string.IsNullOrWhiteSpace(remainingText))
                    formattedString.Spans.Add(new Span { Text = remainingText, FontAttributes = FontAttributes.Bold });

                return formattedString;
            }

            // Other values pass through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();
    }
}
