using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using KaizenMobileTimer.Models;
using KaizenMobileTimer.Services;

namespace KaizenMobileTimer.ViewModels;

public partial class AboutViewModel : ObservableObject
{
    private readonly ILicenseService _licenseService;

    [ObservableProperty] private string status = "";
    [ObservableProperty] private string freeStarts = "";
    [ObservableProperty] private string licenseKey = "";
    [ObservableProperty] private string message = "";

    public AboutViewModel(ILicenseService licenseService)
    {
        _licenseService = licenseService;
        // Read once per view model; GetDeviceId creates the id on first use.
        DeviceId = $"Device ID: {licenseService.GetDeviceId()}";
        Refresh();
    }

    public string Product => $"{LicenseConstants.ProductName} {LicenseConstants.ProductVersion}";
    public string DeviceId { get; }

    private void Refresh()
    {
        // Shows the enum name, such as Pro or Expired.
        Status = $"Licence: {_licenseService.Status}";
        FreeStarts = $"Free starts left: {_licenseService.RemainingFreeUses} of {_licenseService.FreeUsageLimit}";
    }

    [RelayCommand]
    private async Task Activate()
    {
        Message = "Activating...";
        (_, Message) = await _licenseService.ActivateLicense(LicenseKey);
        Refresh();
    }

    [RelayCommand]
    private void RemoveLicense()
    {
        _licenseService.RemoveLicense();
        LicenseKey = "";
        Message = "Licence removed.";
        Refresh();
    }
}
