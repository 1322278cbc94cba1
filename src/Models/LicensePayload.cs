/*
 * Defines the JSON shapes for license requests and replies; the JsonPropertyName attributes fix
 * the wire names, so renaming a C# property leaves the JSON unchanged.
 */
using System.Text.Json.Serialization;

namespace KaizenMobileTimer.Models;

/// <summary>
/// Every field is nullable, so a request can leave out what it lacks.
/// </summary>
public class LicensePayload
{
    [JsonPropertyName("LicenseKey")]
    public string? LicenseKey { get; set; }

    [JsonPropertyName("EmailId")]
    public string? EmailId { get; set; }

    [JsonPropertyName("UniqueId")]
    public string? UniqueId { get; set; }

    [JsonPropertyName("ProductName")]
    public string? ProductName { get; set; }

    [JsonPropertyName("ProductInstalledVersion")]
    public string? ProductInstalledVersion { get; set; }

    [JsonPropertyName("MachineInfo")]
    public string? MachineInfo { get; set; }

    [JsonPropertyName("IpAddress")]
    public string? IpAddress { get; set; }

    [JsonPropertyName("ClientEmail")]
    public string? ClientEmail { get; set; }

    [JsonPropertyName("Remark")]
    public string? Remark { get; set; }
}

public class LicenseResponse
{
    /// <summary>
    /// Reply names are camelCase, unlike the PascalCase request names, and must match exactly under
    /// default case-sensitive deserialization.
    /// </summary>
    [JsonPropertyName("responseResult")]
    public string? ResponseResult { get; set; }

    /// <summary>
    /// Stays null when a reply has no creditBalance.
    /// </summary>
    [JsonPropertyName("creditBalance")]
    public float? CreditBalance { get; set; }
}
