/*
 * License record returned after a device is licensed, with the same fields as the device info
 * reply. LicensingService maps it into DeviceLicenseInfo and stores it locally, so later license
 * checks can read it without a server call.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing;
public class LicenseDeviceResult
{
    public int Id { get; set; }
    public bool IsTrial { get; set; }
    public int? TrialDays { get; set; }
    public bool IsActivated { get; set; }
    public bool IsActive { get; set; }
    public string ? CustomerName { get; set; }
    public string? DeviceName { get; set; }
    public string? RelatedUUID { get; set; }
    public string? LicenseCode { get; set; }
    public string? UserId { get; set; }
    public string? UserEmail { get; set; }
    public DateTime? ActivatedAtUtc { get; set; }
    public DateTime? ValidToUtc { get; set; }
    public DateTime? ValidFromUtc { get; set; }
    public short? OfflineWarningStartDays { get; set; }
    public short? OfflineWarningEndDays { get; set; }

}
