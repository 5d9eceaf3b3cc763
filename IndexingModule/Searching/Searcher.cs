using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Store;

namespace IndexingModule.Searching;

/// <summary>
/// Reads the Lucene index kept in a folder and gives each matching document's stored fields.
/// </summary>
public class Searcher
{
    public IndexSearchResult GetAllDocs(string path) => Run(path, new MatchAllDocsQuery());

    /// <summary>
    /// Every (field, word) pair must match, as a wildcard *word* on the lower-cased word.
    /// </summary>
    public IndexSearchResult Search(string path, List<(string, string)> fieldWords)
    {
        var query = new BooleanQuery();
        foreach (var (field, word) in fieldWords)
        {
            query.Add(new WildcardQuery(new Term(field, $"*{word.ToLowerInvariant()}*")), Occur.MUST);
        }
        return Run(path, query);
    }

    static IndexSearchResult Run(string path, Query query)
    {
        var result = new IndexSearchResult();
        if (!System.IO.Directory.Exists(path))
        {
            return result;
        }

        using var directory = FSDirectory.Open(path);
        if (!DirectoryReader.IndexExists(directory))
        {
            return result;
        }

        using var reader = DirectoryReader.Open(directory);
        var searcher = new IndexSearcher(reader);
        foreach (var hit in searcher.Search(query, Math.Max(1, reader.MaxDoc)).ScoreDocs)
        {
            var document = searcher.Doc(hit.Doc);
            result.FoundDocuments.Add(new FoundDocument(
                document.Fields.Select(f => new FoundField(f.Name, f.GetStringValue())).ToList()));
        }
        return result;
    }
}
