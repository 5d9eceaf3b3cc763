using System.Windows.Input;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls
{
  /// <summary>
  /// A web view that allows the user to interact with web content.
  /// </summary>
  public class HybridWebView : View, IHybridWebView, IDisposable
  {
    public static readonly BindableProperty SourceProperty = BindableProperty.Create(
      propertyName: nameof(Source),
      returnType: typeof(WebViewSource),
      declaringType: typeof(HybridWebView),
      defaultBindingMode: BindingMode.OneWay,
      propertyChanged: OnSourceChanged,
      defaultValue: new UrlWebViewSource());

    public static readonly BindableProperty JsActionCommandProperty =
      BindableProperty.Create(
        nameof(JsActionCommand),
        typeof(ICommand),
        typeof(HybridWebView),
        defaultBindingMode: BindingMode.OneWay
      );

    /// <summary>
    /// OneWayToSource lets the platform side supply the evaluator and push it out to a bound view
    /// model, which can then run scripts.
    /// </summary>
    public static BindableProperty EvaluateJavascriptProperty = BindableProperty.Create(
      nameof(EvaluateJavascript),
      typeof(Func<string, Task<string>>), typeof(HybridWebView),
      defaultBindingMode: BindingMode.OneWayToSource);

    public static readonly BindableProperty NavigationCompletedCommandProperty =
      BindableProperty.Create(
        nameof(NavigationCompletedCommand),
        typeof(ICommand),
        typeof(HybridWebView),
        defaultBindingMode: BindingMode.OneWay
      );

    /// <summary>
    /// Event triggered when a JavaScript action is called from the hybrid web view.
    /// </summary>
    public event Action<JavaScriptActionCallbackEventArgs>? JsAction;

    /// <summary>
    /// Event triggered when the source of the hybrid web view changes.
    /// </summary>
    public event EventHandler<SourceChangedEventArgs>? SourceChanged;

    /// <summary>
    /// Event triggered when the navigation starts in the hybrid web view.
    /// </summary>
    public event EventHandler<WebViewNavigationStartingEventArgs> NavigationStarted;

    /// <summary>
    /// Gets or sets a value indicating whether the hybrid web view is a web document type.
    /// </summary>
    public bool IsWebDocumentType { get; set; }

    /// <summary>
    /// Event triggered when the navigation is completed in the hybrid web view.
    /// </summary>
    public event EventHandler<WebViewNavigationCompletedEventArgs>? NavigationCompleted;

    /// <summary>
    ///  Event triggered when a search request is made in the hybrid web view.
    /// </summary>
    public event EventHandler<SearchRequestedEventArgs>? SearchRequested;

    /// <summary>
    ///   Gets or sets the source of the hybrid web view.
    /// </summary>
    public WebViewSource? Source
    {
      get { return (WebViewSource?)GetValue(SourceProperty); }
      set { SetValue(SourceProperty, value); }
    }

    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var view = bindable as HybridWebView;
      // A URL source with a null or empty Url raises no SourceChanged event; the default value of
      // SourceProperty is such a source.
      if (newValue is UrlWebViewSource source && string.IsNullOrEmpty(source.Url))
      {
        return;
      }

      // Raised on the control's dispatcher so SourceChanged handlers always run on the UI thread,
      // even when Source is set from a background thread.
      bindable.Dispatcher.Dispatch(() =>
      {
        if (view != null && newValue is WebViewSource source)
        {
          view.SourceChanged?.Invoke(view, new SourceChangedEventArgs(source));
        }
      });
    }

    /// <summary>
    /// Gets or sets a value indicating whether the hybrid web view has zoom controls enabled.
    /// </summary>
    public bool ZoomControls { get; set; } = true;

    /// <summary>
    /// Gets or sets the command to be executed when a JavaScript action is called from the hybrid web view.
    /// </summary>
    public ICommand JsActionCommand
    {
      get { return (ICommand)GetValue(JsActionCommandProperty); }
      set { SetValue(JsActionCommandProperty, value); }
    }

    /// <summary>
    /// Gets or sets the function to evaluate JavaScript in the hybrid web view.
    /// </summary>
    public Func<string, Task<string>> EvaluateJavascript
    {
      get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
      set { SetValue(EvaluateJavascriptProperty, value); }
    }

    /// <summary>
    ///   Gets or sets the command to be executed when the navigation is completed.
    /// </summary>
    public ICommand NavigationCompletedCommand
    {
      get { return (ICommand)GetValue(NavigationCompletedCommandProperty); }
      set { SetValue(NavigationCompletedCommandProperty, value); }
    }

    private bool _isDisposed;

    /// <summary>
    /// Destructor for the HybridWebView class.
    /// </summary>
    ~HybridWebView()
    {
      // Runs with disposing false; the same handlers and evaluator are cleared as in an explicit
      // Dispose.
      Dispose(false);

    }

    /// <summary>
    /// Asynchronously invokes JavaScript code and returns the result.
    /// </summary>
    /// <param name="request">The request object containing the JavaScript code.</param>
    /// <returns>The result of the JavaScript code execution.</returns>
    /// <exception cref="InvalidOperationException">Thrown when there is an error invoking JavaScript.</exception>
    public Task<string> InvokeJsAsync(CustomEvaluateJavaScriptAsyncRequest request)
    {
      try
      {
        // Any failure, including a missing evaluator, reaches the caller wrapped in
        // InvalidOperationException with the original exception inside.
        if (EvaluateJavascript != null) return EvaluateJavascript(request.Script);
        throw new NullReferenceException("EvaluateJavascript is null");
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException("Error invoking JavaScript", ex);
      }
    }

    /// <summary>
    /// Refreshes the hybrid web view.
    /// </summary>
    public void Refresh()
    {
      if (Source == null)
      {
        return;
      }

      // Setting Source to null and back forces OnSourceChanged twice, so handlers see the same
      // source again and reload it; a direct reassignment would not count as a change.
      var oldSource = Source;
      Source = null;
      Source = oldSource;
    }

    /// <summary>
    /// This method is called when the JavaScript action is invoked.
    /// </summary>
    /// <param name="json">The JSON representation of the action.</param>
    public void InvokeJsActionCallback(string json)
    {
      // Handlers and the command run on the UI thread through the application dispatcher; this
      // needs Application.Current to be set when called.
      Microsoft.Maui.Controls.Application.Current.Dispatcher.Dispatch(() =>
      {
        JsAction?.Invoke(new JavaScriptActionCallbackEventArgs(json));
        JsActionCommand?.Execute(json);
      });
    }

    /// <summary>
    /// Event handler for the start of navigation in the hybrid web view.
    /// </summary>
    /// <param name="webViewNavigationStarting">The event arguments containing information about the navigation.</param>
    public void OnNavigationStarted(WebViewNavigationStartingEventArgs webViewNavigationStarting)
    {
      NavigationStarted?.Invoke(this, webViewNavigationStarting);
    }

    /// <summary>
    /// Called when navigation is completed in the hybrid web view.
    /// </summary>
    /// <param name="webViewNavigationCompleted">The event arguments for the completed navigation.</param>
    public void OnNavigationCompleted(WebViewNavigationCompletedEventArgs webViewNavigationCompleted)
    {
      // Only successful navigations reach NavigationCompleted and the command; failed ones are
      // dropped silently.
      if (webViewNavigationCompleted.IsSuccess)
      {
        NavigationCompleted?.Invoke(this, webViewNavigationCompleted);
        NavigationCompletedCommand?.Execute(webViewNavigationCompleted);
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }


    protected virtual void Dispose(bool disposing)
    {
      if (!_isDisposed)
      {
        // Set first so repeated Dispose calls, or the finalizer after Dispose, do nothing more.
        _isDisposed = true;
        SourceChanged = null;
        JsAction = null;
        // Clearing the evaluator also pushes null back through the OneWayToSource binding, so
        // bound consumers lose it too.
        EvaluateJavascript = null;
      }
    }
  }
}
