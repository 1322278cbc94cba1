using KaizenMobileTimer.Pages;
using KaizenMobileTimer.Platforms.Android.Services;
using KaizenMobileTimer.Services;
using KaizenMobileTimer.ViewModels;

namespace KaizenMobileTimer;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();

        // One client for the app's whole life. A request taking over 20 seconds fails, and
        // ActivateLicense's catch turns that into a message.
        builder.Services.AddSingleton(new HttpClient { Timeout = TimeSpan.FromSeconds(20) });
        builder.Services.AddSingleton<ITimerService, TimerService>();
        builder.Services.AddSingleton<IPinService, PinService>();
        builder.Services.AddSingleton<ILicenseService, LicenseService>();
        builder.Services.AddSingleton<IStatsService, StatsService>();
        builder.Services.AddSingleton<IOverlayService, AndroidOverlayService>();

        // Singletons, so the foreground service, the lock page and the main page all share one
        // timer and one TimerViewModel, and ticks reach the page.
        builder.Services.AddSingleton<TimerViewModel>();
        builder.Services.AddSingleton<OverlayViewModel>();
        builder.Services.AddTransient<SettingsViewModel>();
        builder.Services.AddTransient<AboutViewModel>();

        builder.Services.AddTransient<MainPage>();
        builder.Services.AddTransient<OverlayPage>();
        builder.Services.AddTransient<SettingsPage>();
        builder.Services.AddTransient<AboutPage>();

        return builder.Build();
    }
}
