using System.Windows.Input;

using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Behaviors;

public class CameraBarCodeBehavior : Behavior<CameraBarcodeReaderView>
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create("Command", typeof(ICommand), typeof(CameraBarCodeBehavior));

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttachedTo(CameraBarcodeReaderView bindable)
    {
        base.OnAttachedTo(bindable);
        // Every detection event runs the command, so repeated scans of the same code execute it
        // repeatedly.
        bindable.BarcodesDetected += BarcodesDetected;
    }

    protected override void OnDetachingFrom(CameraBarcodeReaderView bindable)
    {
        bindable.BarcodesDetected -= BarcodesDetected;
    }

    private void BarcodesDetected(object? sender, BarcodeDetectionEventArgs e)
    {
        // CanExecute is given the behavior itself, but Execute gets the first detected barcode
        // value, which is null when no results came.
        if (Command is not null && Command.CanExecute(this))
        {
            Command.Execute(e.Results.FirstOrDefault()?.Value);
        }
    }
}
