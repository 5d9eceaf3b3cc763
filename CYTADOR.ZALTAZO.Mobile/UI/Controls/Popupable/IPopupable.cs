/*
 * Title and message shared by IBanner and IDialog popups.
 */
namespace CYTADOR.ZALTAZO.Mobile.UI.Controls.Popupable;

public interface IPopupable
{
    string Title { get; set; }
    string Message { get; set; }
}
