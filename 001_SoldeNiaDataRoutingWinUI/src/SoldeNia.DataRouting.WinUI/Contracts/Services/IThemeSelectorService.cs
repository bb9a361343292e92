/*
 * Holds the current ElementTheme, loads it, changes it and applies it to the UI.
 */
using Microsoft.UI.Xaml;

namespace SoldeNia.DataRouting.WinUI.Contracts.Services;

public interface IThemeSelectorService
{
    ElementTheme Theme { get; }

    Task InitializeAsync();

    Task SetThemeAsync(ElementTheme theme);

    Task SetRequestedThemeAsync();
}
