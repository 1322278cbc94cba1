namespace KaizenMobileTimer.Tests;

public class StartupTests : PhoneTest
{
    [Fact]
    public void Phone_boots_into_the_main_page()
    {
        // This reads the screen without running a command, so it shows the state right after boot.
        var screen = Handset.Screen();
        Assert.Contains("==== Kaizen Timer ====", screen);
        Assert.Contains("<Start>", screen);
    }
}
