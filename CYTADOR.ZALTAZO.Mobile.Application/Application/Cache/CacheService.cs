/*
 * Caches values in memory by key, building one with an async factory only when the key is missing.
 * Built values are stored for the given expiry. Failures are logged with the key and rethrown, and
 * Remove drops an entry so the next lookup rebuilds it.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Application.Cache;

public class CacheService : ICacheService, ISingletonDependency
{
    private readonly IMemoryCache _cache;
    private readonly ILogger _logger;

    public CacheService(IMemoryCache cache, ILogger<CacheService> logger)
    {
        _cache = cache;
        _logger = logger;
    }

    public async Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> createItem, TimeSpan expiry)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        if (createItem == null)
        {
            throw new ArgumentNullException(nameof(createItem));
        }

        try
        {
            if (!_cache.TryGetValue(key, out T result))
            {
                result = await createItem();
                // A result equal to default(T), such as null, is returned but not stored, so later
                // calls with this key run createItem again.
                if (!EqualityComparer<T>.Default.Equals(default(T), result))
                {
                    _cache.Set(key, result, expiry);
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, $"Cache operation failed for key: {key}");
            throw;
        }
    }

    public void Remove(string key)
    {
        _cache.Remove(key);
    }
}
