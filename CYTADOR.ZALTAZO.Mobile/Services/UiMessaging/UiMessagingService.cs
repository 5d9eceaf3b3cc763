/*
 * Shows banners and modal dialogs by wrapping each in a view model and passing its Show method to
 * TaskExtension.Retry with a count of 3. Loading banners are returned so the caller keeps a handle
 * to them, but timeout banners are not returned. The dialog overloads build either a prompt or an
 * OK-only view model and return the boolean from Show. HideDialogs clears the Mopups popup stack.
 */
using CYTADOR.ZALTAZO.DependencyInjection;
using CYTADOR.ZALTAZO.Mobile.Extensions;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Banner.Types;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs.Types;
using Mopups.Services;

namespace CYTADOR.ZALTAZO.Mobile.Services.UiMessaging;

public class UiMessagingService : IUiMessagingService, ISingletonDependency
{
    public async Task ShowTimeOutBanner(BannerOptions options)
    {
        await this.ShowBanner(new TimeOutBannerPageViewModel(options));
    }

    public async Task<IBanner> ShowLoadingBanner(string message)
    { 
        // Only Message is set, so every other BannerOptions value keeps its default.
        var banner = new LoadingBannerPageViewModel(new BannerOptions() { Message = message });

        await this.ShowBanner(banner);

        return banner;
    }

    public async Task<IBanner> ShowLoadingBanner(BannerOptions options)
    {
        var banner = new LoadingBannerPageViewModel(options);

        await this.ShowBanner(banner);

        return banner;
    }

    public async Task<bool> ShowDialog(string title, string message, string acceptButton, string cancelButton) => await this.ShowDialog(new PromptDialogPageViewModel(title, message, acceptButton, cancelButton));

    public async Task<bool> ShowDialog(string title, string message) => await this.ShowDialog(new OkDialogPageViewModel(title, message));

    /// <summary>
    /// Show is passed as a delegate so that Retry can call it again on each attempt.
    /// </summary>
    private async Task ShowBanner(IBanner banner) => await TaskExtension.Retry(banner.Show, 3);

    public async Task<bool> ShowDialog(IDialog dialog) => await TaskExtension.Retry(dialog.Show, 3);

    public async Task HideDialogs() => await MopupService.Instance?.PopAllAsync(true);
}
