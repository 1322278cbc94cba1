using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.ViewModels;

public partial class SettingsViewModel(IPinService pinService) : ObservableObject
{
    [ObservableProperty] private string currentPin = "";
    [ObservableProperty] private string newPin = "";
    [ObservableProperty] private string confirmPin = "";
    [ObservableProperty] private string errorMessage = "";
    [ObservableProperty] private string successMessage = "";
    /// <summary>
    /// Set when the view model is created and again after each successful save.
    /// </summary>
    [ObservableProperty] private bool showDefaultPinHint = pinService.IsUsingDefaultPin();

    [RelayCommand]
    private void Save()
    {
        ErrorMessage = "";
        SuccessMessage = "";
        // Checks run in order and only the first failure is shown. The new PIN is never checked if
        // the current one is wrong.
        if (!pinService.ValidatePin(CurrentPin))
            ErrorMessage = "Current PIN is incorrect.";
        else if (NewPin.Length != 4 || !NewPin.All(char.IsAsciiDigit))
            ErrorMessage = "New PIN must be exactly 4 digits.";
        else if (NewPin != ConfirmPin)
            ErrorMessage = "New PIN and confirmation do not match.";
        else
        {
            pinService.SetPin(NewPin);
            CurrentPin = NewPin = ConfirmPin = "";
            SuccessMessage = "PIN changed.";
            // Saving the default PIN as the new one keeps the hint showing.
            ShowDefaultPinHint = pinService.IsUsingDefaultPin();
        }
    }

    [RelayCommand]
    private Task GoBack() => Shell.Current.GoToAsync("..");
}
