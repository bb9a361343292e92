using System;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.ViewModels;

namespace SoldeNia.DataRouting.WinUI.Views
{
    public sealed partial class TransmitPage : Page
    {
        public TransmitPage()
        {
            ViewModel = App.GetService<TransmitViewModel>();
            SignInViewModel = App.GetService<SignInViewModel>();
            InitializeComponent();
        }

        public SignInViewModel SignInViewModel { get; }
        public TransmitViewModel ViewModel { get; }

        private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only get Slides if a new Group has been selected
            if (!e.AddedItems.Any() || ViewModel.DataHub.IsConnected == true )
            {
                return;
            }

            SignInViewModel.GetPresentations((e.AddedItems[0] as Tuple<string, string>).Item1);
        }

        private void LogToFileChanged(object sender, RoutedEventArgs e)
        {

        }
    }
}
