/*
 * Pushes a loading banner page and returns at once; the page stays up until CloseBanner,
 * DisposeAsync or another Show pops it.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner.Types;

public class LoadingBannerPageViewModel : BannerBasePageViewModel
{
    public LoadingBannerPageViewModel(BannerOptions options)
        : base(options)
    {
    }

    protected override async Task ShowSpecificBanner()
    {
        await _instance.PushAsync(new LoadingBannerPage(this));
    }
}
