/*
 * Declares reading fault codes from a source path in three ways: all of them, those matching a
 * predicate, or those matching wildcard patterns per field. It also reads the source's disclaimer
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors
{
    public interface IFaultCodesDataAccessor
    {
        IEnumerable<FaultCode> GetAll(string sourcePath);
        IEnumerable<FaultCode> Get(string sourcePath, Func<FaultCode, bool> expr);
        string GetDisclaimer(string sourcePath);
        IEnumerable<FaultCode> PerFieldWildcardGet(string sourcePath, ILookup<string, string> fieldPatterns);

    }
}
