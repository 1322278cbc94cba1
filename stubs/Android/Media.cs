// Stand-in for Android.Media, Android.Net and Android.Provider: the music volume and the system
// settings that the app reads.
namespace Android.Media
{
    public enum Stream { Music = 3 }

    [Flags]
    public enum VolumeNotificationFlags { RemoveSoundAndVibrate = 8 }

    public class AudioManager : Java.Lang.Object
    {
        public int MusicVolume { get; set; } = 7;
        public int GetStreamVolume(Stream stream) => MusicVolume;
        public void SetStreamVolume(Stream stream, int index, VolumeNotificationFlags flags) => MusicVolume = index;
    }
}

namespace Android.Net
{
    public class Uri(string text) : Java.Lang.Object
    {
        public static Uri Parse(string text) => new(text);
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public const string ActionAccessibilitySettings = "android.settings.ACCESSIBILITY_SETTINGS";

        public static bool CanDrawOverlays(Content.Context? context) => Phone.OverlayAllowed;

        public static class Secure
        {
            public const string EnabledAccessibilityServices = "enabled_accessibility_services";

            public static string? GetString(Content.ContentResolver? resolver, string name) => Phone.SecureSettings.GetValueOrDefault(name);
        }
    }
}
