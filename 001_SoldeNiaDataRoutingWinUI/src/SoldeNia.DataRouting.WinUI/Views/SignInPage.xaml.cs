/*
 * Code-behind for a sign-in page that takes its view model from the app's services before loading
 * its markup.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Views;
public sealed partial class SignInPage : Page
{
    public SignInViewModel ViewModel { get; }

    public SignInPage()
    {
        // Assigned before InitializeComponent so markup bound to ViewModel finds it already set.
        ViewModel = App.GetService<SignInViewModel>();
        InitializeComponent();
    }
}
