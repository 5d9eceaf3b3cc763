/*
 * Declares typed values stored under a domain and key, with a presence check.
 */
using CYTADOR.ZALTAZO.DependencyInjection;


namespace CYTADOR.ZALTAZO.Mobile.LocalStorage
{
    public interface IApplicationLocalStorage
    {
        bool HasValue(string domain, string key);
        T GetValue<T>(string domain, string key);
        T SetValue<T>(string domain, string key, T value);
    }
}
