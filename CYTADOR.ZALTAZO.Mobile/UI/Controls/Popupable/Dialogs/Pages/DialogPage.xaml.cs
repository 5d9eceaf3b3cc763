/*
 * Dialog popup page; the public constructor loads the XAML through the private one, then binds the
 * given view model.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.ViewModels;
using Mopups.Pages;
using Prism.Ioc;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Pages;

public partial class DialogPage : PopupPage
{
	public DialogPage(DialogBaseViewModel bindingContext)
		: this()
		
	{
		BindingContext = bindingContext;
	}
    
	private DialogPage()
	{
		InitializeComponent();
    }
}
