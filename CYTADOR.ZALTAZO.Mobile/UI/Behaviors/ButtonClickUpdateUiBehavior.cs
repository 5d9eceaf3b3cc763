namespace CYTADOR.ZALTAZO.Mobile.UI.Behaviors;

public class ButtonClickUpdateUiBehavior : Behavior<Grid>
{
    private Button? _prevActiveButton;
    private Shadow? _defaultShadow;
    private Color? _defaultTextColor;

    private Color _highlightTextColor = Colors.White;
    private Shadow _highlightShadow = new()
    {
        Brush = Brush.White,
        Offset = new Point(0, 0),
        Radius = 20,
        Opacity = 0.8f
    };
    protected override void OnAttachedTo(Grid bindable)
    {
        base.OnAttachedTo(bindable);
        //The Grid might not load its all children (also our buttons) until it gets 'Loaded' event handler triggered.
        //Therefore its better to wait until it is loaded so that we can attach the 'Click' event handler on our children.
        bindable.Loaded += Bindable_Loaded;
    }
    protected override void OnDetachingFrom(Grid grid)
    {
        base.OnDetachingFrom(grid);
        grid.Loaded -= Bindable_Loaded;
        // Only direct Button children were hooked on load, so only those are unhooked here.
        foreach (var button in grid.Children.OfType<Button>())
        {
            button.Clicked -= OnClick;
        }
    }

    private void Bindable_Loaded(object? sender, EventArgs e)
    {
        if (sender is Grid grid)
        {
            var buttons = grid.Children.OfType<Button>();
            foreach (var button in buttons)
            {
                button.Clicked += OnClick;
            }
            // After hooking clicks, the first button is highlighted and its command run, making it
            // the active footer button on load; an empty grid does nothing.
            UpdateLabelOnUI(buttons.FirstOrDefault());
        }
    }

    private void OnClick(object? sender, EventArgs e)
    {
        if (sender is not Button button) return;

        // Only one button is highlighted at a time; the previous one gets back its saved shadow
        // and text color.
        if (_prevActiveButton != null)
        {
            _prevActiveButton.Shadow = _defaultShadow;
            _prevActiveButton.TextColor = _defaultTextColor;
        }
        // The clicked button's current look is saved before highlighting, so the next click can
        // restore it.
        _defaultShadow = button.Shadow;
        _defaultTextColor = button.TextColor;
        button.Shadow = _highlightShadow;
        button.TextColor = _highlightTextColor;

        _prevActiveButton = button;
    }

    /// <summary>
    /// Set the active footer bar button
    /// </summary>
    /// <param name="button">The button that needs to be highlighted.</param>
    public void UpdateLabelOnUI(Button button)
    {
        // Null is ignored so a grid with no buttons on load is harmless.
        if (button == null) 
            return;

        //Simulate click event on the footer bar button.
        OnClick(button, null);

        //Excecute related Commmand
        if (button.Command != null && button.Command.CanExecute(null))
        {
            button.Command.Execute(button.CommandParameter);
        }
    }
}
