// Stand-in for Android.Content: contexts hand every start, stop and system service to Phone.
namespace Android.Content;

public class Context : Java.Lang.Object
{
    public const string DevicePolicyService = "device_policy";
    public const string AudioService = "audio";
    public const string NotificationService = "notification";
    public const string PowerService = "power";
    public const string WindowService = "window";

    public string? PackageName => Phone.PackageName;
    public Resources? Resources { get; } = new();
    public ContentResolver? ContentResolver { get; } = new();
    public PackageManager? PackageManager { get; } = new();

    public Java.Lang.Object? GetSystemService(string name) => Phone.SystemServices.GetValueOrDefault(name);
    public void StartActivity(Intent intent) => Phone.StartActivity(intent);
    public ComponentName? StartService(Intent service) => Phone.StartService(service);
    /// <summary>
    /// Same as StartService here; Android raises an error if the service does not call
    /// StartForeground in time.
    /// </summary>
    public ComponentName? StartForegroundService(Intent service) => Phone.StartService(service);
    public bool StopService(Intent service) => Phone.StopService(service);
}

public class ContextWrapper : Context { }

public class ContentResolver : Java.Lang.Object { }

public class PackageManager : Java.Lang.Object
{
    public Intent? GetLaunchIntentForPackage(string packageName) =>
        packageName == Phone.PackageName && Phone.Launcher is { } main ? new Intent(Phone.App!, main) : null;
}

[Flags]
public enum ActivityFlags { ReorderToFront = 0x20000, NewTask = 0x10000000 }

public class ComponentName(Context context, Java.Lang.Class cls) : Java.Lang.Object
{
    public Type Type => cls.Type;
    public string ClassName => cls.Type.FullName!;
}

public class Intent : Java.Lang.Object
{
    public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
    public const string ActionLockedBootCompleted = "android.intent.action.LOCKED_BOOT_COMPLETED";

    readonly Dictionary<string, object?> _extras = [];

    public Intent(string action, Net.Uri? uri = null) => (Action, Data) = (action, uri);
    public Intent(Context context, Type type) => Component = type;

    public string? Action { get; private set; }
    public Net.Uri? Data { get; }
    public Type? Component { get; }

    public Intent SetAction(string action) { Action = action; return this; }
    public Intent AddFlags(ActivityFlags flags) => this;
    public Intent PutExtra(string name, object? value) { _extras[name] = value; return this; }
    public object? GetExtra(string name) => _extras.GetValueOrDefault(name);
    public int GetIntExtra(string name, int defaultValue) => _extras.GetValueOrDefault(name) as int? ?? defaultValue;
    public bool GetBooleanExtra(string name, bool defaultValue) => _extras.GetValueOrDefault(name) as bool? ?? defaultValue;
}

public abstract class BroadcastReceiver : Java.Lang.Object
{
    public abstract void OnReceive(Context? context, Intent? intent);
}

public class Resources
{
    public DisplayMetrics? DisplayMetrics { get; } = new();
}

public class DisplayMetrics
{
    public float Density => 2.75f;
}
