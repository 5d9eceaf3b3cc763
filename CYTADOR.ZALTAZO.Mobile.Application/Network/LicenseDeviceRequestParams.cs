namespace CYTADOR.ZALTAZO.Mobile.Network;

public class LicenseDeviceRequestParams
{
    /// <summary>
    /// License code entered by the user for activation.
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// Same as device serial number
    /// </summary>
    public string UUID { get; set; } = null!;
    /// <summary>
    /// Required fields are marked null-forgiving and must be set before sending.
    /// </summary>
    public string DeviceName { get; set; } = null!;
    public string? UserEmail { get; set; }

    /// <summary>
    /// Device operating system (Android, iOs, etc)
    /// </summary>
    public string DeviceOs { get; set; } = null!;
}
