/*
 * Checks the app's converters, the barcode behaviour and the licence form validator by calling
 * them directly on sample values. Convert always passes the invariant culture. InCommaCulture
 * switches the thread's current culture to de-DE for a single call. Several tests share the
 * Message sample, whose div sets a background and whose two spans differ in colour, weight and
 * size unit.
 */
using System.Globalization;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
using CYTADOR.ZALTAZO.Mobile.UI.Converters;
using CYTADOR.ZALTAZO.Mobile.Utils.Validation;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Tests.App;

public class ScreenRuleTests
{
    /// <summary>
    /// The first span is red, bold and sized 12pt; the second has no colour and is sized 2em, so
    /// one message covers both the styled and the default cases.
    /// </summary>
    const string Message = "<div style=\"background-color: #101010\"><span style=\"color: #FF0000; font-weight: bold; font-size: 12pt\">ENG 1</span><span style=\"font-size: 2em\">OIL LO PR</span></div>";

    /// <summary>
    /// Only the converter's culture argument is fixed here. InCommaCulture changes
    /// CultureInfo.CurrentCulture instead, so those checks are about the thread's culture.
    /// </summary>
    static object Convert(IValueConverter converter, object? value) => converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

    /// <summary>Runs a conversion on a device whose culture writes decimals with a comma.</summary>
    internal static T InCommaCulture<T>(Func<T> conversion)
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            return conversion();
        }
        finally
        {
            // Restoring the culture in finally keeps a failing conversion from leaving de-DE in
            // place for later code on the same thread.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void A_fault_code_message_becomes_styled_spans()
    {
        var spans = ((FormattedString)Convert(new FaultCodeMessageToFormattedStringConverter(), Message)).Spans;

        // The div adds a line break before and after its spans, which makes four spans from two.
        Assert.Equal([Environment.NewLine, "ENG 1", "OIL LO PR", Environment.NewLine], spans.Select(s => s.Text));
        Assert.Equal(Color.FromArgb("#FF0000"), spans[1].TextColor);
        Assert.Equal(FontAttributes.Bold, spans[1].FontAttributes);
        // Expected sizes: 12pt gives 16 (12 × 4/3) and 2em gives 30, that is, 15 per em.
        Assert.Equal(16, spans[1].FontSize, 3);
        // A span with no colour of its own is expected to get #777 and no font attributes.
        Assert.Equal(Color.FromArgb("#777"), spans[2].TextColor);
        Assert.Equal(FontAttributes.None, spans[2].FontAttributes);
        Assert.Equal(30, spans[2].FontSize, 3);

        var styled = InCommaCulture(() => ((FormattedString)Convert(new FaultCodeMessageToFormattedStringConverter(),
            "<span style=\"background-color: #101010; color: #FFBF00; font-size: 10.5pt\">HYD</span>")).Spans[1]);
        Assert.Equal(Color.FromArgb("#FFBF00"), styled.TextColor);
        // 10.5pt × 4/3 = 14, and the result must be the same when the current culture uses commas.
        Assert.Equal(14, styled.FontSize, 3);
        // A message containing the &deg; entity is expected to give null, not spans.
        Assert.Null(Convert(new FaultCodeMessageToFormattedStringConverter(), "<span>OIL 150&deg;C</span>"));
    }

    [Fact]
    public void The_message_background_comes_from_its_div_or_defaults()
    {
        var converter = new FaultCodeMessageToBackGroundHexConverter();
        Assert.Equal(Color.FromArgb("#101010"), Convert(converter, Message));
        // With no div, with null, or with a div whose text holds an entity, the background is
        // expected to be #333.
        Assert.Equal(Color.FromArgb("#333"), Convert(converter, "<span>ENG 1</span>"));
        Assert.Equal(Color.FromArgb("#333"), Convert(converter, null));
        Assert.Equal(Color.FromArgb("#333"), Convert(converter, "<div style=\"background-color: #101010\">OIL 150&deg;C</div>"));
    }

    [Fact]
    public void The_reference_title_takes_the_colour_of_its_part_of_the_message()
    {
        var converter = new MessageColorTextConverter();

        var coloured = ((FormattedString)Convert(converter, new FaultCodeViewModel { Message = Message, ReferenceTitle = "ENG 1 OIL" })).Spans;
        // The part of the title that matches a span's text ("ENG 1") takes that span's colour; the
        // rest of the title becomes a separate span.
        Assert.Equal(["ENG 1", " OIL"], coloured.Select(s => s.Text));
        Assert.Equal(Color.FromArgb("#FF0000"), coloured[0].TextColor);

        var inside = ((FormattedString)Convert(converter, new FaultCodeViewModel { Message = "<span style=\"background-color: #101010; color: #FF0000\">ENG 1</span>", ReferenceTitle = "LOW ENG 1 OIL" })).Spans;
        // A match in the middle of the title splits it into three spans, and only the middle one
        // is coloured.
        Assert.Equal(["LOW ", "ENG 1", " OIL"], inside.Select(s => s.Text));
        Assert.Equal(Color.FromArgb("#FF0000"), inside[1].TextColor);

        Assert.Equal("HYD", Assert.Single(((FormattedString)Convert(converter, new FaultCodeViewModel { ReferenceTitle = "HYD" })).Spans).Text);

        // When no span text occurs in the title, the result is one span with no colour.
        var plain = Assert.Single(((FormattedString)Convert(converter, new FaultCodeViewModel { Message = Message, ReferenceTitle = "HYD" })).Spans);
        Assert.Equal("HYD", plain.Text);
        Assert.Null(plain.TextColor);
    }

    [Fact]
    public void The_fault_codes_of_a_documentation_are_listed_with_commas()
    {
        var converter = new FaultCodeToUiConverter();
        // Both a newline and a run of spaces separate codes, and the codes are joined with ", ".
        Assert.Equal("A1, B2, C3", Convert(converter, "A1\nB2  C3"));
        Assert.Null(Convert(converter, null));
    }

    [Fact]
    public void Markdown_gives_bold_italic_and_links_and_keeps_other_brackets_as_text()
    {
        var spans = ((FormattedString)Convert(new MarkdownToFormattedStringConverter(), "**Note** [see](https://example.com) [A1] *now* [end]")).Spans;

        // A bracket with no (url) after it stays literal text and is merged with the following
        // space, as in "[A1] ". The link text "see" is underlined.
        Assert.Equal(["Note", " ", "see", " ", "[A1] ", "now", " ", "[end]"], spans.Select(s => s.Text));
        Assert.Equal(FontAttributes.Bold, spans[0].FontAttributes);
        Assert.Equal(TextDecorations.Underline, spans[2].TextDecorations);
        Assert.Equal(FontAttributes.Italic, spans[5].FontAttributes);
    }

    [Fact]
    public void A_scanned_code_reaches_a_command_that_takes_the_code()
    {
        string? scanned = null;
        var camera = new CameraBarcodeReaderView();
        // The command's canExecute rejects null, so scanned changes only if the behaviour passes
        // the code string itself.
        camera.Behaviors.Add(new CameraBarCodeBehavior { Command = new Command<string>(code => scanned = code, code => code != null) });

        // The stub reports codes only while IsDetecting is true, which is its default.
        camera.RaiseBarcodesDetected([new BarcodeResult("LIC42CODE")]);

        Assert.Equal("LIC42CODE", scanned);
    }

    [Fact]
    public void The_licence_form_reports_each_missing_field_and_a_malformed_email()
    {
        var validator = new LicenseDeviceRequestValidator();

        var empty = validator.Validate(new LicenseDeviceRequestParams());
        // Order() sorts the property names, so the assert does not depend on the order of the
        // rules; exactly these three must fail.
        Assert.Equal(["Code", "DeviceName", "UserEmail"], empty.Errors.Select(e => e.PropertyName).Order());

        var malformed = validator.Validate(new LicenseDeviceRequestParams { DeviceName = "Tablet 1", Code = "ABC123", UserEmail = "not-an-address" });
        // With the other fields valid, the email format error must be the only one.
        Assert.Equal("Invalid email format, a valid address should be \"example@email.com\"", Assert.Single(malformed.Errors).ErrorMessage);
    }
}
