namespace IndexingModule.Searching;

public class IndexSearchResult
{
    public List<FoundDocument> FoundDocuments { get; } = new();
}

public class FoundDocument
{
    public FoundDocument(List<FoundField> fields) => Fields = fields;

    public List<FoundField> Fields { get; }

    /// <summary>The value of the stored field of that name, or null.</summary>
    public string? this[string fieldName] => Fields.FirstOrDefault(f => f.Name == fieldName)?.Value;
}

public record FoundField(string Name, string Value);
