// Stand-in for ZXing.Net.Maui (not served; a camera device): a view that reports the codes the
// camera gives it while it is detecting.
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui
{
    public class BarcodeResult
    {
        public BarcodeResult(string value) => Value = value;

        public string Value { get; }
    }

    public class BarcodeDetectionEventArgs : EventArgs
    {
        public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

        public BarcodeResult[] Results { get; }
    }

    public static class CameraViewExtensions
    {
        public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
    }
}

namespace ZXing.Net.Maui.Controls
{
    public class CameraBarcodeReaderView : View
    {
        public static readonly BindableProperty IsDetectingProperty =
            BindableProperty.Create(nameof(IsDetecting), typeof(bool), typeof(CameraBarcodeReaderView), true);

        public bool IsDetecting
        {
            get => (bool)GetValue(IsDetectingProperty);
            set => SetValue(IsDetectingProperty, value);
        }

        public event EventHandler<BarcodeDetectionEventArgs>? BarcodesDetected;

        /// <summary>What the camera calls when it reads codes; reported only while detecting.</summary>
        public void RaiseBarcodesDetected(BarcodeResult[] results)
        {
            if (IsDetecting)
            {
                BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(results));
            }
        }
    }
}
