// Stand-in for Mopups (not served): a popup page and the stack of popups shown over the app.
using Microsoft.Maui.Hosting;
using Mopups.Interfaces;
using Mopups.Pages;
using Mopups.Services;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public event EventHandler? BackgroundClicked;

        /// <summary>Answers whether a tap outside the popup closes it.</summary>
        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>What the platform calls on a tap outside the popup.</summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked())
            {
                await ((PopupNavigation)MopupService.Instance).RemovePageAsync(this);
            }
        }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        event EventHandler<PopupPage>? Pushed;
        event EventHandler<PopupPage>? Popped;
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Mopups.Services
{
    public static class MopupService
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();
    }

    class PopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new();

        public event EventHandler<PopupPage>? Pushed;
        public event EventHandler<PopupPage>? Popped;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        /// <summary>
        /// This stub ignores animate and draws nothing: it only records the page and raises Pushed,
        /// whereas Mopups shows the popup over the app.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_stack) _stack.Add(page);
            Pushed?.Invoke(this, page);
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            foreach (var page in PopupStack.AsEnumerable().Reverse())
            {
                await RemovePageAsync(page);
            }
        }

        public Task RemovePageAsync(PopupPage page)
        {
            bool removed;
            lock (_stack) removed = _stack.Remove(page);
            if (removed)
            {
                Popped?.Invoke(this, page);
            }
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
