/*
 * Abstracts setting and checking a PIN, including whether a default PIN is in use.
 */
namespace KaizenMobileTimer.Services;

public interface IPinService
{
    void SetPin(string pin);
    bool ValidatePin(string input);
    bool HasPinConfigured();
    bool IsUsingDefaultPin();
    string DefaultPinDisplay { get; }
}
