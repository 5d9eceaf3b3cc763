namespace CYTADOR.ZALTAZO.Mobile.Views;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views\\AuthPage.xaml")]
[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class AuthPage : global::Microsoft.Maui.Controls.ContentPage
{
}
