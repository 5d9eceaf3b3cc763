/*
 * Runs a bound command with the entry's text once typing pauses, and at once when the user
 * completes the entry. Each text change cancels any pending wait through the shared token source,
 * waits TextChangedCountDownTimer seconds, then runs the command, so only the last change in a
 * burst reaches it. Completed cancels the pending wait before it runs the command itself.
 */
using System.Windows.Input;
using CYTADOR.ZALTAZO.Mobile.Utils;
using Microsoft.Extensions.Logging;

namespace CYTADOR.ZALTAZO.Mobile.UI.Controls
{
    public class EntryControl : Entry
    {
        /// <summary>
        /// Replaced on every cancel, so an earlier wait keeps its cancelled token and ends in
        /// OperationCanceledException.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(EntryControl), null, BindingMode.TwoWay);

        /// <summary>
        /// Counted in whole seconds; zero or less turns off runs on text changes, which leaves only
        /// Completed.
        /// </summary>
        public static readonly BindableProperty TextChangedCountDownTimerProperty =
            BindableProperty.Create(nameof(TextChangedCountDownTimer), typeof(int), typeof(EntryControl), default(int), BindingMode.TwoWay);

        public EntryControl()
        {
            Completed += EntryControl_Completed;
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public int TextChangedCountDownTimer
        {
            get => (int)GetValue(TextChangedCountDownTimerProperty);
            set => SetValue(TextChangedCountDownTimerProperty, value);
        }

        private void EntryControl_Completed(object? sender, EventArgs e)
        {
            // Cancelling first stops a pending delayed run, so it does not fire again after this
            // one.
            CancelAndGetNewCts();

            if (sender is Entry entry)
            {
                ExecuteCommand(entry.Text);
            }
        }

        private void CancelAndGetNewCts()
        {
            _cts.Cancel();
            _cts = new CancellationTokenSource();
        }

        private void ExecuteCommand(string text)
        {
            if (TextChangedCommand is not null &&
                TextChangedCommand.CanExecute(text))
            {
                TextChangedCommand.Execute(text);
            }
        }

        protected override async void OnTextChanged(string? oldValue, string? newValue)
        {
            base.OnTextChanged(oldValue, newValue);
            if (EqualityComparer<string>.Default.Equals(oldValue, newValue))
                return;

            if (TextChangedCountDownTimer <= 0)
                return;

            try
            {
                CancelAndGetNewCts();
                // With a timer of 2, typing "a" and then "ab" a second later runs the command
                // once, with "ab".
                await Task.Delay(TimeSpan.FromSeconds(TextChangedCountDownTimer), _cts.Token);
                ExecuteCommand(newValue);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) { ServicesProviderUtil.GetService<ILogger<EntryControl>>().LogError(ex, ex.Message); }
        }
    }
}
