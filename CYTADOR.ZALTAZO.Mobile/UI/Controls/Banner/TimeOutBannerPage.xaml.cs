/*
 * Shows a popup banner bound to a view model; a tap or a background click cancels that view
 * model's CtsWaitTimeout token source, with both routes running one handler on the main thread.
 */
using Mopups.Pages;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner;

public partial class TimeOutBannerPage : PopupPage
{
    /// <summary>
    /// The tap handler needs this banner to be a TimeOutBannerPageViewModel at run time.
    /// </summary>
    public TimeOutBannerPage(BannerBasePageViewModel banner)
        : this()
    {
        BindingContext = banner;
    }

    private TimeOutBannerPage()
    {
        this.InitializeComponent();
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Cancels only when OnBackgroundClicked returns true.
            if (OnBackgroundClicked())
            {
                if (BindingContext is TimeOutBannerPageViewModel bannerBasePageViewModel)
                {
                    bannerBasePageViewModel.CtsWaitTimeout.Cancel();
                }
                else
                {
                    throw new ArgumentException(nameof(bannerBasePageViewModel));
                }
            }
        });
    }

    private void PopupPage_BackgroundClicked(object sender, EventArgs e)
    {
        // The tap handler never reads its event args, so passing null is fine.
        TapGestureRecognizer_Tapped(sender, null);
    }
}
