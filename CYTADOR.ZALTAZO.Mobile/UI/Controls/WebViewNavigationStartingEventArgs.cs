namespace CYTADOR.ZALTAZO.Mobile.UI.Controls;

/// <summary>
///   Represents the event data for a navigation starting event in a WebView.
/// </summary>
public class WebViewNavigationStartingEventArgs : EventArgs
{
  #region Properties

  /// <summary>
  ///   Gets or sets the URI of the navigation.
  /// </summary>
  public string? Uri { get; set; }

  /// <summary>
  ///   Gets or sets a value indicating whether the navigation should be canceled.
  /// </summary>
  public bool Cancel { get; set; }

  #endregion
}
