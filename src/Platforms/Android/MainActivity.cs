using Android.App;

namespace KaizenMobileTimer;

/// <summary>
/// MainLauncher makes this the activity the launcher icon opens.
/// </summary>
[Activity(MainLauncher = true)]
public class MainActivity : MauiAppCompatActivity
{
}
