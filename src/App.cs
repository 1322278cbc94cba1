namespace KaizenMobileTimer;

public class App : Application
{
    /// <summary>
    /// Each window the platform asks for gets a new AppShell.
    /// </summary>
    protected override Window CreateWindow(IActivationState? activationState) => new(new AppShell());
}
