/*
 * Popup dialog whose Show completes with a boolean result.
 */
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable.Dialogs;

public interface IDialog : IPopupable
{
    Task<bool> Show();
}
