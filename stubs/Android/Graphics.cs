// Stand-in for Android.Graphics and Android.Text: colours, typefaces and input filters.
using Android.Graphics;

namespace Android.Graphics
{
    public readonly record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color White => new(255, 255, 255, 255);
        public static Color Argb(int a, int r, int g, int b) => new((byte)a, (byte)r, (byte)g, (byte)b);
        public static Color Rgb(int r, int g, int b) => Argb(255, r, g, b);
    }

    public enum Format { Translucent = -3 }

    public enum TypefaceStyle { Normal, Bold }

    public class Typeface(TypefaceStyle style) { }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class GradientDrawable : Drawable
    {
        public void SetColor(Color color) { }
        public void SetCornerRadius(float radius) { }
        public void SetStroke(int width, Color color) { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { ClassNumber = 2, NumberVariationPassword = 16 }

    public interface IInputFilter
    {
        string? Filter(string? text);
    }

    public class InputFilterLengthFilter(int max) : Java.Lang.Object, IInputFilter
    {
        public string? Filter(string? text) => text?.Length > max ? text[..max] : text;
    }
}
