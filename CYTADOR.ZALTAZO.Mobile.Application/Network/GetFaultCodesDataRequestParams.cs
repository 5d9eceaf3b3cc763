/*
 * Holds the data version that ApiClient puts into the download query string.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network;

public class GetFaultCodesDataRequestParams
{
    public string Version { get; set; } = null!;
}
