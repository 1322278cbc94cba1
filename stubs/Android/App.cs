// Stand-in for Android.App: the component base classes the phone drives, and the manifest
// attributes it reads.
using Android.Content;
using Android.OS;

namespace Android.App;

public class Application : ContextWrapper
{
    public static Context Context => Phone.App!;
    public virtual void OnCreate() { }
}

public class Activity : ContextWrapper
{
    protected virtual void OnCreate(Bundle? savedInstanceState) { }
    protected virtual void OnResume() { }
    protected virtual void OnPause() { }
    internal void Create() => OnCreate(null);
    internal void Resume() => OnResume();
    internal void Pause() => OnPause();
}

public enum StartCommandResult { NotSticky = 2, Sticky = 1 }

public enum StartCommandFlags { }

public abstract class Service : ContextWrapper
{
    public virtual void OnCreate() { }
    public virtual StartCommandResult OnStartCommand(Intent? intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    public virtual void OnDestroy() { }
    public virtual bool OnUnbind(Intent? intent) => false;
    public abstract IBinder? OnBind(Intent? intent);
    internal int? ForegroundId { get; private set; }

    public void StartForeground(int id, Notification notification)
    {
        Phone.RequirePermission("android.permission.FOREGROUND_SERVICE");
        ForegroundId = id;
        Phone.Notifications[id] = notification;
    }
}

public class Notification : Java.Lang.Object
{
    public string? Title { get; private set; }
    public string? Text { get; private set; }

    public class Builder(Context context, string channelId)
    {
        readonly Notification _n = new();
        public Builder SetContentTitle(string title) { _n.Title = title; return this; }
        public Builder SetContentText(string text) { _n.Text = text; return this; }
        /// <summary>
        /// The icon is ignored here; Android rejects a posted notification that has no small icon.
        /// </summary>
        public Builder SetSmallIcon(int icon) => this;
        public Builder SetOngoing(bool ongoing) => this;
        public Notification Build() => _n;
    }
}

public enum NotificationImportance { Low = 2 }

public class NotificationChannel(string id, string name, NotificationImportance importance) : Java.Lang.Object { }

public class NotificationManager : Java.Lang.Object
{
    public void CreateNotificationChannel(NotificationChannel channel) { }
    public void Notify(int id, Notification notification) => Phone.Notifications[id] = notification;
}

/// <summary>A component's manifest declaration, which the phone reads.</summary>
public class ComponentAttribute : Attribute
{
    public bool Enabled { get; set; }
    public bool Exported { get; set; }
    public bool DirectBootAware { get; set; }
    public bool MainLauncher { get; set; }
    public string? Label { get; set; }
    public string? Permission { get; set; }
}

public class ApplicationAttribute : ComponentAttribute { }
public class ActivityAttribute : ComponentAttribute { }
public class ServiceAttribute : ComponentAttribute { }
public class BroadcastReceiverAttribute : ComponentAttribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class IntentFilterAttribute(string[] actions) : Attribute
{
    public string[] Actions => actions;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class MetaDataAttribute(string name) : Attribute
{
    public string Name => name;
    public string? Resource { get; set; }
}
