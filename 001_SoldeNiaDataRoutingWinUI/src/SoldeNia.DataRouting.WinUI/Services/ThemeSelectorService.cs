/*
 * Stores the theme by its enum name under one settings key. InitializeAsync only loads the saved
 * value into Theme; applying it needs SetRequestedThemeAsync once the window has content.
 */
using Microsoft.UI.Xaml;
using SoldeNia.DataRouting.WinUI.Contracts.Services;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>Applies the chosen theme to the window's content and keeps it through the local settings.</summary>
public class ThemeSelectorService : IThemeSelectorService
{
    private const string SettingsKey = "AppBackgroundRequestedTheme";

    private readonly ILocalSettingsService _localSettingsService;

    public ElementTheme Theme { get; private set; } = ElementTheme.Default;

    public ThemeSelectorService(ILocalSettingsService localSettingsService)
    {
        _localSettingsService = localSettingsService;
    }

    public async Task InitializeAsync()
    {
        var themeName = await _localSettingsService.ReadSettingAsync<string>(SettingsKey);
        // A missing or unrecognised name falls back to Default; for example "Dark" gives
        // ElementTheme.Dark.
        Theme = Enum.TryParse(themeName, out ElementTheme cacheTheme) ? cacheTheme : ElementTheme.Default;
    }

    public async Task SetThemeAsync(ElementTheme theme)
    {
        Theme = theme;

        await SetRequestedThemeAsync();
        // Saved as the enum's name, the form the Enum.TryParse in InitializeAsync reads back.
        await _localSettingsService.SaveSettingAsync(SettingsKey, Theme.ToString());
    }

    public Task SetRequestedThemeAsync()
    {
        // Before the window has content nothing is applied, but Theme keeps the value for a later
        // call.
        if (App.MainWindow.Content is FrameworkElement rootElement)
        {
            rootElement.RequestedTheme = Theme;
        }

        return Task.CompletedTask;
    }
}
