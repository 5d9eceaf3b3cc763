/*
 * Persists values as JSON strings in MAUI Preferences under a combined key of the form domain.key;
 * for example, domain "auth" and key "token" give "auth.token". Reads and writes share one lock. A
 * key that is absent reads back as default(T).
 */
using System;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using CYTADOR.ZALTAZO.DependencyInjection;

namespace CYTADOR.ZALTAZO.Mobile.LocalStorage;

public class PreferencesApplicationStorage : IApplicationLocalStorage, ISingletonDependency
{
    /// <summary>
    /// Shared by GetValue and SetValue, so a read's existence check and fetch are not interleaved
    /// with a write.
    /// </summary>
    private object _locker = new object();

    public T GetValue<T>(string domain, string key)
    {
        lock (_locker)
        {
            if (!HasValue(domain, key))
                return default(T);

            string value = Preferences.Get(BuildKey(domain, key), null);

            return JsonConvert.DeserializeObject<T>(value);
        }
    }

    /// <summary>
    /// Takes no lock of its own, but still rejects a null or empty domain or key through BuildKey.
    /// </summary>
    public bool HasValue(string domain, string key)
    {
        return Preferences.ContainsKey(BuildKey(domain, key));
    }

    public T SetValue<T>(string domain, string key, T value)
    {
        lock (_locker)
        {
            Preferences.Set(BuildKey(domain, key), JsonConvert.SerializeObject(value));

            return value;
        }
    }

    private string BuildKey(string domain, string key)
    {
        // The thrown exception's message is the offending argument itself, so it is null or empty.
        if (string.IsNullOrEmpty(domain))
            throw new ArgumentException(domain);

        if (string.IsNullOrEmpty(key))
            throw new ArgumentException(key);

        return $"{domain}.{key}";
    }
}
