/*
 * Base view model for banner popups. Show holds a one-slot semaphore, closes whatever this banner
 * pushed last, takes the shared Mopups service and lets the subclass's ShowSpecificBanner push its
 * page. CloseBanner pops without the semaphore, so a subclass can close itself while Show is still
 * awaiting it. DisposeAsync closes once and marks the object disposed, after which Show and
 * CloseBanner throw ObjectDisposedException.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;
using Prism.Mvvm;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner;

public abstract class BannerBasePageViewModel : BindableBase, IBanner
{
    protected string _message;
    protected string _title;
    protected Thickness _thickness;
    /// <summary>
    /// Set by each show and reset to null by each close; CloseBannerInner pops only while it is
    /// non-null.
    /// </summary>
    protected IPopupNavigation _instance;
    private bool _disposed;
    
    private bool _useMarkdown;
    private bool _closeOnBannerClick;
    
    /// <summary>
    /// Lets one Show or DisposeAsync run at a time; SemaphoreSlim is not reentrant, so code running
    /// inside Show must not call either of them.
    /// </summary>
    private SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

    public BannerBasePageViewModel(BannerOptions options)
    {
        Title = options.Title;
        Message = options.Message;
        Margin = options.Margin;
        UseMarkdown = options.UseMarkdown;
    }
    
    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

      
    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }
    
    public bool UseMarkdown
    {
        get => _useMarkdown;
        set => SetProperty(ref _useMarkdown, value);
    }
    
    public bool CloseOnBannerClick
    {
        get => _closeOnBannerClick;
        set => SetProperty(ref _closeOnBannerClick, value);
    }
    
    public Thickness Margin
    {
        get => _thickness;
        set => SetProperty(ref _thickness, value);
    }

    private async Task CloseBannerInner()
    {
        if (_disposed)
		{
			throw new ObjectDisposedException(GetType().FullName);
		}
		// PopAllAsync on the shared service pops every popup in its stack, not only this banner's
		// page.
		if (_instance is not null)
		{
			// Clear page stack
			await _instance.PopAllAsync();
			
			// Release PopupNavigation instance
			_instance = null;
		}
    }

    private async Task ShowBannerInner()
    {
        _instance = MopupService.Instance;
        await ShowSpecificBanner();
    }

    protected abstract Task ShowSpecificBanner();

	public async Task CloseBanner()
    {
		await CloseBannerInner();	
    }
    
    public virtual async Task Show()
    {
        try
        {
            await _semaphore.WaitAsync();
            if (_disposed)
		    {
			    throw new ObjectDisposedException(GetType().FullName);
		    }
            
		    // Removes a page left by an earlier Show before pushing a new one; on the first Show
		    // the instance is still null, so nothing is popped.
		    await CloseBannerInner();
            
            await ShowBannerInner();
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Safe to call twice: the close is skipped once disposed and the flag is only set once.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        try
        {
            await _semaphore.WaitAsync();
            
            // Close banner, if not disposed
		    if (!_disposed)
		    {
			    await CloseBannerInner();
		    }
			
		    // Set flag to disposed, if not disposed
		    if (!_disposed)
		    {
			    _disposed = true;
		    }
        }
        finally
        {
            _semaphore.Release();
        }
    }
}
