/*
 * Wires a NavigationView to the navigation service: Initialize hooks the back button and item
 * clicks, and GetSelectedItem maps a page type back to its menu item through the same page keys
 * PageService resolves. Initialize must run first; until then SettingsItem and GetSelectedItem
 * return null.
 */
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Helpers;
using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>Navigates to the page that a NavigationView item names through NavigationHelper.NavigateTo.</summary>
public class NavigationViewService : INavigationViewService
{
    private readonly INavigationService _navigationService;
    private readonly IPageService _pageService;
    private NavigationView? _navigationView;

    public object? SettingsItem => _navigationView?.SettingsItem;

    public NavigationViewService(INavigationService navigationService, IPageService pageService)
    {
        _navigationService = navigationService;
        _pageService = pageService;
    }

    public void Initialize(NavigationView navigationView)
    {
        _navigationView = navigationView;
        // Handlers are added on every call, so each NavigationView should be initialized only
        // once.
        _navigationView.BackRequested += (sender, args) => _navigationService.GoBack();
        _navigationView.ItemInvoked += OnItemInvoked;
    }

    /// <summary>
    /// Searches only the top-level MenuItems; an item whose key PageService does not know makes
    /// GetPageType throw.
    /// </summary>
    public NavigationViewItem? GetSelectedItem(Type pageType)
        => _navigationView?.MenuItems.OfType<NavigationViewItem>().FirstOrDefault(item =>
            NavigationHelper.GetNavigateTo(item) is string pageKey && _pageService.GetPageType(pageKey) == pageType);

    private void OnItemInvoked(NavigationView sender, NavigationViewItemInvokedEventArgs args)
    {
        if (args.IsSettingsInvoked)
        {
            // The settings item carries no NavigateTo key, so its key is built from
            // SettingsViewModel's full name.
            _navigationService.NavigateTo(typeof(SettingsViewModel).FullName!);
        }
        else if (args.InvokedItemContainer is NavigationViewItem item && NavigationHelper.GetNavigateTo(item) is string pageKey)
        {
            _navigationService.NavigateTo(pageKey);
        }
    }
}
