/*
 * Resolves the receive and sign-in view models from the app's services and, when a group is picked
 * while the data hub is not connected, asks the sign-in view model for presentations.
 */
using System;
using System.Linq;

using Microsoft.UI.Xaml.Controls;

using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Views;

public sealed partial class ReceivePage : Page
{
    public SignInViewModel SignInViewModel { get; }

    public ReceiveViewModel ViewModel { get; }

    public ReceivePage()
    {
        ViewModel = App.GetService<ReceiveViewModel>();
        SignInViewModel = App.GetService<SignInViewModel>();

        InitializeComponent();
    }

    private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // A null IsConnected counts as not connected. Only the first added item is used, and it
        // must be a Tuple<string, string>.
        if (e.AddedItems.Any() && !(ViewModel.DataHub.IsConnected ?? false))
        {
            SignInViewModel.GetPresentations(((Tuple<string, string>)e.AddedItems[0]).Item1);
        }
    }
}
