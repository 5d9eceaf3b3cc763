/*
 * Storage that keeps nothing: HasValue is always false, GetValue returns the default, and SetValue
 * returns its argument.
 */
namespace CYTADOR.ZALTAZO.Mobile.LocalStorage
{
    class NullApplictionLocalStorage : IApplicationLocalStorage
    {
        public T GetValue<T>(string domain, string key)
        {
            return default(T);
        }

        public bool HasValue(string domain, string key)
        {
            return false;
        }

        public T SetValue<T>(string domain, string key, T value)
        {
            return value;
        }
    }
}
