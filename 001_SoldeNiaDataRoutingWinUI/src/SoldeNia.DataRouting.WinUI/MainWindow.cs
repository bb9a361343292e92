using Microsoft.UI.Xaml;
using SoldeNia.DataRouting.WinUI.Helpers;

namespace SoldeNia.DataRouting.WinUI;

/// <summary>The app's one window; ActivationService sets the ShellPage as its content.</summary>
public sealed partial class MainWindow : Window
{
    public MainWindow()
    {
        Title = "AppDisplayName".GetLocalized();
    }
}
