/*
 * Code-behind of the start page; it only loads its XAML.
 */
namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class StartPage : ContentPage
{
    public StartPage()
    {
        InitializeComponent();
    }
}
