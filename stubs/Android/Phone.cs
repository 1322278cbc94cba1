// Stand-in for the Android system itself: the installed app, its manifest, the task stack of
// activities and system screens, running services, broadcasts, notifications and settings.
using System.Reflection;
using System.Xml.Linq;
using Android.AccessibilityServices;
using Android.App;
using Android.App.Admin;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android;

public static class Phone
{
    const string AccessibilityAction = "android.accessibilityservice.AccessibilityService";
    static Type _applicationType = null!;
    static HashSet<string> _permissions = [];

    public static string PackageName { get; private set; } = "";
    public static Application? App { get; private set; }
    public static bool OverlayAllowed { get; set; }
    public static Dictionary<string, string> SecureSettings { get; } = [];
    public static Dictionary<string, Java.Lang.Object> SystemServices { get; } = [];
    /// <summary>Activities and system screens, the front one last.</summary>
    public static List<object> Screens { get; } = [];
    public static Dictionary<Type, Service> Services { get; } = [];
    public static Dictionary<int, Notification> Notifications { get; } = [];
    public static object MainThread => Looper.MainLooper.Lock;
    public static object? Top => Screens.LastOrDefault();
    public static WindowManager WindowManager => (WindowManager)SystemServices[Context.WindowService];
    public static Media.AudioManager Audio => (Media.AudioManager)SystemServices[Context.AudioService];
    public static PowerManager Power => (PowerManager)SystemServices[Context.PowerService];

    static IEnumerable<Type> Components => _applicationType.Assembly.GetTypes();
    public static Type? Launcher => Components.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

    /// <summary>A factory-fresh phone with the app installed from its manifest; nothing runs yet.</summary>
    public static void Install(Type applicationType, string manifestPath)
    {
        XNamespace android = "http://schemas.android.com/apk/res/android";
        var manifest = XDocument.Load(manifestPath).Root!;
        PackageName = (string)manifest.Attribute("package")!;
        _permissions = manifest.Elements("uses-permission").Select(p => (string)p.Attribute(android + "name")!).ToHashSet();
        _applicationType = applicationType;
        OverlayAllowed = false;
        SecureSettings.Clear();
        SystemServices[Context.AudioService] = new Media.AudioManager();
        SystemServices[Context.DevicePolicyService] = new DevicePolicyManager();
        Microsoft.Maui.InMemoryPreferences.Install();
    }

    /// <summary>Powers the phone on: the app's process starts and its enabled accessibility services connect.</summary>
    public static void PowerOn()
    {
        lock (MainThread)
        {
            Looper.MainLooper.Clear();
            Screens.Clear();
            Services.Clear();
            Notifications.Clear();
            // A new process: the app's static state starts over.
            foreach (var field in Components.Where(t => !t.ContainsGenericParameters)
                         .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                         .Where(f => !f.IsInitOnly && !f.IsLiteral))
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            SystemServices[Context.WindowService] = new WindowManager();
            SystemServices[Context.PowerService] = new PowerManager();
            SystemServices[Context.NotificationService] = new NotificationManager();
            App = (Application)Activator.CreateInstance(_applicationType, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer)!;
            App.OnCreate();
            foreach (var type in AccessibilityServices.Where(t => SecureSettings.GetValueOrDefault(Provider.Settings.Secure.EnabledAccessibilityServices, "").Contains(Flatten(t))))
                Connect(type);
        }
    }

    /// <summary>Everything that ran is gone, stored data stays, and BOOT_COMPLETED is delivered.</summary>
    public static void Reboot()
    {
        PowerOn();
        lock (MainThread)
            if (_permissions.Contains("android.permission.RECEIVE_BOOT_COMPLETED"))
                foreach (var type in Declaring(Intent.ActionBootCompleted))
                    SendTo(type, Intent.ActionBootCompleted);
    }

    public static void RequirePermission(string permission)
    {
        if (!_permissions.Contains(permission))
            throw new UnauthorizedAccessException($"Permission Denial: {permission} is not declared in the manifest");
    }

    static IEnumerable<Type> Declaring(string action) =>
        Components.Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));

    static IEnumerable<Type> AccessibilityServices => Declaring(AccessibilityAction).Where(t => t.IsSubclassOf(typeof(AccessibilityService)));

    static string Flatten(Type type) => $"{PackageName}/{type.FullName}";

    internal static void SendTo(Type receiver, string action) =>
        ((BroadcastReceiver)Activator.CreateInstance(receiver)!).OnReceive(App, new Intent(action));

    static void Connect(Type type)
    {
        var service = (AccessibilityService)Activator.CreateInstance(type)!;
        Services[type] = service;
        service.OnCreate();
        service.Connect();
    }

    internal static ComponentName? StartService(Intent intent)
    {
        var type = intent.Component!;
        if (!Services.TryGetValue(type, out var service))
        {
            Services[type] = service = (Service)Activator.CreateInstance(type)!;
            service.OnCreate();
        }
        service.OnStartCommand(intent, 0, 0);
        return new ComponentName(App!, Java.Lang.Class.FromType(type));
    }

    internal static bool StopService(Intent intent)
    {
        if (!Services.Remove(intent.Component!, out var service)) return false;
        if (service.ForegroundId is int id) Notifications.Remove(id);
        service.OnDestroy();
        return true;
    }

    internal static void StartActivity(Intent intent)
    {
        if (intent.Component is not { } type)
        {
            Show(SystemScreen(intent) ?? throw new InvalidOperationException($"No Activity found to handle {intent.Action}"));
            return;
        }
        if (Screens.OfType<Activity>().FirstOrDefault(a => a.GetType() == type) is { } running)
        {
            Show(running);
            return;
        }
        var activity = (Activity)Activator.CreateInstance(type)!;
        activity.Create();
        Show(activity);
    }

    /// <summary>Brings an activity or screen to the front.</summary>
    public static void Show(object screen)
    {
        if (Top == screen) return;
        (Top as Activity)?.Pause();
        Screens.Remove(screen);
        Screens.Add(screen);
        (screen as Activity)?.Resume();
    }

    public static void Close(object screen)
    {
        var wasTop = Top == screen;
        if (wasTop) (screen as Activity)?.Pause();
        Screens.Remove(screen);
        if (wasTop) (Top as Activity)?.Resume();
    }

    /// <summary>Another app's window comes to the front; accessibility services hear of it.</summary>
    public static void Open(string package)
    {
        if (App!.PackageManager!.GetLaunchIntentForPackage(package) is { } launch) StartActivity(launch);
        else Show(Screen(package, "(another app)"));
        foreach (var service in Services.Values.OfType<AccessibilityService>().ToList())
            service.OnAccessibilityEvent(new Views.Accessibility.AccessibilityEvent(Views.Accessibility.EventTypes.WindowStateChanged, package));
    }

    static View? SystemScreen(Intent intent) => intent.Action switch
    {
        Provider.Settings.ActionManageOverlayPermission => Screen("Display over other apps", $"{intent.Data}",
            ("Allow", () => OverlayAllowed = _permissions.Contains("android.permission.SYSTEM_ALERT_WINDOW"))),
        DevicePolicyManager.ActionAddDeviceAdmin => AdminScreen(intent),
        Provider.Settings.ActionAccessibilitySettings => Screen("Accessibility", "Downloaded apps",
            AccessibilityServices.Select(t => ($"Use {t.GetCustomAttribute<ServiceAttribute>()?.Label ?? t.Name}", (Action)(() =>
            {
                SecureSettings[Provider.Settings.Secure.EnabledAccessibilityServices] = $"{SecureSettings.GetValueOrDefault(Provider.Settings.Secure.EnabledAccessibilityServices)}:{Flatten(t)}".TrimStart(':');
                Connect(t);
            }))).ToArray()),
        _ => null,
    };

    static View AdminScreen(Intent intent)
    {
        var admin = (ComponentName)intent.GetExtra(DevicePolicyManager.ExtraDeviceAdmin)!;
        if (!admin.Type.GetCustomAttributes<MetaDataAttribute>().Any(m => m.Name == "android.app.device_admin"))
            return Screen("Device admin", $"{admin.ClassName} is not a device admin.");
        var policy = (DevicePolicyManager)SystemServices[Context.DevicePolicyService];
        return Screen("Activate this device admin app?", $"{intent.GetExtra(DevicePolicyManager.ExtraAddExplanation)}",
            ("Activate", () => { policy.Active.Add(admin.Type); SendTo(admin.Type, DeviceAdminReceiver.ActionDeviceAdminEnabled); }),
            ("Cancel", () => { }));
    }

    static View Screen(string title, string text, params (string Label, Action Act)[] buttons)
    {
        var screen = new LinearLayout(App);
        screen.AddView(new TextView(App) { Text = title });
        screen.AddView(new TextView(App) { Text = text });
        foreach (var (label, act) in buttons)
        {
            var button = new Button(App) { Text = label };
            button.Click += (_, _) => { act(); Close(screen); };
            screen.AddView(button);
        }
        return screen;
    }
}

/// <summary>The system's own resources that the app names.</summary>
public static class Resource
{
    public static class Drawable
    {
        public const int IcLockIdleAlarm = 17301551;
    }
}
