/*
 * Reads fault codes from an index folder through a Searcher and maps the found documents to
 * FaultCode lists via IDataMapper. Each call creates a new Searcher and queries the folder again;
 * nothing is cached between calls. A document holding a DISCLAIMER field is kept apart: GetAll and
 * Get skip it, and GetDisclaimer returns its value. PerFieldWildcardGet translates property names
 * to index field names before searching.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.DataMapper;
using CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Exceptions;
using IndexingModule.Searching;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.DataAccessors.Lucene
{
    class LuceneFaultCodesDataAccessor : IFaultCodesDataAccessor, ITransientDependency
    {
        private readonly IDataMapper _dataMapper;

        private const string DISCLAIMER = "DISCLAIMER";

        public LuceneFaultCodesDataAccessor(IDataMapper dataMapper)
        {
            _dataMapper = dataMapper;
        }

        /// <summary>
        /// Every document is loaded and mapped first; expr then filters in memory, lazily, when the
        /// caller enumerates the result.
        /// </summary>
        public IEnumerable<FaultCode> Get(string sourcePath, Func<FaultCode, bool> expr)
        {
            return GetAll(sourcePath).Where(expr);
        }

        public IEnumerable<FaultCode> GetAll(string sourcePath)
        {
            IndexSearchResult searchResult = new Searcher()
                .GetAllDocs(sourcePath);

            // Documents with no fields, or with a field named exactly DISCLAIMER (case-sensitive
            // here), are dropped before mapping.
            return _dataMapper.Map<List<FaultCode>>(
                  searchResult.FoundDocuments
                      .Where(d => d.Fields.Count > 0 && !d.Fields.Any(e => e.Name == DISCLAIMER)));
        }

        public string GetDisclaimer(string sourcePath)
        {
            IndexSearchResult searchResult = new Searcher()
                .GetAllDocs(sourcePath);

            if (searchResult.FoundDocuments.Count == 0)
                return null;

            // Takes the first document that has a field named DISCLAIMER in any letter case. A
            // missing or whitespace-only value gives null.
            var disclaimerField = searchResult.FoundDocuments
                .Select(e => e.Fields.FirstOrDefault(f => f.Name.Equals(DISCLAIMER, StringComparison.OrdinalIgnoreCase)))
                .FirstOrDefault(f => f != null);

            if (disclaimerField != null && !string.IsNullOrWhiteSpace(disclaimerField.Value))
                return disclaimerField.Value;

            return null;
        }

        public IEnumerable<FaultCode> PerFieldWildcardGet(string sourcePath, ILookup<string, string> fieldPatterns)
        {
            // The folder check happens only in this method; GetAll and GetDisclaimer pass the path
            // to the Searcher without it.
            if (!System.IO.Directory.Exists(sourcePath))
            {
                throw new FaultCodesSourceNotFoundException(sourcePath);
            }

            List<(string, string)> fieldValuePairs = new List<(string, string)>();

            foreach (var p in fieldPatterns)
            {
                var luceneFieldName = LuceneFieldNameParser.GetLuceneSearchFieldNameOrEmptyString(p.Key);
                // Keys with no known field name are dropped silently. If none map, Search receives
                // an empty pair list. Example: key "message" with words "oil" and "low" adds
                // (OBDS_SEARCH_MESSAGE, oil) and (OBDS_SEARCH_MESSAGE, low).
                if (!string.IsNullOrEmpty(luceneFieldName))
                {
                    foreach (var v in p)
                    {
                        fieldValuePairs.Add((luceneFieldName, v));
                    }
                };
            }

            IndexSearchResult searchResult = new Searcher()
                .Search(sourcePath, fieldValuePairs);

            return _dataMapper.Map<List<FaultCode>>(searchResult.FoundDocuments);
        }
    }
}
