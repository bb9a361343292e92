/*
 * Holds the fixed lookup from navigation key to page type that navigation uses; the table is
 * filled once in the constructor and only read afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.ViewModels;
using SoldeNia.DataRouting.WinUI.Views;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>Maps each view model's full name, the navigation key, to its page.</summary>
public class PageService : IPageService
{
    private readonly Dictionary<string, Type> _pages = new();

    public PageService()
    {
        Configure<TransmitViewModel, TransmitPage>();
        Configure<ReceiveViewModel, ReceivePage>();
        Configure<SignInViewModel, SignInPage>();
        Configure<SettingsViewModel, SettingsPage>();
    }

    public Type GetPageType(string key)
    {
        if (!_pages.TryGetValue(key, out var pageType))
        {
            // An unknown key is treated as a programming error, so it throws rather than returning
            // null.
            throw new ArgumentException($"Page not found: {key}. Did you forget to call PageService.Configure?");
        }

        return pageType;
    }

    private void Configure<VM, V>()
        where VM : ObservableObject
        where V : Page
    {
        // Dictionary.Add throws on a duplicate key, so configuring one view model twice fails
        // during construction.
        _pages.Add(typeof(VM).FullName!, typeof(V));
    }
}
