// Stand-in for the phone itself: boots the Android stand-in with the app installed, launches it,
// prints what is on screen and takes typed commands from standard input.
using System.Text;
using Android.OS;
using KaizenMobileTimer;
using AndroidButton = Android.Widget.Button;
using AndroidPhone = Android.Phone;
using EditText = Android.Widget.EditText;
using TextView = Android.Widget.TextView;
using ViewGroup = Android.Views.ViewGroup;

Handset.Boot();
Console.WriteLine(Handset.Screen());
while (Console.ReadLine() is { } line && line.Trim() != "quit")
    Console.WriteLine(Handset.Run(line));

public static class Handset
{
    static readonly List<object> Fields = [];
    static readonly List<(string Text, Action Click)> Buttons = [];

    /// <summary>A factory-fresh phone with the app installed and launched.</summary>
    public static void Boot()
    {
        AndroidPhone.Install(typeof(MainApplication), Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
        AndroidPhone.PowerOn();
        Run($"open {AndroidPhone.PackageName}");
    }

    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', 3);
        try
        {
            if (words[0] == "wait") Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
            else Looper.MainLooper.Run(() => Do(words[0], line.Trim()[words[0].Length..].Trim(), words));
        }
        catch (Exception e)
        {
            return $"! {e.Message}\n{Screen()}";
        }
        Looper.MainLooper.RunPending();
        return Screen();
    }

    static void Do(string verb, string argument, string[] words)
    {
        Screen();
        switch (verb)
        {
            case "tap" when int.TryParse(argument, out var number):
                if (Field(number) is Switch toggle) toggle.IsToggled = !toggle.IsToggled;
                else Focus(Field(number));
                break;
            case "tap":
                var button = Buttons.LastOrDefault(b => b.Text.Equals(argument, StringComparison.OrdinalIgnoreCase));
                (button.Click ?? throw new InvalidOperationException($"no button \"{argument}\" on screen"))();
                break;
            case "type":
                var field = Field(int.Parse(words[1]));
                Focus(field);
                if (field is Entry entry) entry.Text = words.ElementAtOrDefault(2) ?? "";
                else ((EditText)field).Text = words.ElementAtOrDefault(2) ?? "";
                break;
            case "back" when !AndroidPhone.WindowManager.Views.Any(Covers):
                if (AndroidPhone.Top is MauiAppCompatActivity activity) ((IWindow)activity.MauiWindow!).BackButtonClicked();
                else if (AndroidPhone.Top is { } screen) AndroidPhone.Close(screen);
                break;
            case "back": break;
            case "open": AndroidPhone.Open(argument); break;
            case "volume": AndroidPhone.Audio.MusicVolume = int.Parse(argument); break;
            case "reboot": AndroidPhone.Reboot(); break;
            default: throw new InvalidOperationException("commands: tap, type, back, wait, open, volume, reboot, quit");
        }
    }

    static object Field(int number) => Fields.ElementAtOrDefault(number - 1) ?? throw new InvalidOperationException($"no field {number} on screen");

    /// <summary>Focus handlers run; a scroll they ask for is answered as done.</summary>
    static void Focus(object field)
    {
        if (field is EditText edit) { edit.RequestFocus(); return; }
        for (var parent = ((Element)field).Parent; parent != null; parent = parent.Parent)
            if (parent is ScrollView scroll)
            {
                scroll.ScrollToRequested -= AnswerScroll;
                scroll.ScrollToRequested += AnswerScroll;
            }
        ((IView)field).IsFocused = true;
    }

    static void AnswerScroll(object? sender, ScrollToRequestedEventArgs e) => ((IScrollView)sender!).ScrollFinished();

    static bool Covers(Android.Views.View window) => window.LayoutParameters?.Height == ViewGroup.LayoutParams.MatchParent;

    /// <summary>What the phone shows: status, the screen in front, and the app's windows over it.</summary>
    public static string Screen()
    {
        lock (AndroidPhone.MainThread)
        {
            Fields.Clear();
            Buttons.Clear();
            var screen = new StringBuilder($"[music volume {AndroidPhone.Audio.MusicVolume}{(AndroidPhone.Power.IsInteractive ? ", screen kept on" : "")}]\n");
            foreach (var notification in AndroidPhone.Notifications.Values)
                screen.AppendLine($"[notification: {notification.Title}: {notification.Text}]");
            var windows = AndroidPhone.WindowManager.Views;
            if (!windows.Any(Covers)) Render(AndroidPhone.Top, screen);
            foreach (var window in windows)
                Render(window, screen.AppendLine("---- over other apps ----"));
            return screen.ToString();
        }
    }

    static void Render(object? node, StringBuilder screen)
    {
        string? line = null;
        switch (node)
        {
            case null:
                line = "(home screen)";
                break;
            case MauiAppCompatActivity { MauiWindow.Page: Shell { CurrentPage: { } page } }:
                Render(page, screen.AppendLine($"==== {page.Title} ===="));
                break;
            case VisualElement { IsVisible: false }:
                break;
            case Label label:
                line = label.Text;
                break;
            case Entry entry:
                Fields.Add(entry);
                line = $"[{Fields.Count}] {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}";
                break;
            case Switch toggle:
                Fields.Add(toggle);
                line = $"[{Fields.Count}] ({(toggle.IsToggled ? "on" : "off")})";
                break;
            case Button button:
                Buttons.Add((button.Text, () => ((IButton)button).Clicked()));
                line = $"<{button.Text}>";
                break;
            case IVisualTreeElement element:
                foreach (var child in element.GetVisualChildren()) Render(child, screen);
                break;
            case AndroidButton button:
                Buttons.Add((button.Text ?? "", () => button.PerformClick()));
                line = $"<{button.Text}>";
                break;
            case EditText edit:
                Fields.Add(edit);
                line = $"[{Fields.Count}] {edit.Hint}: {new string('*', edit.Text?.Length ?? 0)}";
                break;
            case TextView text:
                line = text.Text;
                break;
            case ViewGroup group:
                foreach (var child in group.Children) Render(child, screen);
                break;
        }
        if (!string.IsNullOrEmpty(line)) screen.AppendLine(line);
    }
}
