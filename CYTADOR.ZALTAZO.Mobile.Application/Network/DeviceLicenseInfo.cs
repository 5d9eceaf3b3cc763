/*
 * License details kept in local storage by LicensingService, filled from the server's license or
 * device info replies. GetLicenseInfo returns this copy, also when the server call fails, and
 * IsDeviceLicensed treats any non-null value as licensed.
 */
namespace CYTADOR.ZALTAZO.Mobile.Network;

public class DeviceLicenseInfo
{
    public int Id { get; set; }
    public bool IsTrial { get; set; }
    public int? TrialDays { get; set; }
    public bool IsActivated { get; set; }
    public bool IsActive { get; set; }
    public string? CustomerName { get; set; }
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
