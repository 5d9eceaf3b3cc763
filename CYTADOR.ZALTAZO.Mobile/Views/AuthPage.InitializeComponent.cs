/*
 * Builds the page's visual tree in code: it registers the page in a name scope, adds entry, label
 * and button styles, and lets data triggers on IsScanning swap the content view's control template
 * between two templates stored in Resources.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class AuthPage : ContentPage
{
    private AuthPage page;

    private void InitializeComponent()
    {
        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("page", this);
        if (StyleId == null)
        {
            StyleId = "page";
        }
        page = this;

        ControlTemplate = (ControlTemplate)FindStaticResource("BackgroundImageContentPageTemplate");
        Title = "AuthPage";

        var entryStyle = new Style(typeof(Entry));
        entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = FindStaticResource("Black") });
        entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = FindStaticResource("Gray400") });
        Resources.Add(entryStyle);

        var validationErrorLabelStyle = new Style(typeof(Label));
        validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
        validationErrorLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("WarningTextForegroundColor") });
        validationErrorLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White });
        Resources.Add("ValidationErrorLabelStyle", validationErrorLabelStyle);

        var buttonStyle = new Style(typeof(Button));
        var textColorSetter = new Setter { Property = Button.TextColorProperty };
        textColorSetter.Value = CreateAppThemeBinding(textColorSetter, Colors.Black, Colors.White);
        buttonStyle.Setters.Add(textColorSetter);
        var backgroundColorSetter = new Setter { Property = VisualElement.BackgroundColorProperty };
        backgroundColorSetter.Value = CreateAppThemeBinding(backgroundColorSetter, Colors.White, Colors.Black);
        buttonStyle.Setters.Add(backgroundColorSetter);
        buttonStyle.Setters.Add(new Setter { Property = VisualElement.MinimumWidthRequestProperty, Value = 150d });
        buttonStyle.Setters.Add(new Setter { Property = VisualElement.MinimumHeightRequestProperty, Value = 40d });
        buttonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        buttonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
        buttonStyle.Setters.Add(new Setter
        {
            Property = Button.CornerRadiusProperty,
            Value = new Binding("Height",
                converter: (IValueConverter)FindStaticResource("HeightToCornerRadiusConverter"),
                source: RelativeBindingSource.Self)
        });
        Resources.Add("Btns", buttonStyle);

        Resources.Add("ScanningQrCodeControlTemplate", CreateScannerTemplate());
        Resources.Add("DefaultControlTemplate", CreateLicenseFormTemplate());

        var contentView = new ContentView();

        var scanningTrigger = new DataTrigger(typeof(ContentView))
        {
            Binding = new Binding("IsScanning"),
            Value = "True"
        };
        scanningTrigger.Setters.Add(new Setter
        {
            Property = TemplatedView.ControlTemplateProperty,
            Value = FindStaticResource("ScanningQrCodeControlTemplate")
        });
        contentView.Triggers.Add(scanningTrigger);

        var defaultTrigger = new DataTrigger(typeof(ContentView))
        {
            Binding = new Binding("IsScanning"),
            Value = "False"
        };
        defaultTrigger.Setters.Add(new Setter
        {
            Property = TemplatedView.ControlTemplateProperty,
            Value = FindStaticResource("DefaultControlTemplate")
        });
        contentView.Triggers.Add(defaultTrigger);

        Content = contentView;
    }

    /// <summary>
    /// Searches page resources before application resources and throws KeyNotFoundException when
    /// neither has the key, so templates must be added to Resources before they are looked up.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        if (Microsoft.Maui.Controls.Application.Current != null && Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private static BindingBase CreateAppThemeBinding(Setter setter, Color light, Color dark)
    {
        var extension = new AppThemeBindingExtension { Light = light, Dark = dark };
        // The extension reads the setter as its target through the service provider.
        return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new SetterValueTarget(setter));
    }

    private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
    {
        private readonly Setter setter;

        public SetterValueTarget(Setter setter)
        {
            this.setter = setter;
        }

        public object TargetObject => setter;

        public object TargetProperty => typeof(Setter).GetProperty(nameof(Setter.Value));

        public object GetService(Type serviceType)
        {
            // Answers only IProvideValueTarget requests; any other service type yields null.
            return serviceType == typeof(IProvideValueTarget) ? this : null;
        }
    }
}
