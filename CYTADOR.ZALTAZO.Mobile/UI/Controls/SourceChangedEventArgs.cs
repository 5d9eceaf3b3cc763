namespace CYTADOR.ZALTAZO.Mobile.UI.Controls;

/// <summary>
///   Represents the event data for a source change in a web view.
/// </summary>
public class SourceChangedEventArgs : EventArgs
{
  #region Methods

  public SourceChangedEventArgs(WebViewSource source)
  {
    this.Source = source;
  }

  /// <summary>
  /// A string converts through WebViewSource's own implicit conversion from string, so a bare URL
  /// can be passed where these event args are expected.
  /// </summary>
  public static implicit operator SourceChangedEventArgs(string payload)
  {
    return new SourceChangedEventArgs(payload);
  }

  #endregion

  #region Properties

  /// <summary>
  ///   Gets the web view source.
  /// </summary>
  public WebViewSource Source { get; private set; }

  #endregion
}
