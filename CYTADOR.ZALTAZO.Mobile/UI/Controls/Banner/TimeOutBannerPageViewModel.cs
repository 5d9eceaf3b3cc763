/*
 * Pushes a timeout banner page and keeps Show waiting until the timer runs out or CtsWaitTimeout
 * is cancelled, then closes the page.
 */
using System.Threading;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner;

/// <summary>
/// Banner that closes itself after TimeOut, or when CtsWaitTimeout is cancelled; a zero TimeOut
/// waits for cancellation only.
/// </summary>
public class TimeOutBannerPageViewModel : BannerBasePageViewModel
{
    private readonly TimeSpan _timeout;
  
    public TimeOutBannerPageViewModel(BannerOptions options)
        : base(options)
    {
        _timeout = options.TimeOut;
        _tcs = new TaskCompletionSource();
        CtsWaitTimeout = new CancellationTokenSource();
        // Cancelling the token completes _tcs, which is what the zero-timeout path awaits.
        CtsWaitTimeout.Token.Register(_tcs.SetResult);
    }
    
    public CancellationTokenSource CtsWaitTimeout { get; }

    private readonly TaskCompletionSource _tcs;

    protected override async Task ShowSpecificBanner()
    {
        await _instance.PushAsync(new TimeOutBannerPage(this));
        
        if (_timeout == TimeSpan.Zero)
        {
            await _tcs.Task;
            await CloseBanner();
            return;
        }
           
        try
        {
            // Example: with a 3-second timeout cancelled after 1 second, the delay throws at 1
            // second and the finally block closes the banner then; if it is not cancelled, the
            // banner closes at 3 seconds.
            await Task.Delay(_timeout, CtsWaitTimeout.Token);
        }
        catch (TaskCanceledException)
        {
            // do nothing
        }
        finally
        {
            await CloseBanner();
        }
    }
}
