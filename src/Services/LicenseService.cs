using System.Net.Http.Json;
using KaizenMobileTimer.Models;

namespace KaizenMobileTimer.Services;

/// <summary>
/// Licence status and the free-start count live in Preferences; only activation contacts the
/// server.
/// </summary>
public class LicenseService(HttpClient httpClient) : ILicenseService
{
    private const string StatusKey = "license_status";
    private const string KeyKey = "license_key";
    private const string UsageKey = "usage_count";
    private const string DeviceIdKey = "device_id";

    public LicenseStatus Status => (LicenseStatus)Preferences.Get(StatusKey, (int)LicenseStatus.Free);
    public int UsageCount => Preferences.Get(UsageKey, 0);
    public int FreeUsageLimit => LicenseConstants.FreeUsageLimit;
    /// <summary>
    /// Clamped at zero: with a limit of 10 and 12 uses this gives 0, not -2.
    /// </summary>
    public int RemainingFreeUses => Math.Max(0, FreeUsageLimit - UsageCount);
    /// <summary>
    /// Pro can always start and Blocked never can. Free and Expired can start while free starts
    /// remain.
    /// </summary>
    public bool CanActivateTimer => Status == LicenseStatus.Pro || (Status != LicenseStatus.Blocked && RemainingFreeUses > 0);
    public string? LicenseKey => Preferences.Get(KeyKey, (string?)null);

    public void IncrementUsage() => Preferences.Set(UsageKey, UsageCount + 1);

    public async Task<(bool success, string message)> ActivateLicense(string licenseKey)
    {
        if (string.IsNullOrWhiteSpace(licenseKey))
            return (false, "Please enter a licence key.");
        try
        {
            var payload = new LicensePayload
            {
                LicenseKey = licenseKey.Trim(),
                UniqueId = GetDeviceId(),
                ProductName = LicenseConstants.ProductName,
                ProductInstalledVersion = LicenseConstants.ProductVersion,
            };
            // A non-success status returns before the body is read. Timeouts and network errors
            // end in the catch below.
            using var response = await httpClient.PostAsJsonAsync(LicenseConstants.AzFnProductActivation, payload);
            if (!response.IsSuccessStatusCode)
                return (false, $"Activation failed: the server answered {(int)response.StatusCode}.");
            var result = await response.Content.ReadFromJsonAsync<LicenseResponse>();
            switch (result?.ResponseResult)
            {
                case "Valid":
                    // The trimmed key is stored, the same one the server checked.
                    Preferences.Set(KeyKey, payload.LicenseKey);
                    Preferences.Set(StatusKey, (int)LicenseStatus.Pro);
                    return (true, "Licence activated. Thank you!");
                case "Expired":
                    Preferences.Set(StatusKey, (int)LicenseStatus.Expired);
                    return (false, "This licence has expired.");
                case "Blocked":
                    Preferences.Set(StatusKey, (int)LicenseStatus.Blocked);
                    return (false, "This licence has been blocked.");
                // Any other answer, or an empty body, leaves the stored state unchanged.
                default:
                    return (false, $"Licence not accepted: {result?.ResponseResult ?? "no answer"}.");
            }
        }
        catch (Exception ex)
        {
            return (false, $"Activation failed: {ex.Message}");
        }
    }

    public void RemoveLicense()
    {
        Preferences.Remove(KeyKey);
        // Without a status the licence reads as Free. The usage count is kept, so used free starts
        // stay used.
        Preferences.Remove(StatusKey);
    }

    public void ResetUsageCount() => Preferences.Remove(UsageKey);

    public string GetDeviceId()
    {
        // Made on first call and then reused, so the server sees one id per install: 32 hex digits
        // with no dashes.
        var id = Preferences.Get(DeviceIdKey, "");
        if (id == "")
            Preferences.Set(DeviceIdKey, id = Guid.NewGuid().ToString("N"));
        return id;
    }
}
