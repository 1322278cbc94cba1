/*
 * While the foreground service reports the timer finished, brings MainActivity back to the front
 * whenever a window from another package comes to the front. A static flag records whether the
 * system has bound the service. Static helpers read the secure setting that lists enabled
 * accessibility services and open the accessibility settings screen.
 */
using Android.AccessibilityServices;
using Android.App;
using Android.Content;
using Android.Views.Accessibility;

namespace KaizenMobileTimer.Platforms.Android.Services
{
    /// <summary>
    /// Registers the service with the system. Only a caller holding the binding permission can bind
    /// to it, and its event settings come from the XML resource.
    /// </summary>
    [Service(Label = "Kaizen Timer", Permission = "android.permission.BIND_ACCESSIBILITY_SERVICE", Exported = true)]
    [IntentFilter(["android.accessibilityservice.AccessibilityService"])]
    [MetaData("android.accessibilityservice", Resource = "@xml/accessibility_service_config")]
    public class KaizenAccessibilityService : AccessibilityService
    {
        /// <summary>
        /// Set when the system connects the service and cleared on unbind, so it shows the binding
        /// state rather than the settings entry.
        /// </summary>
        public static bool IsRunning { get; private set; }

        public override void OnAccessibilityEvent(AccessibilityEvent? e)
        {
            // Only window-state changes, such as an app or dialog coming to the front, are
            // handled; other event types and null events are ignored.
            if (e?.EventType != EventTypes.WindowStateChanged) return;
            if (OverlayForegroundService.IsTimerFinished)
            {
                var currentPkg = e.PackageName?.ToString();
                var ourPkg = global::Android.App.Application.Context.PackageName;
                // Events from this app and events with no package name are skipped, so bringing
                // MainActivity forward does not trigger itself again.
                if (currentPkg != null && currentPkg != ourPkg)
                {
                    try
                    {
                        var ctx = global::Android.App.Application.Context;
                        var intent = new Intent(ctx, typeof(MainActivity));
                        // NewTask is needed when starting from a non-activity context.
                        // ReorderToFront moves an existing MainActivity to the front instead of
                        // stacking a new one.
                        intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront);
                        ctx.StartActivity(intent);
                    }
                    catch { }
                }
            }
        }

        public override void OnInterrupt() { }

        protected override void OnServiceConnected()
        {
            base.OnServiceConnected();
            IsRunning = true;
        }

        public override bool OnUnbind(Intent? intent)
        {
            IsRunning = false;
            return base.OnUnbind(intent);
        }

        public static bool IsServiceEnabled()
        {
            var ctx = global::Android.App.Application.Context;
            var enabledServices = global::Android.Provider.Settings.Secure.GetString(
                ctx.ContentResolver, global::Android.Provider.Settings.Secure.EnabledAccessibilityServices);
            // Matches the package name as a substring of the enabled-services string. If the
            // setting is null, the result is false.
            return enabledServices?.Contains(ctx.PackageName ?? "") == true;
        }

        public static void OpenSettings()
        {
            var ctx = global::Android.App.Application.Context;
            // Opens the system list of accessibility services, where the user turns this service
            // on or off.
            var intent = new Intent(global::Android.Provider.Settings.ActionAccessibilitySettings);
            intent.AddFlags(ActivityFlags.NewTask);
            ctx.StartActivity(intent);
        }
    }
}
