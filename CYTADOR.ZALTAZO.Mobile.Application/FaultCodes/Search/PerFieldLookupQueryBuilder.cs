/*
 * Builds a lookup that pairs every given field with every word of a search expression.
 */
namespace CYTADOR.ZALTAZO.Mobile.FaultCodes.Search
{
    using System.Collections.Generic;
    using System.Linq;

    public class PerFieldLookupQueryBuilder : ILookupQueryBuilder
    {
        private readonly IEnumerable<string> _fields;
        private readonly string _searchExpr;

        public PerFieldLookupQueryBuilder(IEnumerable<string> fields, string searchExpr)
        {
            _fields = fields;
            _searchExpr = searchExpr;
        }

        public ILookup<string, string> Build()
        {
            // Words are split on spaces, and one-character words are dropped. Example: fields
            // Message and ATA with "no oil x" give each field the words "no" and "oil".
            IEnumerable<string> expWords = _searchExpr
                .Split(" ", System.StringSplitOptions.RemoveEmptyEntries)
                .Where(w => w.Length > 1);

            return _fields
                .SelectMany(field => expWords.Select(expWord => new { Field = field, ExpWord = expWord }))
                .ToLookup(p => p.Field, p => p.ExpWord);
        }
    }
}
