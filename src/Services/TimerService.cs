namespace KaizenMobileTimer.Services;

/// <summary>Counts down once a second on the main thread's dispatcher.</summary>
public class TimerService : ITimerService
{
    private readonly IDispatcherTimer _timer;

    public TimerService(IDispatcher dispatcher)
    {
        _timer = dispatcher.CreateTimer();
        _timer.Interval = TimeSpan.FromSeconds(1);
        _timer.Tick += OnTick;
    }

    public int RemainingSeconds { get; private set; }
    public int TotalSeconds { get; private set; }
    public bool IsRunning => _timer.IsRunning;
    public bool IsFinished { get; private set; }
    /// <summary>
    /// 3725 seconds shows as 01:02:05.
    /// </summary>
    public string DisplayTime => $"{RemainingSeconds / 3600:00}:{RemainingSeconds / 60 % 60:00}:{RemainingSeconds % 60:00}";

    public event EventHandler<TimerTickEventArgs>? DisplayTick;
    public event EventHandler? TimerFinished;

    public void Configure(int hours, int minutes) => ConfigureFromSeconds(hours * 3600 + minutes * 60);

    public void ConfigureFromSeconds(int totalSeconds)
    {
        Reset();
        // Reset first stops any running countdown and clears IsFinished.
        TotalSeconds = RemainingSeconds = totalSeconds;
    }

    public void Start()
    {
        // A zero or negative length never starts, so TimerFinished never fires for it.
        if (RemainingSeconds > 0) _timer.Start();
    }

    public void Stop() => _timer.Stop();

    public void Reset()
    {
        Stop();
        TotalSeconds = RemainingSeconds = 0;
        IsFinished = false;
    }

    private void OnTick(object? sender, EventArgs e)
    {
        // The first tick comes one second after Start, so a 60-second run ticks 59 down to 0.
        RemainingSeconds--;
        DisplayTick?.Invoke(this, new TimerTickEventArgs(RemainingSeconds, DisplayTime));
        // The tick for 0 is raised before TimerFinished.
        if (RemainingSeconds > 0) return;
        Stop();
        IsFinished = true;
        TimerFinished?.Invoke(this, EventArgs.Empty);
    }
}
