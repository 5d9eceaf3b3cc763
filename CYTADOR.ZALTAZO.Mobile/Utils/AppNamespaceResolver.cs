namespace CYTADOR.ZALTAZO.Mobile.Utils
{
    /// <summary>
    /// This class helps resolve the root namespace for stuff like loading JSON files embedded as resources
    /// </summary>
    public static class AppNamespaceResolver
    {
        /// <summary>
        /// Returns the root namespace
        /// </summary>
        public static string RootNamespace => typeof(MauiProgram).Namespace;
    }
}
