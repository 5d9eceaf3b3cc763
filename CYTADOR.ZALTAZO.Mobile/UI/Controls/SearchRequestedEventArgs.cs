namespace CYTADOR.ZALTAZO.Mobile.UI.Controls;

/// <summary>
///  Represents the event data for a search request.
/// </summary>
public class SearchRequestedEventArgs : EventArgs
{
  #region Properties

  // The search query string.
  public string Query { get; set; }

  #endregion
}
