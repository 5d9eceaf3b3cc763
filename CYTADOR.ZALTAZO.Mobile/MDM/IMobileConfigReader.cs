/*
 * Contract for reading a MobileConfig, which can come back as null.
 */
namespace CYTADOR.ZALTAZO.Mobile.MDM;

public interface IMobileConfigReader
{
    MobileConfig Read();
}
