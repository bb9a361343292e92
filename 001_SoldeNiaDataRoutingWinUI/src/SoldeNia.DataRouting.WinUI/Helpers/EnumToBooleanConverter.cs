/*
 * Binds a choice control to an ElementTheme value. Convert returns whether the bound value equals
 * the theme named by the string parameter. ConvertBack returns the theme that parameter names.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Data;

namespace SoldeNia.DataRouting.WinUI.Helpers;

public class EnumToBooleanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, string language)
    {
        if (parameter is string enumString)
        {
            if (!Enum.IsDefined(typeof(ElementTheme), value))
            {
                throw new ArgumentException("ExceptionEnumToBooleanConverterValueMustBeAnEnum");
            }

            // Enum.Parse throws if the parameter is not an ElementTheme member name. For example,
            // parameter "Dark" with value ElementTheme.Dark yields true, and with
            // ElementTheme.Light it yields false.
            return Enum.Parse(typeof(ElementTheme), enumString).Equals(value);
        }

        throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
    }

    public object ConvertBack(object value, Type targetType, object parameter, string language)
    {
        if (parameter is string enumString)
        {
            // The incoming value is ignored, so this returns the parameter's theme whatever the
            // control's state is.
            return Enum.Parse(typeof(ElementTheme), enumString);
        }

        throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
    }
}
