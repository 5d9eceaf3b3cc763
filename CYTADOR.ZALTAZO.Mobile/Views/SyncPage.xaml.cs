/*
 * Code-behind of the sync page; it only loads its XAML.
 */
namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class SyncPage : ContentPage
{
    public SyncPage()
    {
        InitializeComponent();
    }
}
