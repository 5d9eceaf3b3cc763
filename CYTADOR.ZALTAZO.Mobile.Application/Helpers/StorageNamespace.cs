namespace CYTADOR.ZALTAZO.Mobile.Helpers;

/// <summary>
/// Storage domains of the application local storage, each under the root namespace set at start.
/// </summary>
public static class StorageNamespace
{
    static string _rootNamespace = string.Empty;

    public static void SetRootNamespace(string rootNamespace) => _rootNamespace = rootNamespace;

    public static string Licensing => $"{_rootNamespace}.{nameof(Licensing)}";
    public static string Synchronization => $"{_rootNamespace}.{nameof(Synchronization)}";
    public static string AppSettings => $"{_rootNamespace}.{nameof(AppSettings)}";
}
