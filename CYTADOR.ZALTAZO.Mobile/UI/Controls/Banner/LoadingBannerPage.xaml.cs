/*
 * A popup page that builds its XAML layout and can bind a banner view model.
 */
using Mopups.Pages;
using Mopups.Interfaces;
using Microsoft.Maui.Controls.Shapes;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner;

public partial class LoadingBannerPage : PopupPage
{

    /// <summary>
    /// Calls the parameterless constructor first, so the XAML components exist before the binding
    /// context is assigned.
    /// </summary>
    public LoadingBannerPage(BannerBasePageViewModel banner) : this()
    {
        BindingContext = banner;
    }
    
    public LoadingBannerPage()
    {
        this.InitializeComponent();
    }
}
