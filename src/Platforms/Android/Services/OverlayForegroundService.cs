using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using KaizenMobileTimer.Services;
using Stream = Android.Media.Stream;

namespace KaizenMobileTimer.Platforms.Android.Services;

/// <summary>
/// Keeps the countdown alive in the foreground, warns before the end and locks the phone when time
/// is up. The running countdown is persisted so BootReceiver can restart it after a reboot.
/// </summary>
[Service(Exported = false)]
public class OverlayForegroundService : Service
{
    private const int NotificationId = 1001;
    private const string ChannelId = "kaizen_timer";
    private const string TotalSecondsKey = "timer_total_seconds";
    private const string StartedAtKey = "timer_started_at";
    private const string MuteOnFinishKey = "timer_mute_on_finish";
    private const string SavedVolumeKey = "timer_saved_volume";

    public static bool MuteOnFinish { get; private set; }
    public static bool IsTimerFinished { get; private set; }

    private ITimerService _timerService = null!;
    private IOverlayService _overlayService = null!;
    private IStatsService _statsService = null!;

    /// <summary>
    /// OnStartCommand ignores this intent while a countdown runs, so a second call does not restart
    /// or lengthen it.
    /// </summary>
    public static void Start(int totalSeconds, bool muteOnFinish)
    {
        var context = global::Android.App.Application.Context;
        context.StartForegroundService(new Intent(context, typeof(OverlayForegroundService))
            .SetAction("START_TIMER")
            .PutExtra("total_seconds", totalSeconds)
            .PutExtra("mute_on_finish", muteOnFinish));
    }

    public override IBinder? OnBind(Intent? intent) => null;

    public override void OnCreate()
    {
        base.OnCreate();
        // Resolved from the MAUI container, so this service drives the same singleton timer the
        // view models show.
        var services = IPlatformApplication.Current!.Services;
        _timerService = services.GetRequiredService<ITimerService>();
        _overlayService = services.GetRequiredService<IOverlayService>();
        _statsService = services.GetRequiredService<IStatsService>();
        _timerService.DisplayTick += OnDisplayTick;
        _timerService.TimerFinished += OnTimerFinished;
        ((NotificationManager)GetSystemService(NotificationService)!).CreateNotificationChannel(
            new NotificationChannel(ChannelId, "Kaizen Timer", NotificationImportance.Low));
    }

    public override StartCommandResult OnStartCommand(Intent? intent, StartCommandFlags flags, int startId)
    {
        // Sticky lets Android recreate the service with a null intent. That, or a repeat start,
        // leaves the running countdown alone.
        if (intent?.Action == "START_TIMER" && !_timerService.IsRunning)
        {
            var totalSeconds = intent.GetIntExtra("total_seconds", 0);
            MuteOnFinish = intent.GetBooleanExtra("mute_on_finish", false);
            IsTimerFinished = false;
            // Saved before the timer starts so BootReceiver can resume the countdown; the start
            // time is stored in UTC.
            Preferences.Set(TotalSecondsKey, totalSeconds);
            Preferences.Set(StartedAtKey, DateTime.UtcNow);
            Preferences.Set(MuteOnFinishKey, MuteOnFinish);
            _timerService.ConfigureFromSeconds(totalSeconds);
            _timerService.Start();
            // A service started with StartForegroundService must call StartForeground soon, or
            // Android stops it with an error.
            StartForeground(NotificationId, BuildNotification(_timerService.DisplayTime));
        }
        return StartCommandResult.Sticky;
    }

    private Notification BuildNotification(string displayTime) =>
        new Notification.Builder(this, ChannelId)
            .SetContentTitle("Kaizen Timer")
            .SetContentText($"Screen time left: {displayTime}")
            .SetSmallIcon(global::Android.Resource.Drawable.IcLockIdleAlarm)
            .SetOngoing(true)
            .Build();

    private void OnDisplayTick(object? sender, TimerTickEventArgs e)
    {
        // Ticks step down by one, so each warning fires once per run: at 300 and at 60 seconds
        // left.
        if (e.RemainingSeconds is 300 or 60)
            _overlayService.ShowWarningOverlay(e.RemainingSeconds, 10);
        ((NotificationManager)GetSystemService(NotificationService)!).Notify(NotificationId, BuildNotification(e.DisplayTime));
    }

    private void OnTimerFinished(object? sender, EventArgs e)
    {
        IsTimerFinished = true;
        // The key is kept, so HasPersistedState stays true but reports 0 seconds until OnDestroy
        // clears it.
        Preferences.Set(TotalSecondsKey, 0);
        if (MuteOnFinish && GetSystemService(AudioService) is AudioManager audio)
        {
            // The volume before muting is saved for RestoreVolume, which runs after an unlock or
            // an SOS.
            Preferences.Set(SavedVolumeKey, audio.GetStreamVolume(Stream.Music));
            audio.SetStreamVolume(Stream.Music, 0, VolumeNotificationFlags.RemoveSoundAndVibrate);
        }
        // Records the configured length. An SOS extension counts as its own 300-second session.
        _statsService.RecordSession(_timerService.TotalSeconds);
        _overlayService.ShowOverlay();
    }

    public override void OnDestroy()
    {
        _timerService.DisplayTick -= OnDisplayTick;
        _timerService.TimerFinished -= OnTimerFinished;
        // Clearing here means a stopped service is not resumed after a reboot.
        IsTimerFinished = false;
        ClearPersistedState();
        base.OnDestroy();
    }

    /// <summary>Puts music back to the volume it had before the finish muted it.</summary>
    public static void RestoreVolume()
    {
        // With no saved volume, nothing was muted. The key is removed after use, so a second call
        // does nothing.
        if (!Preferences.ContainsKey(SavedVolumeKey)) return;
        var audio = (AudioManager?)global::Android.App.Application.Context.GetSystemService(AudioService);
        audio?.SetStreamVolume(Stream.Music, Preferences.Get(SavedVolumeKey, 0), VolumeNotificationFlags.RemoveSoundAndVibrate);
        Preferences.Remove(SavedVolumeKey);
    }

    public static bool HasPersistedState() => Preferences.ContainsKey(TotalSecondsKey);

    /// <summary>
    /// Missing keys give 0 seconds, DateTime.MinValue and false.
    /// </summary>
    public static (int totalSeconds, DateTime startedAt, bool muteOnFinish) GetPersistedState() =>
        (Preferences.Get(TotalSecondsKey, 0), Preferences.Get(StartedAtKey, DateTime.MinValue), Preferences.Get(MuteOnFinishKey, false));

    public static void ClearPersistedState()
    {
        Preferences.Remove(TotalSecondsKey);
        Preferences.Remove(StartedAtKey);
        Preferences.Remove(MuteOnFinishKey);
    }
}
