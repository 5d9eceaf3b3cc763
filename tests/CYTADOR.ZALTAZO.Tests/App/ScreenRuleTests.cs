using System.Globalization;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Network;
using CYTADOR.ZALTAZO.Mobile.UI.Converters;
using CYTADOR.ZALTAZO.Mobile.Utils.Validation;

namespace CYTADOR.ZALTAZO.Tests.App;

public class ScreenRuleTests
{
    const string Message = "<div style=\"background-color: #101010\"><span style=\"color: #FF0000; font-weight: bold; font-size: 12pt\">ENG 1</span><span style=\"font-size: 2em\">OIL LO PR</span></div>";

    static object Convert(IValueConverter converter, object? value) => converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

    [Fact]
    public void A_fault_code_message_becomes_styled_spans()
    {
        var spans = ((FormattedString)Convert(new FaultCodeMessageToFormattedStringConverter(), Message)).Spans;

        Assert.Equal([Environment.NewLine, "ENG 1", "OIL LO PR", Environment.NewLine], spans.Select(s => s.Text));
        Assert.Equal(Color.FromArgb("#FF0000"), spans[1].TextColor);
        Assert.Equal(FontAttributes.Bold, spans[1].FontAttributes);
        Assert.Equal(16, spans[1].FontSize, 3);
        Assert.Equal(Color.FromArgb("#777"), spans[2].TextColor);
        Assert.Equal(FontAttributes.None, spans[2].FontAttributes);
        Assert.Equal(30, spans[2].FontSize, 3);
    }

    [Fact]
    public void The_message_background_comes_from_its_div_or_defaults()
    {
        var converter = new FaultCodeMessageToBackGroundHexConverter();
        Assert.Equal(Color.FromArgb("#101010"), Convert(converter, Message));
        Assert.Equal(Color.FromArgb("#333"), Convert(converter, "<span>ENG 1</span>"));
        Assert.Equal(Color.FromArgb("#333"), Convert(converter, null));
    }

    [Fact]
    public void The_reference_title_takes_the_colour_of_its_part_of_the_message()
    {
        var converter = new MessageColorTextConverter();

        var coloured = ((FormattedString)Convert(converter, new FaultCodeViewModel { Message = Message, ReferenceTitle = "ENG 1 OIL" })).Spans;
        Assert.Equal(["ENG 1", " OIL"], coloured.Select(s => s.Text));
        Assert.Equal(Color.FromArgb("#FF0000"), coloured[0].TextColor);

        var plain = Assert.Single(((FormattedString)Convert(converter, new FaultCodeViewModel { Message = Message, ReferenceTitle = "HYD" })).Spans);
        Assert.Equal("HYD", plain.Text);
        Assert.Null(plain.TextColor);
    }

    [Fact]
    public void The_licence_form_reports_each_missing_field_and_a_malformed_email()
    {
        var validator = new LicenseDeviceRequestValidator();

        var empty = validator.Validate(new LicenseDeviceRequestParams());
        Assert.Equal(["Code", "DeviceName", "UserEmail"], empty.Errors.Select(e => e.PropertyName).Order());

        var malformed = validator.Validate(new LicenseDeviceRequestParams { DeviceName = "Tablet 1", Code = "ABC123", UserEmail = "not-an-address" });
        Assert.Equal("Invalid email format, a valid address should be \"example@email.com\"", Assert.Single(malformed.Errors).ErrorMessage);
    }
}
