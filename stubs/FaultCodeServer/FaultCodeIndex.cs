using System.Net;
using System.Text.RegularExpressions;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Lucene.Net.Util;

namespace FaultCodeServer;

/// <summary>The data file: fault codes (field name to value) and the disclaimer.</summary>
public record FaultCodeData(string Disclaimer, List<Dictionary<string, string>> FaultCodes);

/// <summary>
/// Writes the index the app reads: one document per fault code with its fields stored and not
/// analysed, plus the analysed OBDS_SEARCH_MESSAGE (the message without HTML tags), and one
/// document with the stored DISCLAIMER.
/// </summary>
public static class FaultCodeIndex
{
    public static void Build(FaultCodeData data, string folder)
    {
        using var directory = FSDirectory.Open(folder);
        using var writer = new IndexWriter(directory, new IndexWriterConfig(LuceneVersion.LUCENE_48, new StandardAnalyzer(LuceneVersion.LUCENE_48)));
        foreach (var faultCode in data.FaultCodes)
        {
            var document = new Document();
            foreach (var (name, value) in faultCode)
            {
                document.Add(new StringField(name, value, Field.Store.YES));
            }
            var message = faultCode.GetValueOrDefault("Message", "");
            document.Add(new TextField("OBDS_SEARCH_MESSAGE", WebUtility.HtmlDecode(Regex.Replace(message, "<[^>]+>", " ")), Field.Store.NO));
            writer.AddDocument(document);
        }
        writer.AddDocument(new Document { new StoredField("DISCLAIMER", data.Disclaimer) });
        writer.Commit();
    }
}
