/*
 * The MAUI application class; its constructor only loads its XAML.
 */
namespace CYTADOR.ZALTAZO.Mobile;

public partial class App : Microsoft.Maui.Controls.Application
{
    public App()
    {
        InitializeComponent();
    }
}
