/*
 * Registers AutoMapper maps in both directions between the license-device view model and its
 * request parameters, and between fault codes and their view model.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.FaultCodes;
using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Network;
using AutoMapper;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper;
public class ViewModelsMapperConfiguration : IMapperConfiguration, ITransientDependency 
{
    public void Configure(IMapperConfigurationExpression expression)
    {
        expression.CreateMap<LicenseDeviceParamsViewModel, LicenseDeviceRequestParams>()
            .ForMember(x => x.UUID, opt => opt.Ignore());
        // The error-message properties exist only on the view model, so mapping back from a
        // request leaves them untouched.
        expression.CreateMap<LicenseDeviceRequestParams, LicenseDeviceParamsViewModel>()
            .ForMember(x => x.DeviceNameErrorMessage, opt => opt.Ignore())
            .ForMember(x => x.UserEmailErrorMessage, opt => opt.Ignore())
            .ForMember(x => x.CodeErrorMessage, opt => opt.Ignore());

        // Fault code maps rely only on matching property names.
        expression.CreateMap<FaultCode, FaultCodeViewModel>();
        expression.CreateMap<FaultCodeViewModel, FaultCode>();
    }
}
