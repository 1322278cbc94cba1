// Stand-in for Android.Views: views keep their layout and handlers, nothing is drawn; the window
// manager keeps the views added to it.
using Android.Content;
using Android.Graphics;

namespace Android.Views;

[Flags]
public enum GravityFlags { Left = 3, CenterVertical = 16, Center = 17 }

public enum TextAlignment { Center = 4 }

public enum WindowManagerTypes { ApplicationOverlay = 2038 }

[Flags]
public enum WindowManagerFlags { NotFocusable = 8, NotTouchModal = 32, LayoutInScreen = 256 }

[Flags]
public enum SoftInput { AdjustResize = 16 }

public class View(Context? context) : Java.Lang.Object
{
    public ViewGroup.LayoutParams? LayoutParameters { get; set; }
    public Graphics.Drawables.Drawable? Background { get; set; }
    public float Elevation { get; set; }
    public int Top { get; set; }
    public int Bottom { get; set; }
    public View? Parent { get; internal set; }
    public TextAlignment TextAlignment { get; set; }

    public event EventHandler? Click;
    public event EventHandler<FocusChangeEventArgs>? FocusChange;

    public void SetBackgroundColor(Color color) { }
    public void SetPadding(int left, int top, int right, int bottom) { }
    public bool PostDelayed(Action action, long delayMillis) => new OS.Handler(OS.Looper.MainLooper).PostDelayed(action, delayMillis);
    public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
    public void RequestFocus() => FocusChange?.Invoke(this, new FocusChangeEventArgs(true));

    public class FocusChangeEventArgs(bool hasFocus) : EventArgs
    {
        public bool HasFocus => hasFocus;
    }
}

public class ViewGroup(Context? context) : View(context)
{
    public List<View> Children { get; } = [];
    public void AddView(View child) { Children.Add(child); child.Parent = this; }

    public class LayoutParams(int width, int height)
    {
        public const int MatchParent = -1, WrapContent = -2;
        public int Width => width;
        public int Height => height;
    }

    public class MarginLayoutParams(int width, int height) : LayoutParams(width, height)
    {
        public int LeftMargin { get; set; }
        public int TopMargin { get; set; }
        public int RightMargin { get; set; }
        public int BottomMargin { get; set; }
    }
}

public class WindowManagerLayoutParams(int w, int h, WindowManagerTypes type, WindowManagerFlags flags, Format format)
    : ViewGroup.LayoutParams(w, h)
{
    public WindowManagerTypes Type => type;
    public GravityFlags Gravity { get; set; }
    public SoftInput SoftInputMode { get; set; }
}

public interface IWindowManager : Runtime.IJavaObject
{
    void AddView(View view, ViewGroup.LayoutParams layoutParams);
    void RemoveView(View view);
}

public class WindowManager : Java.Lang.Object, IWindowManager
{
    public List<View> Views { get; } = [];

    public void AddView(View view, ViewGroup.LayoutParams layoutParams)
    {
        if (layoutParams is WindowManagerLayoutParams { Type: WindowManagerTypes.ApplicationOverlay } && !Phone.OverlayAllowed)
            throw new InvalidOperationException("Unable to add window: permission denied for window type 2038");
        view.LayoutParameters = layoutParams;
        Views.Add(view);
    }

    public void RemoveView(View view)
    {
        if (!Views.Remove(view)) throw new ArgumentException("View not attached to window manager");
    }
}
