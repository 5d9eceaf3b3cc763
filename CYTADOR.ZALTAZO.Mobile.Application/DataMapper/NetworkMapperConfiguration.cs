/*
 * Registers maps from licensing API results to the network-layer types. The validation result's
 * Message becomes ErrorMessage. Two different device result types both map onto DeviceLicenseInfo.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing;
using AutoMapper;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public class NetworkMapperConfiguration : IMapperConfiguration , ITransientDependency
    {
        public void Configure(IMapperConfigurationExpression expression)
        {
            expression.CreateMap<ValidateLicenseResult, Network.LicenseValidationResult>()
                .ForMember(dest => dest.ErrorMessage, opt => opt.MapFrom(src => src.Message))
                .ForMember(dest => dest.IsValid, opt => opt.MapFrom(src => src.IsValid));

            // With no ForMember calls, only members whose names match are copied.
            expression.CreateMap<LicenseDeviceResult, Network.DeviceLicenseInfo>(); 
            expression.CreateMap<DeviceLicenseInfoResult, Network.DeviceLicenseInfo>(); 
        }
    }
}
