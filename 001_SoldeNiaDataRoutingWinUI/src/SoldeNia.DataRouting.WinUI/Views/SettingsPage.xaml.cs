/*
 * Page that resolves the settings and sign-in view models from the app's service container and
 * exposes them as read-only properties.
 */
using Microsoft.UI.Xaml.Controls;

using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Views;

public sealed partial class SettingsPage : Page
{
    public SettingsViewModel ViewModel
    {
        get;
    }
    public SignInViewModel SignInViewModel
    {
        get;
    }

    public SettingsPage()
    {
        // Both view models are resolved before InitializeComponent, so they already exist when the
        // page's markup is loaded.
        ViewModel = App.GetService<SettingsViewModel>();
        SignInViewModel = App.GetService<SignInViewModel>();
        InitializeComponent();
    }
}
