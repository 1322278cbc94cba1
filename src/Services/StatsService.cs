namespace KaizenMobileTimer.Services;

/// <summary>Totals since install, and this week's, which start again each Monday.</summary>
public class StatsService : IStatsService
{
    private const string TotalSessionsKey = "stats_total_sessions";
    private const string TotalSecondsKey = "stats_total_seconds";
    private const string WeekKey = "stats_week_start";
    private const string WeekSessionsKey = "stats_week_sessions";
    private const string WeekSecondsKey = "stats_week_seconds";

    public void RecordSession(int durationSeconds)
    {
        // Week totals are read before WeekKey is written. In a new week they read 0, so the week
        // restarts at this session.
        var sessionsThisWeek = SessionsThisWeek;
        var secondsThisWeek = SecondsThisWeek;
        Preferences.Set(TotalSessionsKey, TotalSessions + 1);
        Preferences.Set(TotalSecondsKey, TotalSecondsManaged + durationSeconds);
        Preferences.Set(WeekKey, CurrentWeek);
        Preferences.Set(WeekSessionsKey, sessionsThisWeek + 1);
        Preferences.Set(WeekSecondsKey, secondsThisWeek + durationSeconds);
    }

    public int TotalSessions => Preferences.Get(TotalSessionsKey, 0);
    public int TotalSecondsManaged => Preferences.Get(TotalSecondsKey, 0);
    public int SessionsThisWeek => ThisWeek(WeekSessionsKey);
    public int SecondsThisWeek => ThisWeek(WeekSecondsKey);
    public string TotalTimeFormatted => Format(TotalSecondsManaged);
    public string WeeklyTimeFormatted => Format(SecondsThisWeek);

    private static string CurrentWeek
    {
        get
        {
            var today = DateTime.Today;
            // Steps back to Monday: Sunday (0) goes back 6 days, Monday (1) 0, Wednesday (3) 2.
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7)).ToString("yyyy-MM-dd");
        }
    }

    private static int ThisWeek(string key) => Preferences.Get(WeekKey, "") == CurrentWeek ? Preferences.Get(key, 0) : 0;

    /// <summary>
    /// Hours do not wrap: 90061 seconds gives "25h 01m".
    /// </summary>
    private static string Format(int seconds) => $"{seconds / 3600}h {seconds / 60 % 60:00}m";
}
