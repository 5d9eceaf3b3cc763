/*
 * Builds the scanner control template: a grid holding a camera barcode reader that runs only while
 * IsScanning is true, with a bottom cancel button drawn over it in the same cell. Scan results go
 * to the page's command, and cancel goes to the templated control's context.
 */
using CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
using CYTADOR.ZALTAZO.Mobile.Utils;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class AuthPage : ContentPage
{
    private ControlTemplate CreateScannerTemplate()
    {
        return new ControlTemplate(() =>
        {
            var containerGrid = new Grid();
            // Takes the templated control's BindingContext, so the plain "IsScanning" and
            // "CancelScanningCommand" paths below resolve against it.
            containerGrid.SetBinding(BindableObject.BindingContextProperty, new TemplateBinding("BindingContext"));

            var cameraBarcodeView = new CameraBarcodeReaderView();
            cameraBarcodeView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsScanning"));
            // With both properties tied to IsScanning, a false value disables the view and stops
            // detection.
            cameraBarcodeView.SetBinding(CameraBarcodeReaderView.IsDetectingProperty, new Binding("IsScanning"));

            var cameraBarCodeBehavior = new CameraBarCodeBehavior();
            // The source is the page itself, so results reach the page's view model even when the
            // template's context differs.
            cameraBarCodeBehavior.SetBinding(CameraBarCodeBehavior.CommandProperty, new Binding("BindingContext.CodeScannedResultCommand", source: this));
            cameraBarcodeView.Behaviors.Add(cameraBarCodeBehavior);
            containerGrid.Children.Add(cameraBarcodeView);

            var cancelButton = new Button
            {
                Margin = new Thickness(0.0),
                HeightRequest = 100.0
            };
            // Localized text is resolved once, when the template is instantiated.
            cancelButton.SetValue(Button.TextProperty, ((IMarkupExtension)new LangMarkupExtension { Key = "Cancel" }).ProvideValue(null));
            cancelButton.SetValue(Button.TextColorProperty, Microsoft.Maui.Controls.Application.Current.Resources["White"]);
            cancelButton.FontAttributes = FontAttributes.Bold;
            cancelButton.VerticalOptions = LayoutOptions.End;
            cancelButton.HorizontalOptions = LayoutOptions.Fill;
            // The resource must hold a double, or the cast throws.
            cancelButton.FontSize = (double)Microsoft.Maui.Controls.Application.Current.Resources["PhoneLargeFontSize"];
            cancelButton.SetBinding(Button.CommandProperty, new Binding("CancelScanningCommand"));
            containerGrid.Children.Add(cancelButton);

            return containerGrid;
        });
    }
}
