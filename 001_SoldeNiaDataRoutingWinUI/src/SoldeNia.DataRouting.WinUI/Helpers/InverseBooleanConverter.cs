using Microsoft.UI.Xaml.Data;

namespace SoldeNia.DataRouting.WinUI.Helpers;

/// <summary>Only false (of a bool or bool?) gives true: null, a state that is changing, gives false.</summary>
public class InverseBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
        => value is false;

    public object ConvertBack(object value, Type targetType, object parameter, string language)
        => value is false;
}
