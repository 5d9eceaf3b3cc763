/*
 * UI messaging contract for timeout and loading banners and for dialogs that return a boolean
 * answer. Loading banners come back as IBanner, which is IAsyncDisposable, so the caller owns the
 * returned banner and disposes it.
 */
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs;

namespace CYTADOR.ZALTAZO.Mobile.Services.UiMessaging;

public interface IUiMessagingService
{
    Task ShowTimeOutBanner(BannerOptions options);
    Task<IBanner> ShowLoadingBanner(BannerOptions options);
    Task<IBanner> ShowLoadingBanner(string message);
    Task<bool> ShowDialog(string title, string message, string acceptButton, string cancelButton);
    Task<bool> ShowDialog(string title, string message);
    Task<bool> ShowDialog(IDialog dialog);
    Task HideDialogs();    
}
