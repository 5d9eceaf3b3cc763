/*
 * Builds a general HTML page from the base pipeline. It uses the embedded stylesheet, a fixed body
 * style, a device-width viewport, pt-to-px at the display density and a padded div around the
 * content, while &nbsp; entities are left as they are.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Converters.Base;
using System.Text;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class TextToHtmlConverter : BaseTextToHtmlConverter
    {
        /// <summary>
        /// The input is ignored; unlike the fault-code page, there is no background color and no
        /// minimum width.
        /// </summary>
        protected override string BuildBodyStyle(string html)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<style>");
            sb.AppendLine("body");
            sb.AppendLine("{");
            sb.AppendLine("width:100%;");
            sb.AppendLine("height:100%;");
            sb.AppendLine("overflow-wrap:anywhere;");
            sb.AppendLine("hyphens: manual;");
            sb.AppendLine("}");
            sb.AppendLine("</style>");

            return sb.ToString();
        }

        protected override HtmlWebViewSource BuildHtml(string viewport, string html, params string[] styles)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            // The viewport comes first, then each style in the order given, stylesheet before body
            // style.
            sb.AppendLine(viewport);
            if (styles != null)
            {
                foreach (var style in styles)
                {
                    sb.AppendLine(style);
                }
            }
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            sb.AppendLine(html);
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            return new HtmlWebViewSource
            {
                Html = sb.ToString()
            };
        }

        protected override string ConvertNbspToSpaceChar(string html)
        {
            // &nbsp; is kept as is here, unlike the fault-code page.
            return html;
        }

        protected override string ConvertPtToPx(string html)
        {
            // The display density is passed as the dpi, so values under 96 scale by 96 / 72.
            return HtmlPtToPxConverter.ConvertPtToPx(html, DeviceDisplay.MainDisplayInfo.Density);
        }

        protected override string CreateViewPort()
        {
            // Allows zooming up to three times the initial scale.
            return "<meta name=\"viewport\" content=\"width=device-width, target-densityDpi=device-dpi, initial-scale=1.0, maximum-scale=3.0\" />";
        }

        protected override string LoadStyles()
        {
            return StyleManager.LoadStyle(OBDS_STYLE);
        }

        protected override string WrapContent(string html)
        {
            // The wrapper is added after the pt rewrite and the &nbsp; step, so neither of them
            // touches it.
            return $"<div style='padding:5px'>{html}</div>";
        }
    }
}
