/*
 * Holds the signed-in user's bindable session state. This covers the sign-in flag, the Microsoft
 * Graph User, an avatar image, and the available groups and presentations together with the
 * selected entry of each. Every property with a setter raises change notification through
 * SetProperty. The two collections are fixed instances whose contents change in place, so bindings
 * to them stay attached.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Graph.Models;
using SoldeNia.Standard.Models;

namespace SoldeNia.DataRouting.WinUI.Models;

public class UserState : ObservableRecipient
{
    public bool IsSignedIn { get => isSignedIn; set => SetProperty(ref isSignedIn, value); }
    public User? User { get => user; set => SetProperty(ref user, value); }
    public Microsoft.UI.Xaml.Media.Imaging.BitmapImage? Avatar { get => avatar; set => SetProperty(ref avatar, value); }
    public ObservableCollection<Tuple<string, string>> Groups { get; } = new();
    public Tuple<string, string>? SelectedGroup { get => selectedGroup; set => SetProperty(ref selectedGroup, value); }
    public ObservableCollection<Presentation> Presentations { get; } = new();
    public Presentation? SelectedPresentation { get => selectedPresentation; set => SetProperty(ref selectedPresentation, value); }

    bool isSignedIn;
    User? user;
    public Microsoft.UI.Xaml.Media.Imaging.BitmapImage? avatar;
    Tuple<string, string>? selectedGroup;
    Presentation? selectedPresentation;
}
