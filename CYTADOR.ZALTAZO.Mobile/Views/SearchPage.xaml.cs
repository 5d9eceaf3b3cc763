/*
 * Builds the search page's whole view tree in code when the page is constructed, binding it to a
 * view model taken from the BindingContext. Pressing return in the search entry runs
 * DoSearchCommand with the entry's current text. FoundFaultCodes fills a bindable stack whose
 * items come from LoadFaultCodeTemplate, and tapping an item runs ItemSelectedCommand with that
 * item. The helpers Resource, Translate, OnIdiom and ApplyValue resolve resources, localized text
 * and per-device sizes once, during construction.
 */
using System.Globalization;
using CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
using CYTADOR.ZALTAZO.Mobile.UI.Controls;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;

namespace CYTADOR.ZALTAZO.Mobile.Views;

public partial class SearchPage : ContentPage
{
    private EntryControl SearchEntry;
    private VerticalStackLayout FoundFaultCodesCollection;
    private ChangeBackgroundOnSelectionBehavior ChangeBackgroundOnSelectionBehavior;

    public SearchPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Lays out a four-row grid: the title and entry, then the solutions header, then the result
    /// list in the star row that takes the leftover height, then the footer with the count and
    /// disclaimer.
    /// </summary>
    private void InitializeComponent()
    {
        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
        labelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
        Resources.Add(labelStyle);

        var rootGrid = new Grid
        {
            RowSpacing = 0,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };
        rootGrid.SetAppTheme<object>(VisualElement.BackgroundColorProperty, Resource("MainBackgroundColorWhite"), Resource("MainBackgroundColorDark"));

        // Title and search entry
        var headerStack = new VerticalStackLayout { Spacing = 5 };
        Grid.SetRow(headerStack, 0);

        var titleBorder = new Border
        {
            Padding = new Thickness(10),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(5) }
        };
        ApplyValue(titleBorder, VisualElement.BackgroundColorProperty, Resource("Primary"));

        var titleLabel = new Label
        {
            MaxLines = 4,
            TextColor = Colors.White,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            FontAutoScalingEnabled = true
        };
        titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
        titleLabel.FontSize = OnIdiom(Resource("LargeFontSize"), Resource("PhoneLargeFontSize"));
        titleBorder.Content = titleLabel;
        headerStack.Children.Add(titleBorder);

        SearchEntry = new EntryControl
        {
            StyleId = "SearchEntry",
            BackgroundColor = Color.FromArgb("#CFE2F3")
        };
        SearchEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("SearchEnabled"));
        SearchEntry.SetAppTheme<object>(Entry.TextColorProperty, Resource("Black"), Resource("Black"));
        ApplyValue(SearchEntry, Entry.PlaceholderColorProperty, Resource("Gray600"));
        SearchEntry.SetBinding(Entry.ReturnCommandProperty, new Binding("DoSearchCommand"));
        SearchEntry.SetBinding(Entry.ReturnCommandParameterProperty, new Binding("Text", source: RelativeBindingSource.Self));
        SearchEntry.FontSize = OnIdiom(Resource("MediumFontSize"), Resource("PhoneLargeFontSize"));
        SearchEntry.FontAttributes = FontAttributes.Bold;
        SearchEntry.IsTextPredictionEnabled = true;
        SearchEntry.HorizontalTextAlignment = TextAlignment.Center;
        ApplyValue(SearchEntry, Entry.PlaceholderProperty, Translate("SearchPlaceholder"));
        headerStack.Children.Add(SearchEntry);
        rootGrid.Children.Add(headerStack);

        // Solutions header
        var solutionsHeaderStack = new VerticalStackLayout { Spacing = 0 };
        Grid.SetRow(solutionsHeaderStack, 1);

        var solutionsBorder = new Border
        {
            StrokeThickness = 0,
            Padding = new Thickness(5, 5, 5, 0)
        };
        ApplyValue(solutionsBorder, VisualElement.BackgroundColorProperty, Resource("SecondaryBackgroundHeaderColor"));

        var solutionsLabel = new Label();
        ApplyValue(solutionsLabel, Label.TextProperty, Translate("Solutions"));
        ApplyValue(solutionsLabel, Label.TextColorProperty, Resource("Black"));
        solutionsLabel.FontSize = OnIdiom(Resource("SmallFontSize"), Resource("PhoneMediumFontSize"));
        solutionsLabel.HorizontalOptions = LayoutOptions.Start;
        solutionsBorder.Content = solutionsLabel;
        solutionsHeaderStack.Children.Add(solutionsBorder);

        var separatorBorder = new Border();
        ApplyValue(separatorBorder, VisualElement.BackgroundColorProperty, Resource("Primary"));
        separatorBorder.StrokeThickness = 0;
        separatorBorder.HeightRequest = 5;
        separatorBorder.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0, 0, 5, 5) };
        solutionsHeaderStack.Children.Add(separatorBorder);
        rootGrid.Children.Add(solutionsHeaderStack);

        // Found fault codes
        var resultsScroll = new ScrollView();
        Grid.SetRow(resultsScroll, 2);

        FoundFaultCodesCollection = new VerticalStackLayout { StyleId = "FoundFaultCodesCollection" };
        FoundFaultCodesCollection.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("FoundFaultCodes"));

        ChangeBackgroundOnSelectionBehavior = new ChangeBackgroundOnSelectionBehavior();
        ChangeBackgroundOnSelectionBehavior.SetBinding(ChangeBackgroundOnSelectionBehavior.ItemsSourceProperty, new Binding("FoundFaultCodes"));
        ChangeBackgroundOnSelectionBehavior.SetBinding(ChangeBackgroundOnSelectionBehavior.SelectedItemProperty, new Binding("SelectedFaultCode", BindingMode.TwoWay));
        ChangeBackgroundOnSelectionBehavior.SetAppTheme<object>(ChangeBackgroundOnSelectionBehavior.SelectedColorProperty, Resource("SelectedListItemColor"), Resource("SelectedListItemColor"));
        FoundFaultCodesCollection.Behaviors.Add(ChangeBackgroundOnSelectionBehavior);

        BindableLayout.SetItemTemplate(FoundFaultCodesCollection, new DataTemplate(LoadFaultCodeTemplate));
        resultsScroll.Content = FoundFaultCodesCollection;
        rootGrid.Children.Add(resultsScroll);

        // Result count and disclaimer
        var footerStack = new VerticalStackLayout
        {
            MinimumHeightRequest = 50,
            Spacing = OnIdiom(10d, 5d)
        };
        Grid.SetRow(footerStack, 3);

        var countGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)),
            ColumnSpacing = 0
        };

        var countLabel = new Label();
        countLabel.SetBinding(Label.TextProperty, new Binding("FoundFaultCodes.Count"));
        countLabel.SetAppTheme<object>(Label.TextColorProperty, Resource("SolutionsFoundColorLight"), Resource("SolutionsFoundColorDark"));
        countLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
        countLabel.HorizontalTextAlignment = TextAlignment.Start;
        countLabel.FontSize = 34;
        countGrid.Children.Add(countLabel);

        var solutionsFoundLabel = new Label();
        Grid.SetColumn(solutionsFoundLabel, 1);
        ApplyValue(solutionsFoundLabel, Label.TextProperty, Translate("SolutionsFound"));
        solutionsFoundLabel.SetAppTheme<object>(Label.TextColorProperty, Resource("SolutionsFoundColorLight"), Resource("SolutionsFoundColorDark"));
        solutionsFoundLabel.HorizontalTextAlignment = TextAlignment.Start;
        solutionsFoundLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
        solutionsFoundLabel.Margin = new Thickness(5, 12);
        solutionsFoundLabel.FontSize = OnIdiom(Resource("MediumFontSize"), Resource("PhoneLargeFontSize"));
        countGrid.Children.Add(solutionsFoundLabel);
        footerStack.Children.Add(countGrid);

        var disclaimerBorder = new Border();
        ApplyValue(disclaimerBorder, VisualElement.BackgroundColorProperty, Resource("SecondaryBackgroundHeaderColor"));
        footerStack.Children.Add(disclaimerBorder);

        var disclaimerLabel = new Label();
        disclaimerLabel.SetBinding(Label.TextProperty, new Binding("Disclaimer"));
        ApplyValue(disclaimerLabel, Label.TextColorProperty, Resource("WarningTextColor"));
        disclaimerLabel.FontSize = OnIdiom(Resource("DefaultFontSize"), Resource("PhoneSmallFontSize"));
        disclaimerLabel.Margin = new Thickness(5);
        disclaimerLabel.LineBreakMode = LineBreakMode.WordWrap;
        disclaimerLabel.MaxLines = 5;
        disclaimerLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
        disclaimerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
        disclaimerBorder.Content = disclaimerLabel;
        rootGrid.Children.Add(footerStack);

        Content = rootGrid;
    }

    private object LoadFaultCodeTemplate()
    {
        var itemGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(15, 0, 0, 0) };
        var tapGestureRecognizer = new TapGestureRecognizer();
        // Each item's BindingContext is its fault code, so the command is reached through the
        // layout's own BindingContext instead.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemSelectedCommand", source: FoundFaultCodesCollection));
        // "." passes the tapped item itself as the command parameter.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        itemGrid.GestureRecognizers.Add(tapGestureRecognizer);

        var messageLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Padding = new Thickness(5, 10),
            LineBreakMode = LineBreakMode.WordWrap,
            MinimumHeightRequest = 60
        };
        // Both bindings read Message. The converters come from Resource, so the cast throws if the
        // key holds anything other than an IValueConverter.
        messageLabel.SetBinding(Label.FormattedTextProperty, new Binding("Message", BindingMode.OneWay, (IValueConverter)Resource("FaultCodeMessageToFormattedStringConverter")));
        messageLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Message", BindingMode.OneWay, (IValueConverter)Resource("FaultCodeMessageToBackGroundHexConverter")));
        messageLabel.FontSize = OnIdiom(Resource("MediumFontSize"), Resource("PhoneMediumFontSize"));
        itemGrid.Children.Add(messageLabel);

        // With no row or column set, it shares the label's cell, so Start alignment and a height
        // of 2 draw a line across the top of each item.
        var topBorder = new Border { VerticalOptions = LayoutOptions.Start, HeightRequest = 2 };
        ApplyValue(topBorder, VisualElement.BackgroundColorProperty, Resource("Primary"));
        itemGrid.Children.Add(topBorder);

        return itemGrid;
    }

    private object Resource(string key)
    {
        // Page resources are checked first, then application resources. A missing key throws, so a
        // typo fails while the page is being built.
        if (Resources.TryGetValue(key, out var value))
            return value;

        // If there is no current application, the lookup falls through to the exception.
        if (Microsoft.Maui.Controls.Application.Current != null && Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(key, out value))
            return value;

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private static object Translate(string key)
    {
        IMarkupExtension extension = new LangMarkupExtension { Key = key };
        // LangMarkupExtension is called with no service provider, so the value is resolved once
        // when the page is built and is not linked to any XAML context.
        return extension.ProvideValue(null);
    }

    private static double OnIdiom(object defaultValue, object phoneValue)
    {
        // For example, the footer's OnIdiom(10d, 5d) gives 5 on a phone and 10 on any other idiom.
        var value = DeviceInfo.Idiom == DeviceIdiom.Phone ? phoneValue : defaultValue;
        // The invariant culture keeps string resource values such as "14.5" from being read with
        // the device's decimal separator.
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }

    private static void ApplyValue(BindableObject target, BindableProperty property, object value)
    {
        // Translate may return a binding instead of a fixed value. A binding is attached so the
        // text follows it, and any other value is assigned directly.
        if (value is BindingBase binding)
            target.SetBinding(property, binding);
        else
            target.SetValue(property, value);
    }
}
