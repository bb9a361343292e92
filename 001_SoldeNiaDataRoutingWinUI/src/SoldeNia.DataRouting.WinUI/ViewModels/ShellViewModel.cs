/*
 * Keeps the navigation shell's back button and selected menu item in step with navigation through
 * the navigation service's Navigated event. On each navigation it refreshes IsBackEnabled from
 * CanGoBack and selects the menu item for the new page. It also exposes the hub, UDP listener and
 * sender for binding.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;

using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Models;
using SoldeNia.DataRouting.WinUI.Views;

namespace SoldeNia.DataRouting.WinUI.ViewModels;

public class ShellViewModel : ObservableRecipient
{
    private bool isBackEnabled;
    private object selected;

    public ShellViewModel(INavigationService navigationService, INavigationViewService navigationViewService, ObservableHub hub, UDPListener listener, UDPSender sender)
    {
        NavigationService = navigationService;
        NavigationService.Navigated += OnNavigated;
        NavigationViewService = navigationViewService;
        Hub = hub;
        Listener = listener;
        Sender = sender;
    }

    public ObservableHub Hub { get; }

    public bool IsBackEnabled
    {
        get => isBackEnabled;
        set => SetProperty(ref isBackEnabled, value);
    }

    public UDPListener Listener { get; }

    public INavigationService NavigationService { get; }

    public INavigationViewService NavigationViewService { get; }

    public object? Selected
    {
        get => selected;
        set => SetProperty(ref selected, value);
    }

    public UDPSender Sender { get; }

    private void OnNavigated(object sender, NavigationEventArgs e)
    {
        IsBackEnabled = NavigationService.CanGoBack;

        // The settings page maps to the dedicated settings item. For other pages the previous
        // selection is kept when no menu item matches.
        if (e.SourcePageType == typeof(SettingsPage))
        {
            Selected = NavigationViewService.SettingsItem;
            return;
        }

        var selectedItem = NavigationViewService.GetSelectedItem(e.SourcePageType);
        if (selectedItem != null)
        {
            Selected = selectedItem;
        }
    }
}
