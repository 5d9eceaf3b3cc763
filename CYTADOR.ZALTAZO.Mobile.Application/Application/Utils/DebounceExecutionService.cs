/*
 * Lets callers wait out a quiet period, where a newer call cancels an older pending wait.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Application.Exceptions;

namespace CYTADOR.ZALTAZO.Mobile.Application.Utils;

public class DebounceExecutionService : ITransientDependency
{
    private CancellationTokenSource _cts = new CancellationTokenSource();
    public const int DEBOUNCE_TIME = 2_000;
    public async Task DebounceAsync(int timeout = DEBOUNCE_TIME)
    {
        try
        {
            // Cancelling the previous token makes that pending DebounceAsync throw
            // DebounceExecutionException. For example, with calls at 0 and 500 ms, the first
            // throws and the second finishes at 2,500 ms.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            await Task.Delay(timeout, _cts.Token);
        }
        catch (OperationCanceledException)
        {
            throw new DebounceExecutionException();
        }
    }
}
