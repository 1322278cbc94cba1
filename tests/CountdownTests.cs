using Android;
using KaizenMobileTimer.Platforms.Android.Services;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.Tests;

public class CountdownTests : PhoneTest
{
    [Fact]
    public void Start_counts_a_free_use_and_runs_the_countdown_in_the_foreground()
    {
        // Typing 1 in field 2 sets one minute, so 1.3 s after Start the display reads 00:00:59.
        var screen = Do("type 2 1", "tap Start", "wait 1.3");
        Assert.Contains("Time remaining\n00:00:59", screen);
        Assert.Contains("[notification: Kaizen Timer: Screen time left: 00:00:59]", screen);
        Assert.DoesNotContain("<Start>", screen);
        Assert.Equal(1, Get<ILicenseService>().UsageCount);
    }

    [Fact]
    public void Start_is_refused_for_zero_time_and_when_no_free_use_is_left()
    {
        Assert.Contains("Please set a time greater than zero.", Do("type 2 0", "tap Start"));
        var license = Get<ILicenseService>();
        // Uses up every free start, so the next Start is refused and no service is started.
        for (var i = 0; i < license.FreeUsageLimit; i++) license.IncrementUsage();
        var screen = Do("type 2 1", "tap Start");
        Assert.Contains("All 10 free starts are used.", screen);
        Assert.Contains("<Start>", screen);
        Assert.Empty(Phone.Services);
    }

    [Fact]
    public void Warning_shows_at_one_minute_left_until_dismissed()
    {
        Do("tap Allow overlay", "tap Allow");
        // 61 s leaves about 59.5 s after the 1.5 s wait, just past the one-minute mark.
        StartCountdown(61);
        Assert.Contains("Only 1 minute remaining!", Do("wait 1.5"));
        Assert.DoesNotContain("TIME WARNING", Do("tap I KNOW"));
    }

    [Fact]
    public void Time_up_locks_the_phone_until_the_right_pin_unlocks_it()
    {
        Do("tap Allow overlay", "tap Allow", "volume 5");
        StartCountdown(1, muteOnFinish: true);
        var screen = Do("wait 1.5");
        Assert.Contains("TIME IS UP!", screen);
        Assert.Contains("[music volume 0, screen kept on]", screen);
        Assert.DoesNotContain("<Start>", screen);
        // Raising the volume while time is up is forced back to 0.
        Assert.Contains("[music volume 0", Do("volume 5", "wait 0.7"));

        screen = Do("type 1 0000", "tap UNLOCK");
        Assert.Contains("Incorrect PIN. Try again.", screen);
        // A wrong PIN leaves field 1 empty.
        Assert.Contains("[1] ----: \n", screen);

        screen = Do("type 1 1234", "tap UNLOCK");
        Assert.StartsWith("[music volume 5]\n==== Kaizen Timer ====", screen);
        Assert.Contains("<Start>", screen);
        Assert.False(OverlayForegroundService.IsTimerFinished);
        Assert.False(OverlayForegroundService.HasPersistedState());
    }

    [Fact]
    public void Without_overlay_permission_the_lock_page_blocks_back_and_grants_one_sos()
    {
        StartCountdown(1);
        var screen = Do("wait 1.5", "back");
        Assert.Contains("<SOS>", screen);
        Assert.Contains("Default PIN is 1234.", screen);
        Assert.Contains("Incorrect PIN. Try again.", Do("type 1 9999", "tap OK"));

        // SOS adds five minutes. Only one is granted, so the next lock offers none.
        Assert.Contains("Screen time left: 00:05:00", Do("tap SOS"));
        // Stops the SOS countdown before starting a fresh one.
        Get<ITimerService>().Stop();
        StartCountdown(1);
        screen = Do("wait 1.5");
        Assert.Contains("<OK>", screen);
        Assert.DoesNotContain("<SOS>", screen);
        Assert.Contains("<Start>", Do("type 1 1234", "tap OK"));
    }
}
