/*
 * Popup banner shown asynchronously and disposed asynchronously by its owner.
 */
using System;
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Banner;

public interface IBanner : IPopupable, IAsyncDisposable
{
    Task Show();
}
