using KaizenMobileTimer.Pages;

namespace KaizenMobileTimer;

public class AppShell : Shell
{
    public AppShell()
    {
        // MainPage is the only shell item; the other pages are pushed by route name.
        Items.Add(new ShellContent { Route = "MainPage", ContentTemplate = new DataTemplate(typeof(MainPage)) });
        Routing.RegisterRoute("OverlayPage", typeof(OverlayPage));
        Routing.RegisterRoute("SettingsPage", typeof(SettingsPage));
        Routing.RegisterRoute("AboutPage", typeof(AboutPage));
    }
}
