/*
 * Contributes no maps: its Configure method is empty, so it adds nothing to the shared mapper
 * configuration.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using AutoMapper;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper{
    public class CoreMapperConfiguration : IMapperConfiguration , ITransientDependency
    {
        public void Configure(IMapperConfigurationExpression expression)
        {
        }
    }
}
