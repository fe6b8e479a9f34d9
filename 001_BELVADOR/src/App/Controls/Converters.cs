using System.Globalization;
using BELVADOR.Setting;

namespace BELVADOR.App.Controls;

/// <summary>
/// A customer's status as a colour: active customers in the text colour, any other status in the
/// error colour.
/// </summary>
public class StringToColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var status = value as string;
        return string.IsNullOrEmpty(status) || status.Equals("Active", StringComparison.OrdinalIgnoreCase)
            ? Colors.Black
            : Colors.Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A log line's colour by its level: errors red, warnings orange, the rest black.
/// </summary>
public class LogColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var line = value as string ?? "";
        if (line.Contains("[ERR]") || line.Contains("[FTL]"))
            return Colors.Red;
        return line.Contains("[WRN]") ? Colors.Orange : Colors.Black;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>
/// A selected item of a multi-selection list is drawn in the main colour with white text.
/// The parameter names the property: BackgroundColor or TextColor.
/// </summary>
public class MultiSelectionSelectedColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var selected = value is true;
        if ((parameter as string) == "TextColor")
            return selected ? Colors.White : Colors.Black;
        return selected ? Color.FromArgb(string.IsNullOrEmpty(Settings.ApplicationMainColor) ? "#2ab67c" : Settings.ApplicationMainColor) : Colors.White;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
