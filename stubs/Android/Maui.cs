// Stand-in for MAUI's Android glue (MauiApplication, MauiAppCompatActivity) and for the parts of
// MAUI Essentials that have no plain net10.0 implementation: the main-thread dispatcher and
// Preferences, kept in memory for as long as the phone is installed.
using System.Collections.Concurrent;
using System.Reflection;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui;

public abstract class MauiApplication(IntPtr handle, JniHandleOwnership ownership) : Android.App.Application, IPlatformApplication
{
    public IServiceProvider Services { get; private set; } = null!;
    public IApplication Application { get; private set; } = null!;

    protected abstract MauiApp CreateMauiApp();

    public override void OnCreate()
    {
        DispatcherProvider.SetCurrent(MainThreadDispatcher.Instance);
        Services = CreateMauiApp().Services;
        IPlatformApplication.Current = this;
        Application = Services.GetRequiredService<IApplication>();
        base.OnCreate();
    }
}

public class MauiAppCompatActivity : Android.App.Activity
{
    public Controls.Window? MauiWindow { get; private set; }

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        var context = new MauiContext(IPlatformApplication.Current!.Services);
        MauiWindow = (Controls.Window)IPlatformApplication.Current.Application.CreateWindow(new ActivationState(context));
        MauiWindow.Handler = new WindowHandler(context);
        // Shell's first page is created when a platform view is first made for it.
        ((Controls.IShellContentController?)(MauiWindow.Page as Controls.Shell)?.CurrentItem?.CurrentItem?.CurrentItem)?.GetOrCreateContent();
        ((IWindow)MauiWindow).Created();
    }

    protected override void OnResume() => ((IWindow)MauiWindow!).Activated();
    protected override void OnPause() => ((IWindow)MauiWindow!).Deactivated();

    /// <summary>Holds the MauiContext that pages created by Shell get their services from; draws nothing.</summary>
    sealed class WindowHandler(IMauiContext context) : IElementHandler
    {
        public IMauiContext? MauiContext => context;
        public IElement? VirtualView { get; private set; }
        public object? PlatformView => null;
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void Invoke(string command, object? args) { }
        public void DisconnectHandler() { }
    }
}

/// <summary>Runs MAUI's dispatched work and timers on the phone's main looper.</summary>
public sealed class MainThreadDispatcher : IDispatcher, IDispatcherProvider
{
    public static MainThreadDispatcher Instance { get; } = new();
    readonly Handler _handler = new(Looper.MainLooper);

    public bool IsDispatchRequired => !Looper.MainLooper.IsCurrentThread;
    public bool Dispatch(Action action) => _handler.Post(action);
    public bool DispatchDelayed(TimeSpan delay, Action action) => _handler.PostDelayed(action, (long)delay.TotalMilliseconds);
    public IDispatcherTimer CreateTimer() => new Timer(new Handler(Looper.MainLooper));
    public IDispatcher? GetForCurrentThread() => this;

    sealed class Timer(Handler handler) : IDispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler? Tick;

        public void Start()
        {
            if (!IsRunning) Post();
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
            handler.RemoveCallbacksAndMessages(null);
        }

        void Post() => handler.PostDelayed(() =>
        {
            if (IsRepeating) Post();
            else IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
        }, (long)Interval.TotalMilliseconds);
    }
}

public sealed class InMemoryPreferences : IPreferences
{
    readonly ConcurrentDictionary<(string?, string), object> _values = [];

    /// <summary>Puts a new, empty store behind Preferences.Default.</summary>
    public static void Install() => typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!
        .Invoke(null, [new InMemoryPreferences()]);

    public bool ContainsKey(string key, string? sharedName) => _values.ContainsKey((sharedName, key));
    public void Remove(string key, string? sharedName) => _values.TryRemove((sharedName, key), out _);
    public void Clear(string? sharedName) { foreach (var key in _values.Keys.Where(k => k.Item1 == sharedName)) _values.TryRemove(key, out _); }

    public void Set<T>(string key, T value, string? sharedName)
    {
        if (value is null) Remove(key, sharedName);
        else _values[(sharedName, key)] = value;
    }

    public T Get<T>(string key, T defaultValue, string? sharedName) =>
        _values.TryGetValue((sharedName, key), out var value) ? (T)value : defaultValue;
}
