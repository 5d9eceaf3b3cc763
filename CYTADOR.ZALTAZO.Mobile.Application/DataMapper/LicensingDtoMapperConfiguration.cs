/*
 * Registers the map from the licensing login result to the licensing auth model, taking Token from
 * AccessToken and turning both second counts into TimeSpans.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using CYTADOR.ZALTAZO.Mobile.Network.Api.Dto.Licensing;
using AutoMapper;
using System;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public class LicensingDtoMapperConfiguration : IMapperConfiguration , ITransientDependency
    {
        public void Configure(IMapperConfigurationExpression expression)
        {
            expression
                .CreateMap<LicenseLoginResult, LicensingApiAuthModel>()
                .ForMember(x => x.AuthDateTime , opt => opt.MapFrom(y => DateTime.Now))
                .ForMember(x => x.Token,  opt => opt.MapFrom(y => y.AccessToken))
                .ForMember(x => x.RefreshToken, opt => opt.MapFrom(y => y.RefreshToken))
                .ForMember(x => x.TokenLifeTime , opt => opt.MapFrom(y => TimeSpan.FromSeconds(y.ExpireInSeconds)))
                .ForMember(x => x.RefreshTokenLifeTime, opt => opt.MapFrom(y => TimeSpan.FromSeconds(y.RefreshTokenExpireInSeconds)));
          }
    }
}
