/*
 * Records session lengths in seconds and exposes all-time and weekly counts and totals, raw and
 * formatted.
 */
namespace KaizenMobileTimer.Services;

public interface IStatsService
{
    void RecordSession(int durationSeconds);
    int TotalSessions { get; }
    int TotalSecondsManaged { get; }
    int SessionsThisWeek { get; }
    int SecondsThisWeek { get; }
    string TotalTimeFormatted { get; }
    string WeeklyTimeFormatted { get; }
}
