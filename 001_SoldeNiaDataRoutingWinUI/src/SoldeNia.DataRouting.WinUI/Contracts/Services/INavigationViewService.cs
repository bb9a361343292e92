/*
 * Binds a NavigationView to navigation and finds the menu item for a page type.
 */
using Microsoft.UI.Xaml.Controls;

namespace SoldeNia.DataRouting.WinUI.Contracts.Services;

public interface INavigationViewService
{
    object? SettingsItem { get; }

    void Initialize(NavigationView navigationView);

    NavigationViewItem? GetSelectedItem(Type pageType);
}
