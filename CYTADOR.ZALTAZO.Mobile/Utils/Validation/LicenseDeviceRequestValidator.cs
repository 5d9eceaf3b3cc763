using CYTADOR.ZALTAZO.Mobile.Network;
using FluentValidation;

namespace CYTADOR.ZALTAZO.Mobile.Utils.Validation;

/// <summary>
/// Checks a licence request before it is sent: device name, licence code and email must be
/// non-empty, and the email must also be well formed.
/// </summary>
public class LicenseDeviceRequestValidator : AbstractValidator<LicenseDeviceRequestParams>
{
    private LangAppStrings L;

    public LicenseDeviceRequestValidator()
    {
        L = LangAppStrings.Instance;

        RuleFor(l => l.DeviceName)
            .NotEmpty()
            .WithMessage(string.Format(L["LicensePutValue"], "\"Device Name\""));

        RuleFor(l => l.Code)
            .NotEmpty()
            .WithMessage(string.Format(L["LicensePutValue"], "\"License code\""));

        // Email reports an empty value and a bad format with separate messages, and stops at the
        // first, so the user sees only the one that applies.
        RuleFor(l => l.UserEmail)
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage(string.Format(L["LicensePutValue"], "\"Email\""))
            .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
            .WithMessage(L["InvalidMailFormat"]);
    }
}
