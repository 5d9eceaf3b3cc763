namespace CYTADOR.ZALTAZO.Mobile.Extensions;

public static class TaskExtension
{
    /// <summary>
    /// Runs action up to retries times; the failure of the last try reaches the caller.
    /// </summary>
    public static async Task Retry(Func<Task> action, int retries)
    {
        await Retry(async () => { await action(); return true; }, retries);
    }

    public static async Task<T> Retry<T>(Func<Task<T>> action, int retries)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                return await action();
            }
            catch when (attempt < retries)
            {
            }
        }
    }
}
