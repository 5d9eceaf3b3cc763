/*
 * Base view model for popup dialogs that return a bool. Show builds the subclass's page, pushes it
 * through the shared Mopups service on the page's dispatcher, then waits on a completion source.
 * The Apply and Cancel commands call SetResult, which pops the popup stack and completes that
 * source with true or false. A failed push faults the source, so Show rethrows the exception.
 */
using System.Windows.Input;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;
using Prism.Mvvm;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;

public abstract class DialogBaseViewModel : BindableBase, IDialog
{
    private IPopupNavigation _instance;
    /// <summary>
    /// Replaced at the start of every Show, so each call waits on its own result.
    /// </summary>
    private TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();

    private ICommand _applyCommand;
    private ICommand _cancelCommand;
    private string _title;
    private string _message;
    private string _applyButton;
    private string _cancelButton;
    private Thickness _thickness;

    public DialogBaseViewModel()
    {
        ApplyCommand = new Command(Apply);
        CancelCommand = new Command(Cancel);
    }

    public virtual bool IsPromptDialog => true;
    public ICommand ApplyCommand
    {
        get => _applyCommand;
        set => SetProperty(ref _applyCommand, value);
    }

    public ICommand CancelCommand
    {
        get => _cancelCommand;
        set => SetProperty(ref _cancelCommand, value);
    }

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public string ApplyButton
    {
        get => _applyButton;
        set => SetProperty(ref _applyButton, value);
    }

    public string CancelButton
    {
        get => _cancelButton;
        set => SetProperty(ref _cancelButton, value);
    }

    public Thickness Margin
    {
        get => _thickness;
        set => SetProperty(ref _thickness, value);
    }

    private void Apply()
    {
        SetResult(result: true);
    }

    private void Cancel()
    {
        SetResult(result: false);
    }

    public async void SetResult(bool result)
    {
        await _instance.PopAllAsync();
        // TrySetResult ignores every call after the first, so a second tap does not throw.
        _tcs.TrySetResult(result);
    }

    public async Task<bool> Show()
    {
        _tcs = new TaskCompletionSource<bool>();
        
        _instance = MopupService.Instance;
        
        var page = await BuildPage();
        // Dispatch returns false when the action cannot be queued; in that case Show throws rather
        // than waiting forever on a page that was never pushed.
        if (!page.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    await _instance.PushAsync(page);
                }
                catch (Exception e)
                {
                    _tcs.TrySetException(e);
                }
            }))
        {
            throw new Exception("Couldn`t dispatch action!");
        }

        return await _tcs.Task;
    }
    
    public abstract ValueTask<PopupPage> BuildPage();
}
