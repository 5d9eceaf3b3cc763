/*
 * Registers an AutoMapper map from a search hit (FoundDocument) to a FaultCode, filling eight
 * properties by indexing the document with field names. Each field name comes from
 * LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString, given the property's own name, so the
 * result depends on how that parser resolves those names. FaultCode properties not listed here are
 * left to AutoMapper's default name matching.
 */
using AutoMapper;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using IndexingModule.Searching;
using CYTADOR.ZALTAZO.Mobile.FaultCodes;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Lucene;
using CYTADOR.ZALTAZO.DependencyInjection;

namespace CYTADOR.ZALTAZO.Mobile.DataMapper
{
    public class LuceneMapperConfiguration : IMapperConfiguration, ITransientDependency
    {
        public void Configure(IMapperConfigurationExpression expression)
        {
            // The parser call sits inside each MapFrom lambda, so field names are looked up every
            // time a document is mapped, not once when the map is configured.
            expression.CreateMap<FoundDocument, FaultCode>()
            .ForMember(
                dest => dest.ATA,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("ATA")])
            )
            .ForMember(
                dest => dest.Applicability,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("Applicability")])
            )
            .ForMember(
                dest => dest.Message,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("Message")])
            )
            .ForMember(
                dest => dest.Description,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("Description")])
            )
            .ForMember(
                dest => dest.Recommendations,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("Recommendations")])
            )
            .ForMember(
                dest => dest.ReferenceType,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("ReferenceType")])
            )
            .ForMember(
                dest => dest.ReferenceSection,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("ReferenceSection")])
            )
            .ForMember(
                dest => dest.ReferenceTitle,
                opt => opt.MapFrom(src => src[LuceneFieldNameParser.GetLuceneFieldNameOrEmptyString("ReferenceTitle")])
            );
        }
    }
}
