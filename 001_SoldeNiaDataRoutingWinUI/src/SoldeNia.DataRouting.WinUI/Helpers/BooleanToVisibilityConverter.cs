using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace SoldeNia.DataRouting.WinUI.Helpers;

/// <summary>true (of a bool or bool?) is Visible; false and null are Collapsed.</summary>
public class BooleanToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value is true ? Visibility.Visible : Visibility.Collapsed;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => value is Visibility.Visible;
}
