// Stand-in for the Android web-view handler of HybridWebView (a renderer): a handler with no
// platform view.
using Microsoft.Maui.Handlers;

namespace S1000DIETP.Platforms.Android.Handlers.WebView;

public class HybridWebViewHandler : ViewHandler<IView, object>
{
    public HybridWebViewHandler() : base(ViewMapper)
    {
    }

    protected override object CreatePlatformView() => new();
}
