/*
 * Declares a cache lookup that creates the value on a miss, and key removal.
 */
using System;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Application.Cache;

public interface ICacheService
{
    Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> createItem, TimeSpan expiry);
    void Remove(string key);
}
