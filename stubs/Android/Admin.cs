// Stand-in for device admin and accessibility services.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.App.Admin
{
    public class DeviceAdminReceiver : BroadcastReceiver
    {
        public const string ActionDeviceAdminEnabled = "android.app.action.DEVICE_ADMIN_ENABLED";
        public const string ActionDeviceAdminDisabled = "android.app.action.DEVICE_ADMIN_DISABLED";

        public virtual void OnEnabled(Context context, Intent intent) { }
        public virtual void OnDisabled(Context context, Intent intent) { }

        public override void OnReceive(Context? context, Intent? intent)
        {
            // Only enable and disable reach a callback here; the real receiver also dispatches
            // password and other admin events.
            if (intent?.Action == ActionDeviceAdminEnabled) OnEnabled(context!, intent);
            else if (intent?.Action == ActionDeviceAdminDisabled) OnDisabled(context!, intent);
        }
    }

    public class DevicePolicyManager : Java.Lang.Object
    {
        public const string ActionAddDeviceAdmin = "android.app.action.ADD_DEVICE_ADMIN";
        public const string ExtraDeviceAdmin = "android.app.extra.DEVICE_ADMIN";
        public const string ExtraAddExplanation = "android.app.extra.ADD_EXPLANATION";

        internal readonly HashSet<Type> Active = [];

        public bool IsAdminActive(ComponentName admin) => Active.Contains(admin.Type);

        public void RemoveActiveAdmin(ComponentName admin)
        {
            if (Active.Remove(admin.Type)) Phone.SendTo(admin.Type, DeviceAdminReceiver.ActionDeviceAdminDisabled);
        }
    }
}

namespace Android.AccessibilityServices
{
    public abstract class AccessibilityService : Service
    {
        public abstract void OnAccessibilityEvent(Views.Accessibility.AccessibilityEvent? e);
        public abstract void OnInterrupt();
        protected virtual void OnServiceConnected() { }
        public override IBinder? OnBind(Intent? intent) => null;
        internal void Connect() => OnServiceConnected();
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes { ViewClicked = 1, WindowStateChanged = 32 }

    public class AccessibilityEvent(EventTypes type, string? packageName) : Java.Lang.Object
    {
        public EventTypes EventType => type;
        public string? PackageName => packageName;
    }
}
