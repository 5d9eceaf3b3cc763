/*
 * Turns a string binding into a complete HTML page for a web view. Convert hands strings to
 * GetHtml, which asks the subclass for the stylesheet, for a body style taken from the raw input
 * and for a viewport tag. It then rewrites pt sizes to px and lone &nbsp; to spaces, wraps the
 * content and has the subclass assemble the page. The nested static helpers hold the shared logic
 * that subclasses call from their overrides.
 */
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters.Base
{
    public abstract class BaseTextToHtmlConverter : IValueConverter
    {
        /// <summary>
        /// Manifest resource name of the embedded stylesheet, which LoadStyle reads from the App
        /// assembly.
        /// </summary>
        protected const string OBDS_STYLE = "CYTADOR.ZALTAZO.Mobile.Resources.Css.stylesheet.css";
        protected const string IOS_FONT_SCALING_STYLE = "-webkit-text-size-adjust: 100%;";

        protected static class HtmlPtToPxConverter
        {
            /// <summary>
            /// Group 1 is the number, integer or decimal, written directly before "pt"; "12 pt"
            /// with a space does not match.
            /// </summary>
            private static readonly Regex PtPattern = new("(\\d+(\\.\\d+)?)pt", RegexOptions.Compiled);
            private const double DefaultDpi = 96;
            private const double DefaultPpi = 72;

            public static string ConvertPtToPx(string html, double? dpi)
            {
                // An empty input throws, so a bound empty string makes the whole conversion throw.
                if (string.IsNullOrEmpty(html))
                {
                    throw new ArgumentNullException(nameof(html), "HTML string cannot be null or empty.");
                }

                // Every "<number>pt" in the string is rewritten, in CSS and in visible text alike,
                // with a decimal point whatever the device's culture.
                return PtPattern.Replace(html, match =>
                {
                    if (double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double pt))
                    {
                        var value = ConvertPtToPx(pt, dpi);
                        return string.Create(CultureInfo.InvariantCulture, $"{value}px");
                    }
                    return match.Value;
                });
            }

            private static double ConvertPtToPx(double pt, double? dpi)
            {
                // Any dpi under 96, or none, gives a factor of 96 / 72, so 12pt becomes 16px; a
                // dpi of 144 gives a factor of 2 and 24px.
                double scalingFactor = Math.Max(dpi ?? DefaultDpi, DefaultDpi) / DefaultPpi;
                return Math.Round(pt * scalingFactor, 2);
            }
        }

        protected static class NbspToSpaceCharConverter
        {
            public static string Convert(string html)
            {
                if (String.IsNullOrEmpty(html))
                    return html;

                // Only a lone &nbsp; touching a word character becomes a space; runs of two or
                // more are left, so deliberate indentation keeps its width.
                return Regex.Replace(html,
                    @"(?<!&nbsp;)&nbsp;(?!&nbsp;)(?=[\w\d])|(?<=[\w\d])&nbsp;(?!&nbsp;)", " ");
            }
        }

        protected static class BackgroundColorExtractor
        {
            public static string? GetColor(string html)
            {
                // Takes the first tag whose style attribute sets background-color; group 2 is the
                // value up to the next ";" or quote, so style="color:red; background-color: #fff"
                // gives "#fff".
                var match = Regex.Match(html, @"<([^ >]+)[^>]*style=[""'].*?background-color\s*:\s*([^;""']+).*?[""']", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return match.Groups[2].Value;
                }
                return null;
            }
        }

        protected static class StyleManager
        {
            public static string LoadStyle(string style)
            {
                var assem = typeof(App).GetTypeInfo().Assembly;
                // StreamReader throws on a null stream, so a resource name that is not embedded
                // makes the load fail.
                using (Stream? stream = assem.GetManifestResourceStream(style))
                using (var reader = new StreamReader(stream))
                {
                    var css = reader.ReadToEnd();
                    return "<style>" + css + "</style>";
                }
            }

            public static string GetBodyStyle(string html)
            {
                // Without a background color in the markup, the literal "default" is written as
                // the value.
                var backgroundColor = BackgroundColorExtractor.GetColor(html) ?? "default";
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<style>");
                sb.AppendLine("body");
                sb.AppendLine("{");
                sb.AppendLine("width:100%;");
                sb.AppendLine("min-width:400px;");
                sb.AppendLine("height:100%;");
                sb.AppendLine($"background-color: {backgroundColor};");
                sb.AppendLine("overflow-wrap:anywhere;");
                sb.AppendLine("hyphens: manual;");
                sb.AppendLine("}");
                sb.AppendLine("</style>");
                return sb.ToString();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values, null included, pass through unchanged.
            if (value is string html)
                return GetHtml(html);
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotImplementedException();

        protected abstract string LoadStyles();

        protected abstract string BuildBodyStyle(string html);

        protected abstract string ConvertPtToPx(string html);

        protected abstract string ConvertNbspToSpaceChar(string html);

        protected abstract string CreateViewPort();

        protected abstract string WrapContent(string html);

        protected WebViewSource GetHtml(string html)
        {
            var styles = LoadStyles();
            // The body style is derived from the raw input, before the pt and &nbsp; rewrites
            // change it.
            var bodyStyle = BuildBodyStyle(html);

            var viewport = CreateViewPort();

            html = ConvertPtToPx(html);
            html = ConvertNbspToSpaceChar(html);
            html = WrapContent(html);

            // The body style comes after the stylesheet in styles, so its rules follow the
            // stylesheet's in the head and win wherever both set the same property with equal
            // specificity.
            return BuildHtml(viewport, html, styles, bodyStyle);
        }

        protected abstract HtmlWebViewSource BuildHtml(string viewport, string html, params string[] styles);
    }
}
