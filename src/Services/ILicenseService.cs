/*
 * Defines a license tier and its operations: free-use counting against a limit, activation
 * returning a success flag with a message, removal, and a device id.
 */
namespace KaizenMobileTimer.Services;

public enum LicenseStatus
{
    Free,
    Pro,
    Expired,
    Blocked
}

public interface ILicenseService
{
    LicenseStatus Status { get; }
    int UsageCount { get; }
    int FreeUsageLimit { get; }
    int RemainingFreeUses { get; }
    bool CanActivateTimer { get; }
    string? LicenseKey { get; }

    void IncrementUsage();
    Task<(bool success, string message)> ActivateLicense(string licenseKey);
    void RemoveLicense();
    void ResetUsageCount();
    string GetDeviceId();
}
