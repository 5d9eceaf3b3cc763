namespace CYTADOR.ZALTAZO.Mobile.Models.Prism;

/// <summary>
/// The names the pages are registered under for navigation.
/// </summary>
public static class ApplicationNavigation
{
    public static string StartPage = nameof(StartPage);
    public static string AuthPage = nameof(AuthPage);
    public static string SyncPage = nameof(SyncPage);
    public static string SearchPage = nameof(SearchPage);
    public static string DocumentationPage = nameof(DocumentationPage);
}
