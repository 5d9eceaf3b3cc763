using System;
using System.Threading.Tasks;

namespace CYTADOR.ZALTAZO.Mobile.Application.Utils;

/// <summary>
/// Runs the code it is given on the first call only; later calls return at once.
/// </summary>
public class OneTimeCodeExecutor
{
    private bool _executed;

    public async Task Execute(Func<Task> code)
    {
        if (_executed)
        {
            return;
        }
        _executed = true;
        await code();
    }
}
