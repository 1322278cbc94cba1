/*
 * Abstracts a countdown set from hours and minutes or from raw seconds, with start, stop and
 * reset, and events for display ticks and finishing.
 */
namespace KaizenMobileTimer.Services;

public interface ITimerService
{
    int RemainingSeconds { get; }
    int TotalSeconds { get; }
    bool IsRunning { get; }
    bool IsFinished { get; }
    string DisplayTime { get; }
    void Configure(int hours, int minutes);
    void ConfigureFromSeconds(int totalSeconds);
    void Start();
    void Stop();
    void Reset();
    event EventHandler<TimerTickEventArgs>? DisplayTick;
    event EventHandler? TimerFinished;
}
