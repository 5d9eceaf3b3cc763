/*
 * Android entry point. The activity is the launcher, runs as a single instance and is also opened
 * by VIEW intents with the cytador.zaltazo scheme. On creation it makes the window resize for the
 * soft keyboard, hooks app-wide exception handlers that pass exceptions to
 * DispatchToErrorTrackingSystem, publishes any incoming link as an OpenUrlEvent, and locks phones
 * to portrait. Font scale is pinned to 1.0 before the base context attaches, and back press sends
 * the task to the background. MainApplication builds the MAUI app from MauiProgram.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CYTADOR.ZALTAZO.Mobile.Models.Events;
using CYTADOR.ZALTAZO.Mobile.Services;
using CYTADOR.ZALTAZO.Mobile.Utils;
using CYTADOR.ZALTAZO.Mobile.Utils.Extensions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Prism.Events;

namespace CYTADOR.ZALTAZO.Mobile.Platforms.Android
{
    /// <summary>
    /// Handles VIEW intents with the cytador.zaltazo scheme, so browser links can open this activity.
    /// </summary>
    [IntentFilter(new[] { "android.intent.action.VIEW" },
        AutoVerify = true,
        Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
        DataScheme = "cytador.zaltazo")]
    [Activity(Icon = "@mipmap/ic_launcher", Theme = "@style/Maui.SplashTheme", MainLauncher = true,
        ScreenOrientation = ScreenOrientation.FullSensor,
        LaunchMode = LaunchMode.SingleInstance,
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Navigation | ConfigChanges.Orientation |
                               ConfigChanges.ScreenLayout | ConfigChanges.UiMode | ConfigChanges.ScreenSize |
                               ConfigChanges.LayoutDirection | ConfigChanges.FontWeightAdjustment |
                               ConfigChanges.FontScale)]
    public class MainActivity : MauiAppCompatActivity
    {
        // Resolved in OnCreate; HandleIntent publishes through it, so it must be set before the
        // first HandleIntent call.
        private IEventAggregator _eventAggregator;
        // ActionModeAccessor enqueues action-mode flags here through a null-conditional call, so
        // nothing is queued while this queue is null.
        private ConcurrentQueue<bool> _actionModeRequests;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // Applied to the current MAUI Application, so the window shrinks above the soft
            // keyboard rather than panning.
            Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(
                Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>(),
                Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);

            // Handlers are added on every OnCreate and removed in OnDestroy.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;

            // Resolved before HandleIntent below, which needs it.
            _eventAggregator = ServicesProviderUtil.GetService<IEventAggregator>();
            // A link that starts the app arrives as the launch intent.
            HandleIntent(Intent);

            // Only phones are locked to portrait; tablets and other idioms keep the FullSensor
            // orientation from the Activity attribute.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
            {
                ServicesProviderUtil.GetService<IDeviceOrientationService>().SetDeviceOrientation(DisplayOrientation.Portrait);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Links arriving at an already running activity; the launch intent is handled in
            // OnCreate.
            HandleIntent(intent); 
        }

        protected override void OnDestroy()
        {
            // Detaching here mirrors the subscriptions in OnCreate, so a recreated activity does
            // not leave a second copy of each handler attached.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            base.OnDestroy();
        }

        private void HandleIntent(Intent intent)
        {
            // Only VIEW intents with non-blank data are published, so the launcher's MAIN intent
            // is ignored.
            if (Intent.ActionView == intent.Action && !string.IsNullOrWhiteSpace(intent.DataString))
            {
                _eventAggregator.GetEvent<OpenUrlEvent>().Publish(intent.DataString);
            }
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Re-applies MainTheme after the configuration changes the activity handles itself,
            // such as UI mode, because the activity is not recreated for those.
            SetTheme(Resource.Style.MainTheme);
        }

        protected override void AttachBaseContext(Context @base)
        {
            // Copies the system configuration with FontScale forced to 1.0, so the system
            // font-size setting does not scale app text.
            var configuration = new Configuration(@base.Resources.Configuration)
            {
                FontScale = 1.0f
            };

            // Apply this configuration to the context
            ApplyOverrideConfiguration(configuration);

            // The override is applied before the base context attaches and before any resource
            // lookup; Android's ContextThemeWrapper rejects an override after resources have been
            // read.
            base.AttachBaseContext(@base);
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Reports the exception only when one is present.
            if (e.Exception != null)
            {
                e.Exception.DispatchToErrorTrackingSystem();
            }
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object and need not be an Exception; other objects are
            // not reported.
            if (e.ExceptionObject is Exception exception)
            {
                exception.DispatchToErrorTrackingSystem();
            }
        }

        // Please refer to: https://learn.microsoft.com/en-us/answers/questions/1306014/xamarin-control-android-12-back-button
        public override void OnBackPressed()
        {
            // The base handler is not called: the whole task moves to the background and the
            // activity is not finished.
            MoveTaskToBack(true);
        }

        // Holds a MainActivity reference and forwards action-mode flags into its queue; with a
        // null activity it logs an error instead.
        internal class ActionModeAccessor
        {
            private MainActivity _mainActivity { get; }
            public ActionModeAccessor(MainActivity mainActivity)
            {
                _mainActivity = mainActivity;
            }
            public void SetActionMode(bool isActionMode)
            {
                if(_mainActivity != null)
                {
                    _mainActivity._actionModeRequests?.Enqueue(isActionMode);
                }
                else
                {
                    ServicesProviderUtil.GetService<ILogger<ActionModeAccessor>>().LogError("Reference to activity is null");
                }
            }
        }
    }

    /// <summary>
    /// Android application class whose MAUI app comes from MauiProgram.CreateMauiApp; the runtime
    /// needs the handle constructor to create it from Java.
    /// </summary>
    [global::Android.App.Application]
    public class MainApplication : MauiApplication
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => 
            MauiProgram.CreateMauiApp();
    }

}
