/*
 * Registers the map from the API login result to the stored auth model, converting both second
 * counts to TimeSpans and stamping the local time of mapping as the authentication time.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Network.Api;
using AutoMapper;
using System;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public class DtoMapperConfiguration : IMapperConfiguration , ITransientDependency
    {
        public void Configure(IMapperConfigurationExpression expression)
        {
            expression
                .CreateMap<LoginResult, ApiAuthModel>()
                .ForMember(x => x.AuthDateTime , opt => opt.MapFrom(y => DateTime.Now))
                .ForMember(x => x.Token,  opt => opt.MapFrom(y => y.Token))
                .ForMember(x => x.RefreshToken, opt => opt.MapFrom(y => y.RefreshToken))
                .ForMember(x => x.TokenLifeTime , opt => opt.MapFrom(y => TimeSpan.FromSeconds(y.ExpireInSeconds)))
                .ForMember(x => x.RefreshTokenLifeTime, opt => opt.MapFrom(y => TimeSpan.FromSeconds(y.RefreshTokenExpireInSeconds)));
        }
    }
}
