/*
 * Renders a small Markdown subset, **bold**, *italic* and [text](url) links, as a FormattedString.
 * A single left-to-right pass collects plain text and, at each marker, flushes it as a Span styled
 * by the markers open on a stack. A link becomes an underlined blue span that opens its URL when
 * tapped. Markers still open at the end go on styling the trailing text.
 */
using System.Globalization;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class MarkdownToFormattedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string markdown)
            {
                return ParseMarkdownToFormattedString(markdown);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        private FormattedString ParseMarkdownToFormattedString(string markdown)
        {
            var formattedString = new FormattedString();
            var currentText = "";
            // Holds the open markers "**", "*" and "["; a marker on top is closed by its twin,
            // otherwise the new marker is pushed.
            var stack = new Stack<string>();

            for (int i = 0; i < markdown.Length; i++)
            {
                // "**" is tested before "*", so a double star is never read as two italic markers.
                if (i + 1 < markdown.Length && markdown.Substring(i, 2) == "**")
                {
                    ProcessCurrentText(ref currentText, ref formattedString, stack);
                    i++;
                    if (stack.Count > 0 && stack.Peek() == "**")
                    {
                        stack.Pop();
                    }
                    else
                    {
                        stack.Push("**");
                    }
                }
                else if (markdown[i] == '*' && (stack.Count == 0 || stack.Peek() != "**"))
                {
                    ProcessCurrentText(ref currentText, ref formattedString, stack);
                    if (stack.Count > 0 && stack.Peek() == "*")
                    {
                        stack.Pop();
                    }
                    else
                    {
                        stack.Push("*");
                    }
                }
                else if (markdown[i] == '[')
                {
                    ProcessCurrentText(ref currentText, ref formattedString, stack);
                    stack.Push("[");
                }
                else if (markdown[i] == ']' && stack.Count > 0 && stack.Peek() == "[")
                {
                    stack.Pop();
                    // Without "(" after "]" the brackets and their text stay plain text.
                    if (i + 1 >= markdown.Length || markdown[i + 1] != '(')
                    {
                        currentText = "[" + currentText + "]";
                        continue;
                    }
                    // Skips "](": the URL runs to the next ")" or to the end of the string.
                    i++;
                    // i ends on the ")" or at the end of the string, and the loop's i++ then moves
                    // past it.
                    int urlStart = ++i;
                    while (i < markdown.Length && markdown[i] != ')')
                    {
                        i++;
                    }
                    // The link text is the text since "[", without bold or italic: "[Help](page)"
                    // gives an underlined span "Help" with the URL "page".
                    string url = markdown.Substring(urlStart, i - urlStart);
                    var hyperlinkSpan = CreateHyperlinkSpan(currentText, url);
                    formattedString.Spans.Add(hyperlinkSpan);
                    currentText = "";
                }
                else
                {
                    currentText += markdown[i];
                }
            }

            // Unclosed markers still apply, so "**abc" ends as a bold "abc".
            ProcessCurrentText(ref currentText, ref formattedString, stack);

            return formattedString;
        }

        private void ProcessCurrentText(ref string currentText, ref FormattedString formattedString, Stack<string> stack)
        {
            // Checks the whole stack, not just its top, so the inner "b" in "*a **b** c*" is bold
            // and italic; empty text adds nothing and is only cleared.
            if (!string.IsNullOrEmpty(currentText))
            {
                var span = new Span { Text = currentText };
                if (stack.Contains("**"))
                {
                    span.FontAttributes = FontAttributes.Bold;
                }
                if (stack.Contains("*"))
                {
                    span.FontAttributes |= FontAttributes.Italic;
                }
                formattedString.Spans.Add(span);
            }
            currentText = "";
        }

        private Span CreateHyperlinkSpan(string text, string url)
        {
            var hyperlinkSpan = new Span { Text = text, TextDecorations = TextDecorations.Underline, TextColor = Colors.Blue };
            var tapGestureRecognizer = new TapGestureRecognizer();
            // A relative or malformed URL opens nothing when the span is tapped.
            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                    Launcher.OpenAsync(uri);
            };
            hyperlinkSpan.GestureRecognizers.Add(tapGestureRecognizer);
            return hyperlinkSpan;
        }
    }
}
