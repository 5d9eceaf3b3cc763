/*
 * Dialog view model with Ok and Cancel as its default labels, shown in the shared DialogPage.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Pages;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;
using Mopups.Pages;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Types;

public class OkDialogPageViewModel : DialogBaseViewModel
{
    public OkDialogPageViewModel(string title, string message) 
    {
        Title = title;
        Message = message;

        ApplyButton = "Ok";
        CancelButton = "Cancel";
    }

    /// <summary>
    /// Overrides the base default of true; the constructor still sets both button labels.
    /// </summary>
    public override bool IsPromptDialog => false;
    
    public override ValueTask<PopupPage> BuildPage()
    {
        return new ValueTask<PopupPage>(new DialogPage(this));
    }
}
