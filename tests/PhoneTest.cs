using Android;
using KaizenMobileTimer.Platforms.Android.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KaizenMobileTimer.Tests;

/// <summary>Each test starts on a factory-fresh phone with the app launched, as the phone program does.</summary>
public abstract class PhoneTest
{
    protected PhoneTest() => Handset.Boot();

    protected static string Do(params string[] commands) => commands.Aggregate("", (_, command) => Handset.Run(command));

    protected static T Get<T>() where T : notnull => IPlatformApplication.Current!.Services.GetRequiredService<T>();

    /// <summary>Starts the countdown in seconds through the service's own intent.</summary>
    protected static void StartCountdown(int seconds, bool muteOnFinish = false)
    {
        lock (Phone.MainThread) OverlayForegroundService.Start(seconds, muteOnFinish);
    }
}
