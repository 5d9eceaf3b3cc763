/*
 * Builds a single AutoMapper instance from every injected IMapperConfiguration and exposes its two
 * Map overloads. The constructor merges all configurations into one MapperConfiguration and then
 * validates it. A validation failure is only logged, not thrown, so the DataMapper is still
 * created and invalid maps reach callers of Map.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using AutoMapper;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public class DataMapper : IDataMapper , ITransientDependency
    {
        private readonly IMapper _mapper;
        private readonly ILogger _logger;

        public DataMapper(IEnumerable<IMapperConfiguration> mapperConfigurations , ILogger<DataMapper> logger)
        {
            _mapper = new Mapper(Config(mapperConfigurations));
            _logger = logger;

            try
            {
                _mapper.ConfigurationProvider.AssertConfigurationIsValid();
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Mapper configuration is invalid");
            }
        }

        public TDes Map<TSource, TDes>(TSource source)
        {
            return _mapper.Map<TSource, TDes>(source);
        }

        public TDes Map<TDes>(object source)
        {
            return _mapper.Map<TDes>(source);
        }

        /// <summary>
        /// Every configuration's Configure runs against the same expression, so maps registered by
        /// separate classes end up in one configuration.
        /// </summary>
        private IConfigurationProvider Config(IEnumerable<IMapperConfiguration> mapperConfigurations)
        {
            return new MapperConfiguration(exp => {
                foreach (var config in mapperConfigurations)
                {
                    config.Configure(exp);
                }
            });
        }
    }
}
