/*
 * Dialog view model shown in the shared DialogPage; it keeps the base IsPromptDialog value of true
 * and uses Ok and Cancel as default labels.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Pages;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;
using Mopups.Pages;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Types;

public class PromptDialogPageViewModel : DialogBaseViewModel
{
    public PromptDialogPageViewModel(string title, string message)
    {
        Title = title;
        Message = message;

        ApplyButton = "Ok";
        CancelButton = "Cancel";
    }
    
    /// <summary>
    /// Runs the two-argument constructor first, so the defaults are set and then replaced by the
    /// given labels.
    /// </summary>
    public PromptDialogPageViewModel(string title, string message, string applyButton, string cancelButton)
        : this(title, message)
    {
        ApplyButton = applyButton;
        CancelButton = cancelButton;
    }

    public override ValueTask<PopupPage> BuildPage()
    {
        return new ValueTask<PopupPage>(new DialogPage(this));
    }
}
