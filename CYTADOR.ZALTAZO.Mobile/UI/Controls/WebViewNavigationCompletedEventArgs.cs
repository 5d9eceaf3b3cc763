namespace CYTADOR.ZALTAZO.Mobile.UI.Controls;

/// <summary>
///   Represents the event data for a navigation completed event in a WebView.
/// </summary>
public class WebViewNavigationCompletedEventArgs : EventArgs
{
  #region Properties

  /// <summary>
  ///   Gets or sets the URI of the navigation.
  /// </summary>
  public required string Uri { get; set; }

  /// <summary>
  ///   Gets or sets a value indicating whether the navigation was successful.
  /// </summary>
  public bool IsSuccess { get; set; }

  #endregion
}
