namespace KaizenMobileTimer.Services;

/// <summary>
/// DisplayTime is the formatted text of RemainingSeconds at that tick.
/// </summary>
public class TimerTickEventArgs(int remainingSeconds, string displayTime) : EventArgs
{
    public int RemainingSeconds { get; } = remainingSeconds;
    public string DisplayTime { get; } = displayTime;
}
