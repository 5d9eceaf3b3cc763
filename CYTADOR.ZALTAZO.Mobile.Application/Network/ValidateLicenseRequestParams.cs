/*
 * Holds the device UUID that is URL-encoded into the validation query string.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network;

public class ValidateLicenseRequestParams
{

    public string UUID { get; set; } = null!;

}
