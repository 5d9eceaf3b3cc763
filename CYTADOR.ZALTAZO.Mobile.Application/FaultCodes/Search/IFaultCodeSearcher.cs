/*
 * Declares fault code searches on a source path by message text, by predicate, or by the
 * field-to-pattern lookup that an ILookupQueryBuilder builds.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.Search
{
    public interface IFaultCodeSearcher
    {
        List<FaultCode> Search(string sourcePath, string message);
        List<FaultCode> LookupSearch(string sourcePath, ILookupQueryBuilder queryBuilder);
        List<FaultCode> Search(string sourcePath, System.Func<FaultCode, bool> expr);
    }

    public interface ILookupQueryBuilder
    {
        ILookup<string, string> Build();
    }
}
