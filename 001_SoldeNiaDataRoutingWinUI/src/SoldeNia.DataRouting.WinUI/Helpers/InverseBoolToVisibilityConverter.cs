using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace SoldeNia.DataRouting.WinUI.Helpers;

/// <summary>true (of a bool or bool?) is Collapsed; false and null are Visible.</summary>
public class InverseBoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value is true ? Visibility.Collapsed : Visibility.Visible;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => value is not Visibility.Visible;
}
