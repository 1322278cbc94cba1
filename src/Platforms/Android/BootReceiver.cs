using Android.App;
using Android.Content;

namespace KaizenMobileTimer.Platforms.Android;

/// <summary>
/// DirectBootAware lets the receiver run before the user unlocks the device, so
/// LOCKED_BOOT_COMPLETED can arrive first and BOOT_COMPLETED again after unlock.
/// </summary>
[BroadcastReceiver(Enabled = true, Exported = true, DirectBootAware = true)]
[IntentFilter(["android.intent.action.BOOT_COMPLETED", "android.intent.action.LOCKED_BOOT_COMPLETED"])]
public class BootReceiver : global::Android.Content.BroadcastReceiver
{
    public override void OnReceive(global::Android.Content.Context? context, global::Android.Content.Intent? intent)
    {
        if (context == null) return;

        // Accept both BOOT_COMPLETED and LOCKED_BOOT_COMPLETED
        if (intent?.Action != Intent.ActionBootCompleted
            && intent?.Action != Intent.ActionLockedBootCompleted)
        {
            return;
        }

        // Check if there's a timer that was running before the device stopped
        if (!Services.OverlayForegroundService.HasPersistedState()) return;

        // A positive totalSeconds marks a countdown that was still running; zero or less means it
        // ended or was stopped.
        var (totalSeconds, _, muteOnFinish) = Services.OverlayForegroundService.GetPersistedState();

        if (totalSeconds > 0)
        {
            // Timer was still running — restart the service with the persisted settings
            var startIntent = new Intent(context, typeof(Services.OverlayForegroundService))
                .SetAction("START_TIMER")
                .PutExtra("total_seconds", totalSeconds)
                .PutExtra("mute_on_finish", muteOnFinish);

            // From API 26 a background start must use StartForegroundService, and the service then
            // has to call StartForeground promptly.
            if (OperatingSystem.IsAndroidVersionAtLeast(26))
                context.StartForegroundService(startIntent);
            else
                context.StartService(startIntent);
        }
        else
        {
            // Timer was finished/stopped normally — clear prefs and just open the app
            Services.OverlayForegroundService.ClearPersistedState();

            // An empty package name is passed when PackageName is null; a null launch intent means
            // nothing is opened.
            var launchIntent = context.PackageManager?.GetLaunchIntentForPackage(context.PackageName ?? "");
            // A receiver has no activity task, so NewTask is required to start an activity from
            // it.
            launchIntent?.AddFlags(ActivityFlags.NewTask);
            if (launchIntent != null)
                context.StartActivity(launchIntent);
        }
    }
}
