/*
 * Validation outcome that LicensingService maps from the server's validation reply.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network;

public class LicenseValidationResult
{
    public bool IsValid { get; set; }
    public string? ErrorMessage { get; set; }
}
