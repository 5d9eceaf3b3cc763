/*
 * Translates FaultCode property names, matched case-insensitively through ToLower, into index
 * field names, and returns an empty string for unknown names. A second table overrides the name
 * used when searching. Message is therefore searched in OBDS_SEARCH_MESSAGE, while the other
 * properties fall back to their plain field name.
 */
using System;
using System.Collections.Generic;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Lucene
{
    static class LuceneFieldNameParser
    {
        private static readonly Dictionary<string, string> _fieldsMapping = new()
        {
            { nameof(FaultCode.ATA).ToLower(), "ATA"},
            { nameof(FaultCode.Applicability).ToLower(), "Applicability" },
            { nameof(FaultCode.Message).ToLower(), "Message"},
            { nameof(FaultCode.Description).ToLower(), "Description"},
            { nameof(FaultCode.Recommendations).ToLower(), "Recommendations"},
            { nameof(FaultCode.ReferenceType).ToLower(), "ReferenceType"},
            { nameof(FaultCode.ReferenceSection).ToLower(), "ReferenceSection"},
            { nameof(FaultCode.ReferenceTitle).ToLower(), "ReferenceTitle"},
        };

        private static readonly Dictionary<string, string> _searchByFieldsMapping = new()
        {
            { nameof(FaultCode.Message).ToLower(), "OBDS_SEARCH_MESSAGE"}, //since we use wildcard search. "Message" field is not analyzed field
    };

        public static string GetLuceneFieldNameOrEmptyString(string dtoFieldName)
        {
            return _fieldsMapping.GetValueOrDefault(dtoFieldName.ToLower(), string.Empty);
        }

        /// <summary>
        /// Example: "MESSAGE" lowers to "message" and gives OBDS_SEARCH_MESSAGE, "ata" gives "ATA",
        /// and "Foo" gives an empty string. A null name throws from ToLower.
        /// </summary>
        public static string GetLuceneSearchFieldNameOrEmptyString(string dtoFieldName)
        {
            return _searchByFieldsMapping.GetValueOrDefault(
                dtoFieldName.ToLower(),
                GetLuceneFieldNameOrEmptyString(dtoFieldName));
        }
    }
}
