/*
 * Flips a bool in both directions, so a bound flag can drive its opposite; any non-bool value,
 * including null, passes through unchanged.
 */
using System.Globalization;

namespace KaizenMobileTimer.Converters;

public class InvertedBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is bool b)
            return !b;
        return value;
    }

    /// <summary>
    /// Negation is its own inverse, so ConvertBack mirrors Convert exactly.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is bool b)
            return !b;
        return value;
    }
}
