/*
 * Code-behind for a WinUI page that gets its two view models from the app's services and handles
 * two UI events. Choosing a group loads that group's presentations. Turning file logging on asks
 * the user for a log folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using SoldeNia.DataRouting.WinUI.ViewModels;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace SoldeNia.DataRouting.WinUI.Views
{
    public sealed partial class TransmitPage : Page
    {
        public TransmitPage()
        {
            ViewModel = App.GetService<TransmitViewModel>();
            SignInViewModel = App.GetService<SignInViewModel>();
            // Both view models are assigned before InitializeComponent, so they exist when the
            // XAML is loaded.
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

            // Only the first added item is used, and its Item1 is passed to GetPresentations.
            SignInViewModel.GetPresentations((e.AddedItems[0] as Tuple<string, string>).Item1);
        }

        private async void LogToFileChanged(object sender, RoutedEventArgs e)
        {
            // The handler continues only when logging has just been switched on and no folder has
            // been chosen yet.
            if (!ViewModel.LogToFile || ViewModel.LogFolder is not null)
            {
                return;
            }

            var picker = new FolderPicker();
            picker.FileTypeFilter.Add("*");
            // In a desktop WinUI app, the picker needs the main window's handle before it can be
            // shown.
            InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(App.MainWindow));
            var folder = await picker.PickSingleFolderAsync();
            if (folder is null)
            {
                // Cancelling the picker switches logging back off, so it does not stay on without
                // a folder.
                ViewModel.LogToFile = false;
                return;
            }
            ViewModel.LogFolder = new DirectoryInfo(folder.Path);
        }
    }
}
