/*
 * Builds the fault-code HTML page from the base pipeline. It uses the embedded stylesheet, a body
 * style whose background copies the message's first background-color, a device-width viewport,
 * pt-to-px at the display density, the &nbsp; rewrite and a padded div around the content.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Converters.Base;
using System.Text;

namespace CYTADOR.ZALTAZO.Mobile.UI.Converters
{
    public class FaultCodeTextToHtmlConverter : BaseTextToHtmlConverter
    {
        protected override string BuildBodyStyle(string html)
        {
            // Uses the shared body style, which also sets a 400px minimum width.
            return StyleManager.GetBodyStyle(html);
        }

        protected override HtmlWebViewSource BuildHtml(string viewport, string html, params string[] styles)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine(viewport);
            // Each style goes into the head in the order given: stylesheet first, body style
            // second.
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
            return NbspToSpaceCharConverter.Convert(html);
        }

        protected override string ConvertPtToPx(string html)
        {
            // Density is passed as the dpi, so any value under 96 scales by 96 / 72.
            return HtmlPtToPxConverter.ConvertPtToPx(html, DeviceDisplay.MainDisplayInfo.Density);
        }

        protected override string CreateViewPort()
        {
            return "<meta name=\"viewport\" content=\"width=device-width, target-densityDpi=device-dpi, initial-scale=1.0, maximum-scale=3.0\" />";
        }

        protected override string LoadStyles()
        {
            return StyleManager.LoadStyle(OBDS_STYLE);
        }

        protected override string WrapContent(string html)
        {
            return $"<div style='padding:5px'>{html}</div>";
        }
    }
}
