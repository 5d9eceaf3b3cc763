/*
 * Builds, in code, the license-activation form that AuthPage supplies as a control template: a
 * centered rounded card with entries for device name, email and license code, each followed by a
 * validation label, and two buttons bound to scan and license commands. Every binding in the form
 * resolves against the templated parent's binding context, which is where the page's view model is
 * expected to reach it. A trigger pair on IsSilentMode hides the entire card in silent mode.
 * Caption and placeholder texts are resolved once, at build time, through the language markup
 * extension.
 */
using System;
using System.Runtime.CompilerServices;
using CYTADOR.ZALTAZO.Mobile.ViewModels;
using CYTADOR.ZALTAZO.Mobile.Utils;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using ZXing.Net.Maui.Controls;

namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class AuthPage : ContentPage
{
    // ReSharper disable once SuggestBaseTypeForParameterInConstructor
    public AuthPage(AuthPageViewModel viewModel) : this()
    {
        // The injected view model becomes the page's binding context, which the template's paths
        // such as LicenseDeviceParams.Code and ScanCodeCommand depend on.
        BindingContext = viewModel;
    }


    private ControlTemplate CreateLicenseFormTemplate()
    {
        // The factory delegate runs each time the template is applied, so each templated instance
        // gets its own freshly built control tree.
        return new ControlTemplate(BuildLicenseForm);
    }

    private Grid BuildLicenseForm()
    {
        var root = new Grid();
        // Binding the root's context to the templated parent makes the relative paths below
        // resolve against that parent's context.
        root.SetBinding(BindingContextProperty, new Binding("BindingContext", source: RelativeBindingSource.TemplatedParent));

        var layoutGrid = new Grid { RowSpacing = 20 };

        // Together with the next trigger, this shows the card only when IsSilentMode is False and
        // hides the grid and all its children when it is True.
        var silentTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("IsSilentMode"), Value = "True" };
        silentTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
        layoutGrid.Triggers.Add(silentTrigger);

        var normalTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding("IsSilentMode"), Value = "False" };
        normalTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = true });
        layoutGrid.Triggers.Add(normalTrigger);

        var border = new Border
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Padding = new Thickness(10, 10, 10, 5),
            Opacity = 0.95,
            MinimumWidthRequest = 300,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(10) }
        };
        border.SetValue(BackgroundColorProperty, FindStaticResource("MainBackgroundColorDark"));
        Grid.SetColumn(border, 1);

        var stack = new StackLayout { Spacing = 0 };

        stack.Children.Add(CreateCaptionLabel("DeviceName"));

        var deviceNameEntry = new Entry { MaxLength = 50, BackgroundColor = Colors.LightGreen };
        // TwoWay mode pushes typed text back into LicenseDeviceParams, so the commands read
        // whatever the user entered.
        deviceNameEntry.SetBinding(Entry.TextProperty, new Binding("LicenseDeviceParams.DeviceName", BindingMode.TwoWay));
        deviceNameEntry.SetValue(Entry.PlaceholderProperty, Lang("EnterDeviceName"));
        stack.Children.Add(deviceNameEntry);

        stack.Children.Add(CreateErrorLabel("LicenseDeviceParams.DeviceNameErrorMessage"));

        stack.Children.Add(CreateCaptionLabel("Email"));

        var emailEntry = new Entry { MaxLength = 100, BackgroundColor = Colors.LightGreen };
        emailEntry.SetBinding(Entry.TextProperty, new Binding("LicenseDeviceParams.UserEmail", BindingMode.TwoWay));
        emailEntry.SetValue(Entry.PlaceholderProperty, Lang("EnterEmail"));
        stack.Children.Add(emailEntry);

        stack.Children.Add(CreateErrorLabel("LicenseDeviceParams.UserEmailErrorMessage"));

        stack.Children.Add(CreateCaptionLabel("LicenseCode"));

        var codeEntry = new Entry();
        codeEntry.SetBinding(Entry.TextProperty, new Binding("LicenseDeviceParams.Code", BindingMode.TwoWay));
        codeEntry.TextChanged += Entry_TextChanged;
        codeEntry.BackgroundColor = Colors.LightGreen;
        codeEntry.SetValue(Entry.PlaceholderProperty, Lang("EnterLicenseCode"));
        stack.Children.Add(codeEntry);

        stack.Children.Add(CreateErrorLabel("LicenseDeviceParams.CodeErrorMessage"));

        // Two auto-width columns place the scan button in column 0 and the license button in
        // column 1, side by side and centered.
        var buttonsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 10),
            ColumnSpacing = 5,
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto))
        };

        var scanButton = new Button();
        scanButton.SetValue(Button.TextProperty, Lang("ScanQR"));
        scanButton.SetValue(StyleProperty, FindStaticResource("Btns"));
        scanButton.HeightRequest = 50;
        scanButton.HorizontalOptions = LayoutOptions.Center;
        scanButton.VerticalOptions = LayoutOptions.Center;
        scanButton.SetBinding(Button.CommandProperty, new Binding("ScanCodeCommand"));
        scanButton.IsVisible = true;
        buttonsGrid.Children.Add(scanButton);

        var licenseButton = new Button();
        Grid.SetColumn(licenseButton, 1);
        licenseButton.SetValue(Button.TextProperty, Lang("License"));
        licenseButton.SetValue(StyleProperty, FindStaticResource("Btns"));
        licenseButton.HeightRequest = 50;
        licenseButton.HorizontalOptions = LayoutOptions.Center;
        licenseButton.SetBinding(Button.CommandProperty, new Binding("LicenseDeviceCommand"));
        buttonsGrid.Children.Add(licenseButton);

        stack.Children.Add(buttonsGrid);

        border.Content = stack;
        layoutGrid.Children.Add(border);
        root.Children.Add(layoutGrid);
        return root;
    }

    private static Label CreateCaptionLabel(string key)
    {
        var label = new Label { TextColor = Colors.White };
        label.SetValue(Label.TextProperty, Lang(key));
        return label;
    }

    private Label CreateErrorLabel(string path)
    {
        var label = new Label();
        label.SetBinding(Label.TextProperty, new Binding(path));
        // Text and visibility share one path, and the converter resource turns the message into a
        // visibility flag.
        label.SetBinding(IsVisibleProperty, new Binding(path, converter: FindStaticResource("ObjectToBooleanConverter") as IValueConverter));
        // A dynamic resource reference makes the label pick up the style again if the resource is
        // replaced at runtime.
        label.SetDynamicResource(StyleProperty, "ValidationErrorLabelStyle");
        return label;
    }

    private static object Lang(string key)
    {
        // Calling the extension directly with no service provider yields a plain value that is
        // assigned once, not a binding.
        return ((IMarkupExtension)new LangMarkupExtension { Key = key }).ProvideValue(null);
    }
}

public static class UpperCaseConverter
{
    /// <summary>
    /// Null or empty input leaves the entry untouched; otherwise the text is replaced by its
    /// current-culture upper-case form, so "ab1" becomes "AB1".
    /// </summary>
    public static void Convert(Entry entry, string newTextValue)
    {
        if (!string.IsNullOrEmpty(newTextValue))
        {
            entry.Text = newTextValue.ToUpper();
        }
    }
}
