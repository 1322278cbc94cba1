// Stand-in for Android.OS: the main thread's looper and wake locks.
using Java.Lang;

namespace Android.OS;

public class Bundle : Java.Lang.Object { }

public interface IBinder { }

/// <summary>The main thread: one lock, and a queue of work that runs when its time comes.</summary>
public sealed class Looper
{
    public static Looper MainLooper { get; } = new();
    public object Lock { get; } = new();
    readonly List<(long Due, Handler Owner, IRunnable Work)> _queue = [];

    readonly SynchronizationContext _context;

    Looper()
    {
        _context = new MainThreadContext(new Handler(this));
        new Thread(Loop) { IsBackground = true, Name = "main" }.Start();
    }

    public bool IsCurrentThread => Monitor.IsEntered(Lock);

    /// <summary>Runs work on the calling thread as the main thread, where awaits come back to.</summary>
    public void Run(Action work)
    {
        lock (Lock)
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            try { work(); }
            finally { SynchronizationContext.SetSynchronizationContext(null); }
        }
    }

    sealed class MainThreadContext(Handler handler) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => handler.Post(() => d(state));
    }

    internal void Post(Handler owner, IRunnable work, long delayMillis)
    {
        lock (Lock)
        {
            _queue.Add((Environment.TickCount64 + System.Math.Max(0, delayMillis), owner, work));
            Monitor.PulseAll(Lock);
        }
    }

    internal void Remove(Func<(long Due, Handler Owner, IRunnable Work), bool> match)
    {
        lock (Lock) _queue.RemoveAll(m => match(m));
    }

    /// <summary>Waits until no work is due.</summary>
    public void RunPending()
    {
        while (true)
        {
            lock (Lock)
                if (!_queue.Any(m => m.Due <= Environment.TickCount64)) return;
            Thread.Sleep(1);
        }
    }

    /// <summary>Drops all pending work, as when the process dies.</summary>
    public void Clear() => Remove(_ => true);

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(_context);
        lock (Lock)
            while (true)
            {
                if (_queue.Count == 0) { Monitor.Wait(Lock); continue; }
                var next = _queue.MinBy(m => m.Due);
                var wait = next.Due - Environment.TickCount64;
                if (wait > 0) { Monitor.Wait(Lock, (int)wait); continue; }
                _queue.Remove(next);
                try { next.Work.Run(); }
                catch (System.Exception e) { Console.Error.WriteLine($"main thread: {e}"); }
            }
    }
}

public class Handler(Looper looper) : Java.Lang.Object
{
    public bool Post(Action action) => PostDelayed(new Runnable(action), 0);
    public bool PostDelayed(Action action, long delayMillis) => PostDelayed(new Runnable(action), delayMillis);

    public bool PostDelayed(IRunnable r, long delayMillis)
    {
        looper.Post(this, r, delayMillis);
        return true;
    }

    public void RemoveCallbacks(IRunnable r) => looper.Remove(m => m.Owner == this && m.Work == r);
    public void RemoveCallbacksAndMessages(Java.Lang.Object? token) => looper.Remove(m => m.Owner == this);
}

[Flags]
public enum WakeLockFlags { ScreenBright = 0xa, AcquireCausesWakeup = 0x10000000 }

public class PowerManager : Java.Lang.Object
{
    internal readonly List<WakeLock> Held = [];

    public WakeLock NewWakeLock(WakeLockFlags flags, string tag)
    {
        Phone.RequirePermission("android.permission.WAKE_LOCK");
        return new WakeLock(this, tag);
    }

    public bool IsInteractive => Held.Count > 0;

    public class WakeLock(PowerManager owner, string tag) : Java.Lang.Object
    {
        readonly Handler _timeout = new(Looper.MainLooper);
        public bool IsHeld => owner.Held.Contains(this);

        public void Acquire(long timeoutMillis)
        {
            if (!IsHeld) owner.Held.Add(this);
            _timeout.RemoveCallbacksAndMessages(null);
            _timeout.PostDelayed(Release, timeoutMillis);
        }

        public void Release()
        {
            owner.Held.Remove(this);
            _timeout.RemoveCallbacksAndMessages(null);
        }
    }
}
