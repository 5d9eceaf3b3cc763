/*
 * Builds the EULA dialog: it loads the packaged EULA.html as the message, sets a localized title,
 * then wraps the view model in an EulaDialogPage.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Pages;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Utils;
using Mopups.Pages;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Types;

public class EulaDialogPageViewModel : DialogBaseViewModel
{
    public EulaDialogPageViewModel()
    {
        // The value converts to a uniform thickness of 5 on every side.
        Margin = 5;
        
        L = LangAppStrings.Instance;
    }

    public LangAppStrings L { get; }
    
    private async Task<string> LoadEulaText()
    {
        await using var stream = await FileSystem.OpenAppPackageFileAsync("EULA.html").ConfigureAwait(false);
        using var reader = new StreamReader(stream);

        var contents = reader.ReadToEnd();
        return contents;
    }
    
    public override async ValueTask<PopupPage> BuildPage()
    {
        // Inserts the localized Agree text, wrapped in double quotes, into the {0} placeholder of
        // the EulaTitle string.
        Title = string.Format(L["EulaTitle"],$"\"{L["Agree"]}\"");
        Message = await LoadEulaText();
        return new EulaDialogPage(this);
    }
}
