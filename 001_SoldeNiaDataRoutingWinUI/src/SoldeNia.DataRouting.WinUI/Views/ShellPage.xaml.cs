/*
 * Hosts the shell and hands its frame and navigation view to the navigation services.
 */
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Views;

public sealed partial class ShellPage : Page
{
    public ShellViewModel ViewModel { get; }

    public ShellPage(ShellViewModel viewModel)
    {
        ViewModel = viewModel;
        InitializeComponent();

        // Must follow InitializeComponent, which creates NavigationFrame and
        // NavigationViewControl.
        ViewModel.NavigationService.Frame = NavigationFrame;
        ViewModel.NavigationViewService.Initialize(NavigationViewControl);
    }
}
