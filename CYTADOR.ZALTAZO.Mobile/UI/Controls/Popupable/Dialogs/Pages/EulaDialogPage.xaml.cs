/*
 * Popup page that loads its XAML layout, then uses the given dialog view model as its binding
 * context.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Pages;

public partial class EulaDialogPage : Mopups.Pages.PopupPage
{
    public EulaDialogPage(DialogBaseViewModel bindingContext) : this()
    {
        BindingContext = bindingContext;
    }

    /// <summary>
    /// Private; the public constructor chains here, so the layout is built before BindingContext is
    /// assigned.
    /// </summary>
    private EulaDialogPage() => InitializeComponent();
}
