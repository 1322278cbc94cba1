using Android;
using Android.Views.Accessibility;
using KaizenMobileTimer.Platforms.Android;
using KaizenMobileTimer.Platforms.Android.Services;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.Tests;

public class SystemTests : PhoneTest
{
    [Fact]
    public void Reboot_restarts_a_running_countdown_and_after_its_end_opens_the_app()
    {
        Do("tap Allow overlay", "tap Allow");
        StartCountdown(30, muteOnFinish: true);
        // After a reboot the countdown resumes in the background with the home screen in front,
        // and the mute flag survives.
        var screen = Do("wait 1.2", "reboot");
        Assert.Contains("[notification: Kaizen Timer: Screen time left: 00:00:30]", screen);
        Assert.Contains("(home screen)", screen);
        Assert.True(OverlayForegroundService.MuteOnFinish);

        Get<ITimerService>().Stop();
        StartCountdown(1);
        Assert.Contains("TIME IS UP!", Do("wait 1.5"));
        // Rebooting after time is up opens the app and clears the saved countdown.
        screen = Do("reboot");
        Assert.Contains("==== Kaizen Timer ====", screen);
        Assert.False(OverlayForegroundService.HasPersistedState());
    }

    [Fact]
    public void While_time_is_up_another_app_sends_the_phone_back_to_the_lock()
    {
        Assert.Contains("Accessibility service: on", Do("tap Accessibility settings", "tap Use Kaizen Timer"));
        Assert.Contains("(another app)", Do("open com.example.game"));

        StartCountdown(1);
        Assert.Contains("(another app)", Do("wait 1.5"));
        var service = Phone.Services.Values.OfType<KaizenAccessibilityService>().Single();
        lock (Phone.MainThread)
        {
            // Neither a click in the game nor a window change into this app's own package brings
            // up the lock.
            service.OnAccessibilityEvent(new AccessibilityEvent(EventTypes.ViewClicked, "com.example.game"));
            service.OnAccessibilityEvent(new AccessibilityEvent(EventTypes.WindowStateChanged, Phone.PackageName));
        }
        Assert.Contains("(another app)", Handset.Screen());
        // Opening the game while time is up brings up the lock.
        Assert.Contains("<OK>", Do("open com.example.game"));
    }

    [Fact]
    public void Uninstall_protection_is_requested_accepted_and_removed()
    {
        var screen = Do("tap Protect from uninstall");
        // The device admin reason is shown before anything is activated.
        Assert.Contains("needs device admin permission to prevent children from uninstalling the app", screen);
        Assert.Contains("Uninstall protection: on", Do("tap Activate"));
        Assert.True(KaizenDeviceAdmin.IsAdminActive());
        Assert.Contains("Uninstall protection: off", Do("tap Remove uninstall protection"));
    }

    [Fact]
    public void Overlay_permission_is_granted_on_its_system_screen()
    {
        Assert.Contains("Display over other apps: not allowed", Handset.Screen());
        // The overlay settings screen opens for this app's package.
        Assert.Contains("package:com.kaizen.mobiletimer", Do("tap Allow overlay"));
        Assert.Contains("Display over other apps: allowed", Do("tap Allow"));
    }
}
