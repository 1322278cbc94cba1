using Android.Content;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using KaizenMobileTimer.Platforms.Android;
using KaizenMobileTimer.Platforms.Android.Services;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.ViewModels;

public partial class TimerViewModel : ObservableObject
{
    private readonly ITimerService _timerService;
    private readonly ILicenseService _licenseService;
    private readonly IStatsService _statsService;
    private readonly IOverlayService _overlayService;

    [ObservableProperty] private int hours;
    [ObservableProperty] private int minutes = 30;
    [ObservableProperty] private bool muteOnFinish;
    [ObservableProperty] private bool isRunning;
    [ObservableProperty] private string displayTime = "";
    [ObservableProperty] private string errorMessage = "";
    [ObservableProperty] private string totalStats = "";
    [ObservableProperty] private string weeklyStats = "";
    [ObservableProperty] private string overlayStatus = "";
    [ObservableProperty] private string accessibilityStatus = "";
    [ObservableProperty] private string adminStatus = "";
    [ObservableProperty] private string adminButtonText = "";

    public TimerViewModel(ITimerService timerService, ILicenseService licenseService, IStatsService statsService, IOverlayService overlayService)
    {
        _timerService = timerService;
        _licenseService = licenseService;
        _statsService = statsService;
        _overlayService = overlayService;
        // Never removed. The timer and this view model are both singletons, so they live equally
        // long.
        _timerService.DisplayTick += (_, e) => DisplayTime = e.DisplayTime;
        IsRunning = _timerService.IsRunning;
        DisplayTime = _timerService.DisplayTime;
    }

    [RelayCommand]
    private void Start()
    {
        ErrorMessage = "";
        // Checked in minutes. 0 h 0 m, or a total below zero, is refused before a free start is
        // used.
        if (Hours * 60 + Minutes <= 0)
        {
            ErrorMessage = "Please set a time greater than zero.";
            return;
        }
        if (!_licenseService.CanActivateTimer)
        {
            ErrorMessage = $"All {_licenseService.FreeUsageLimit} free starts are used. Please activate a licence in Settings > About.";
            return;
        }
        // Counted on every accepted start, Pro included. Pro never checks RemainingFreeUses, so
        // the count does not limit it.
        _licenseService.IncrementUsage();
        // Configured here so TotalSeconds and DisplayTime are ready at once. OnStartCommand then
        // configures the same length again.
        _timerService.Configure(Hours, Minutes);
        DisplayTime = _timerService.DisplayTime;
        OverlayForegroundService.Start(_timerService.TotalSeconds, MuteOnFinish);
        // Not set from the timer; ResetToSetup clears it after the unlock.
        IsRunning = true;
    }

    /// <summary>After the unlock: stops the foreground service and shows the setup again.</summary>
    public void ResetToSetup()
    {
        IsRunning = false;
        var context = global::Android.App.Application.Context;
        // Stopping the service runs its OnDestroy, which clears the persisted countdown so no
        // reboot resumes it.
        context.StopService(new Intent(context, typeof(OverlayForegroundService)));
        Refresh();
    }

    /// <summary>
    /// Runs on appearing and on window activation, so permission changes made in system screens
    /// show on return.
    /// </summary>
    public void Refresh()
    {
        TotalStats = $"All time: {_statsService.TotalSessions} sessions, {_statsService.TotalTimeFormatted}";
        WeeklyStats = $"This week: {_statsService.SessionsThisWeek} sessions, {_statsService.WeeklyTimeFormatted}";
        OverlayStatus = $"Display over other apps: {(_overlayService.CanShowOverlay ? "allowed" : "not allowed")}";
        AccessibilityStatus = $"Accessibility service: {(KaizenAccessibilityService.IsServiceEnabled() ? "on" : "off")}";
        var adminActive = KaizenDeviceAdmin.IsAdminActive();
        AdminStatus = $"Uninstall protection: {(adminActive ? "on" : "off")}";
        AdminButtonText = adminActive ? "Remove uninstall protection" : "Protect from uninstall";
    }

    [RelayCommand]
    private Task AllowOverlay() => _overlayService.RequestOverlayPermission();

    [RelayCommand]
    private void OpenAccessibilitySettings() => KaizenAccessibilityService.OpenSettings();

    [RelayCommand]
    private void ToggleAdmin()
    {
        if (KaizenDeviceAdmin.IsAdminActive())
            KaizenDeviceAdmin.RemoveAdmin();
        else
            KaizenDeviceAdmin.RequestAdmin();
        // Refreshed now, and again when the window is next activated.
        Refresh();
    }

    [RelayCommand]
    private Task OpenSettings() => Shell.Current.GoToAsync("SettingsPage");
}
