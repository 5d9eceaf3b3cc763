/*
 * WebView control contract that combines MAUI view events with JavaScript interop. Script runs
 * through a settable delegate or through InvokeJsAsync, and script actions arrive through the
 * JsAction event. It also has navigation start and completion hooks, a refresh, zoom controls and
 * a document-mode flag. It is IDisposable, so the view's owner must dispose it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls;

/// <summary>
/// Hybrid WebView
/// </summary>
public interface IHybridWebView : IView, IDisposable
{
    // MAUI View
    Func<string, Task<string>> EvaluateJavascript { get; set; }
    event EventHandler<SourceChangedEventArgs>? SourceChanged;
    event EventHandler<WebViewNavigationStartingEventArgs>? NavigationStarted;
    event EventHandler<WebViewNavigationCompletedEventArgs>? NavigationCompleted;
    // IHybridWebView implementation
    event Action<JavaScriptActionCallbackEventArgs> JsAction;
    bool ZoomControls { get; set; }
    bool IsWebDocumentType { get; set; } // are we viewing a PDF, Word document, etc..
    void Refresh();
    void OnNavigationStarted(WebViewNavigationStartingEventArgs webViewNavigationStarting);

    void OnNavigationCompleted(
        WebViewNavigationCompletedEventArgs
            webViewNavigationCompleted);

    Task<string> InvokeJsAsync(
        CustomEvaluateJavaScriptAsyncRequest
            request);
    WebViewSource? Source { get; set; }
    void InvokeJsActionCallback(string data);
}
