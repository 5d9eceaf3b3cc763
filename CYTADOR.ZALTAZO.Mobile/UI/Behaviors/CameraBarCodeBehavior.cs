/*
 * Forwards barcode detections from a camera reader view to a bindable command. Attaching
 * subscribes to the view's BarcodesDetected event and detaching unsubscribes, so the handler runs
 * only while attached. For each detection event, only the first result's value reaches CanExecute
 * and Execute.
 */
using System.Windows.Input;

using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.UI.Behaviors;

public class CameraBarCodeBehavior : Behavior<CameraBarcodeReaderView>
{
    /// <summary>
    /// Created with no default value, so Command stays null until it is bound, and detections are
    /// ignored until then.
    /// </summary>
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
        bindable.BarcodesDetected += BarcodesDetected;
    }

    protected override void OnDetachingFrom(CameraBarcodeReaderView bindable)
    {
        bindable.BarcodesDetected -= BarcodesDetected;
    }

    private void BarcodesDetected(object? sender, BarcodeDetectionEventArgs e)
    {
        // CanExecute and Execute get the first detected barcode value, which is null when no
        // results came.
        var value = e.Results.FirstOrDefault()?.Value;
        if (Command is not null && Command.CanExecute(value))
        {
            Command.Execute(value);
        }
    }
}
