/*
 * Lets a component add its maps to an AutoMapper configuration expression.
 */
using AutoMapper;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public interface IMapperConfiguration
    {
        void Configure(IMapperConfigurationExpression expression);
    }
}
