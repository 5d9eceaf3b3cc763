/*
 * Device name, company code and email from a config reader; NullMobileConfigReader always returns
 * null.
 */
namespace CYTADOR.ZALTAZO.Mobile.MDM;

public class MobileConfig
{
    public string DeviceName { get; set; }
    public string CompanyCode { get; set; }
    public string Email { get; set; }
}

internal class NullMobileConfigReader : IMobileConfigReader
{
    public MobileConfig Read()
    {
        return null;
    }
}
