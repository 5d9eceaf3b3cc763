/*
 * Highlights the selected fault code row inside a vertical stack layout. The behavior copies the
 * layout's binding context onto itself, so its own bindable properties resolve against the same
 * view model, and it follows later context changes. Whenever SelectedItem changes, it walks the
 * layout's direct Grid children. The grid whose BindingContext is the selected item gets
 * SelectedColor as its background, and every other grid is set to transparent.
 */
using System.Collections.ObjectModel;

using CYTADOR.ZALTAZO.Mobile.Models.ViewModels;

namespace CYTADOR.ZALTAZO.Mobile.UI.Behaviors;
public class ChangeBackgroundOnSelectionBehavior : Behavior<VerticalStackLayout>
{
    /// <summary>
    /// Stored at attach time so the static property-changed callback can reach the layout through
    /// the behavior instance; it is null before attaching.
    /// </summary>
    private VerticalStackLayout _associatedObject;
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<FaultCodeViewModel>), typeof(ChangeBackgroundOnSelectionBehavior), defaultBindingMode: BindingMode.TwoWay);
    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(nameof(SelectedItem), typeof(FaultCodeViewModel), typeof(ChangeBackgroundOnSelectionBehavior), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

    /// <summary>
    /// Defaults to Colors.Blue when nothing is bound.
    /// </summary>
    public static readonly BindableProperty SelectedColorProperty =
        BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(ChangeBackgroundOnSelectionBehavior), Colors.Blue, BindingMode.TwoWay);

    public ObservableCollection<FaultCodeViewModel> ItemsSource
    {
        get => (ObservableCollection<FaultCodeViewModel>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public FaultCodeViewModel SelectedItem
    {
        get => GetValue(SelectedItemProperty) as FaultCodeViewModel;
        set => SetValue(SelectedItemProperty, value);
    }

    public Color SelectedColor
    {
        get => (Color)GetValue(SelectedColorProperty);
        set => SetValue(SelectedColorProperty, value);
    }

    protected override void OnAttachedTo(VerticalStackLayout bindable)
    {
        base.OnAttachedTo(bindable);
        _associatedObject = bindable;

        if (bindable is Element element)
        {
            element.BindingContextChanged += OnBindingContextChanged;
            // Copied at once because the layout may already have its context when attached, and
            // BindingContextChanged would then not fire.
            BindingContext = element.BindingContext;
        }
    }

    protected override void OnDetachingFrom(VerticalStackLayout bindable)
    {
        base.OnDetachingFrom(bindable);

        if (bindable is Element element)
        {
            element.BindingContextChanged -= OnBindingContextChanged;
        }
    }

    private void OnBindingContextChanged(object sender, EventArgs e)
    {
        BindingContext = ((Element)sender).BindingContext;
    }

    private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is ChangeBackgroundOnSelectionBehavior behavior)
        {
            behavior.UpdateSelection();
        }
    }

    private void UpdateSelection()
    {
        // A selection change that arrives before attaching, or while ItemsSource is null, is
        // dropped. A later ItemsSource assignment does not re-run this method, so highlighting
        // waits for the next SelectedItem change.
        if (_associatedObject == null || ItemsSource == null) return;
        foreach (var grid in _associatedObject.Children.OfType<Grid>())
        {
            // This is reference equality on object, so only a grid bound to the very same instance
            // as SelectedItem is highlighted. Children that are not Grids are left untouched.
            if (grid.BindingContext == SelectedItem)
            {
                grid.BackgroundColor = SelectedColor;
            }
            else
            {
                // Set to a color that indicates non-selection
                grid.BackgroundColor = Colors.Transparent;
            }
        }
    }
}
