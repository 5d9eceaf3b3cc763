/*
 * Code-behind of the documentation page; it only loads its XAML.
 */
namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class DocumentationPage : ContentPage
{
    public DocumentationPage()
    {
        InitializeComponent();
    }
}
