/*
 * Holds the product name and version, a free-use count and three license endpoint URLs as
 * compile-time constants.
 */
namespace KaizenMobileTimer.Models;

public static class LicenseConstants
{
    public const string ProductName = "KaizenTimer";
    public const string ProductVersion = "1.0";
    public const int FreeUsageLimit = 10;

    /// <summary>
    /// Each endpoint URL carries its key in the query string, so the whole string is used as-is.
    /// </summary>
    public const string AzFnLicCheck = "https://license-api.example/api/azFnLicCheck?code=YOUR_FUNCTION_KEY";
    public const string AzFnProductActivation = "https://license-api.example/api/azFnProductActivation?code=YOUR_FUNCTION_KEY";
    public const string AzFnUsage = "https://license-api.example/api/azFnUsage?code=YOUR_FUNCTION_KEY";
}
