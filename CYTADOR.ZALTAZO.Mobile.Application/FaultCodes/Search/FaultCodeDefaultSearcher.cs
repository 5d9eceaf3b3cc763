/*
 * Thin searcher over IFaultCodesDataAccessor that materializes results into lists. Both Search
 * overloads filter every fault code in memory. LookupSearch builds a field-to-words lookup and
 * passes it to the accessor's per-field search.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.Search
{
    class FaultCodeDefaultSearcher : IFaultCodeSearcher, ITransientDependency
    {
        private readonly IFaultCodesDataAccessor _faultCodesDataAccessor;

        public FaultCodeDefaultSearcher(IFaultCodesDataAccessor faultCodesDataAccessor)
        {
            _faultCodesDataAccessor = faultCodesDataAccessor;
        }

        public List<FaultCode> Search(string sourcePath, string message)
        {
            // Exact, case-sensitive equality on Message; a null message matches only codes whose
            // Message is null.
            return _faultCodesDataAccessor.Get(sourcePath, e => e.Message == message).ToList();
        }

        public List<FaultCode> Search(string sourcePath, Func<FaultCode, bool> expr)
        {
            return _faultCodesDataAccessor.Get(sourcePath, expr).ToList();
        }

        public List<FaultCode> LookupSearch(string sourcePath, ILookupQueryBuilder queryBuilder)
        {
            return _faultCodesDataAccessor.PerFieldWildcardGet(sourcePath, queryBuilder.Build()).ToList();
        }
    }
}
