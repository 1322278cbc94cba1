namespace KaizenMobileTimer.Services;

public class PinService : IPinService
{
    private const string PinKey = "parent_pin";

    public string DefaultPinDisplay => "1234";

    /// <summary>
    /// With no saved PIN the default applies. HasPinConfigured only says whether a PIN was saved.
    /// </summary>
    private string CurrentPin => Preferences.Get(PinKey, DefaultPinDisplay);

    public void SetPin(string pin) => Preferences.Set(PinKey, pin);
    public bool ValidatePin(string input) => input == CurrentPin;
    public bool HasPinConfigured() => Preferences.ContainsKey(PinKey);
    public bool IsUsingDefaultPin() => CurrentPin == DefaultPinDisplay;
}
