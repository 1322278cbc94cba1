using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using KaizenMobileTimer.Platforms.Android.Services;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.ViewModels;

/// <summary>
/// The in-app lock page, used when the app may not draw over other apps. SOS grants one extra
/// five minutes until the next PIN unlock.
/// </summary>
public partial class OverlayViewModel(IPinService pinService, ITimerService timerService, IOverlayService overlayService,
    TimerViewModel timerViewModel) : ObservableObject
{
    private const int SosExtensionSeconds = 300;
    /// <summary>
    /// This view model is a singleton, so SOS stays used across lock pages until a correct PIN
    /// clears it.
    /// </summary>
    private bool _sosUsed;

    [ObservableProperty] private string pinInput = "";
    [ObservableProperty] private string pinError = "";
    [ObservableProperty] private string defaultPinHint = "";
    [ObservableProperty] private bool sosAvailable;

    public void ClearInputs()
    {
        PinInput = "";
        PinError = "";
        DefaultPinHint = pinService.IsUsingDefaultPin()
            ? $"Default PIN is {pinService.DefaultPinDisplay}. Please change it in Settings."
            : "";
        SosAvailable = !_sosUsed;
    }

    [RelayCommand]
    private async Task TryUnlock()
    {
        if (!pinService.ValidatePin(PinInput))
        {
            PinError = "Incorrect PIN. Try again.";
            PinInput = "";
            return;
        }
        // A correct PIN makes SOS available again for the next lock.
        _sosUsed = false;
        OverlayForegroundService.RestoreVolume();
        timerService.Reset();
        overlayService.HideOverlay();
        await Shell.Current.GoToAsync("..");
        // Runs after the page has closed. It stops the foreground service and refreshes the main
        // page.
        timerViewModel.ResetToSetup();
    }

    [RelayCommand]
    private async Task SosExtend()
    {
        if (_sosUsed) return;
        // Set before any await, so a second tap during navigation does nothing.
        _sosUsed = true;
        OverlayForegroundService.RestoreVolume();
        overlayService.HideOverlay();
        await Shell.Current.GoToAsync("..");
        // The timer has finished, so this start is accepted. It reuses the mute choice of the run
        // that just ended.
        OverlayForegroundService.Start(SosExtensionSeconds, OverlayForegroundService.MuteOnFinish);
    }
}
