// Stand-in for Android.Widget: widgets keep their text, children and handlers.
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget;

public enum Orientation { Horizontal, Vertical }

public class TextView(Context? context) : View(context)
{
    string? _text;
    public string? Text { get => _text; set => _text = Filter(value); }
    public string? Hint { get; set; }
    public float TextSize { get; set; }
    public GravityFlags Gravity { get; set; }
    public Typeface? Typeface { get; private set; }
    public global::Android.Text.InputTypes InputType { get; set; }

    protected virtual string? Filter(string? text) => text;
    public void SetTextColor(Color color) { }
    public void SetTypeface(Typeface? typeface, TypefaceStyle style) => Typeface = new(style);
    public void SetAllCaps(bool allCaps) { }
    public void SetMaxLines(int lines) { }
}

public class EditText(Context? context) : TextView(context)
{
    global::Android.Text.IInputFilter[] _filters = [];
    public void SetFilters(global::Android.Text.IInputFilter[] filters) => _filters = filters;
    protected override string? Filter(string? text) => _filters.Aggregate(text, (t, f) => f.Filter(t));
}

public class Button(Context? context) : TextView(context) { }

public class LinearLayout(Context? context) : ViewGroup(context)
{
    public Orientation Orientation { get; set; }
    public void SetGravity(GravityFlags gravity) { }

    public new class LayoutParams(int width, int height, float weight = 0) : MarginLayoutParams(width, height)
    {
        public GravityFlags Gravity { get; set; }
    }
}

public class ScrollView(Context? context) : ViewGroup(context)
{
    public void SmoothScrollTo(int x, int y) { }
}
