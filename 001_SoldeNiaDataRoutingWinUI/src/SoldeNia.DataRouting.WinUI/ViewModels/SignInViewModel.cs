/*
 * Runs sign-in and sign-out and keeps the shared UserState filled with the user, groups, avatar
 * and presentations. The constructor subscribes to sign-in and hub connection events, starts
 * sign-in when the user is not signed in, and loads presentations for an already selected group
 * while the hub is not connected. CanConnectToHub combines hub, sign-in and presentation state,
 * and is raised again after each step that can change it. Group clearing is queued on the main
 * window's dispatcher; other collection changes run on the calling thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.DataRouting.WinUI.Contracts.ViewModels;
using SoldeNia.DataRouting.WinUI.Models;
using SoldeNia.DataRouting.WinUI.Services;
using SoldeNia.Standard.Extensions;

namespace SoldeNia.DataRouting.WinUI.ViewModels;

public class SignInViewModel : ObservableRecipient, INavigationAware
{
    private readonly SoldeNia.Core.Features.MAPI.MAPIService service;
    private readonly ObservableHub hubConnection;
    private readonly SignInService signInService;
    private RelayCommand signInCmd;
    private RelayCommand signOutCmd;

    public SignInViewModel(SignInService signInService, UserState userState, SoldeNia.Core.Features.MAPI.MAPIService service, ObservableHub hubConnection)
    {
        // UserState is read just below, so a null one fails here instead of later.
        if (userState is null)
        {
            throw new ArgumentNullException();
        }

        this.signInService = signInService;
        UserState = userState;
        this.service = service;
        this.hubConnection = hubConnection;
        this.signInService.IsSignedInChanged += SignInService_IsSignedInChanged;
        hubConnection.IsConnectedChanged += Hub_IsConnectedChanged;
        if (!UserState.IsSignedIn)
        {
            // Execute starts the async lambda without awaiting it, so the constructor returns
            // before sign-in finishes.
            SignInCmd.Execute(this);
        }
        if (UserState.SelectedGroup != null)
        {
            if (hubConnection.IsConnected != true)
            {
                // The returned task is not awaited, so presentations arrive after construction.
                GetPresentations(UserState.SelectedGroup.Item1);
            }
        }
    }

    /// <summary>
    /// A null hub state makes this false, even though the constructor treats null as not connected.
    /// </summary>
    public bool CanConnectToHub => hubConnection.IsConnected == false
                                && signInService.IsSignedIn
                                && UserState.SelectedPresentation != null;

    public RelayCommand SignInCmd
    {
        // The command is created on first read and reused after that.
        get => signInCmd ??= new RelayCommand(async () =>
        {
            await signInService.SignIn();
            // If SignIn leaves the service signed out, no user, groups or avatar are fetched.
            if (!signInService.IsSignedIn)
            {
                return;
            }
            UserState.User = await signInService.GetUser();
            // Both calls are async void and start one after the other without waiting.
            this.GetGroups();
            this.GetAvatar();
        });
    }
    public RelayCommand SignOutCmd
    {
        get => signOutCmd ??= new RelayCommand(async () =>
        {
            await hubConnection.Disconnect();
            if (UserState.Groups.Any())
            {
                // The clear is only queued, so it may run after SignOut; with no dispatcher queue,
                // the groups stay.
                App.MainWindow.DispatcherQueue?.TryEnqueue(() =>
                {
                    UserState.Groups.Clear();
                });
            }
            await signInService.SignOut();
            // Raised because sign-out changes IsSignedIn, which is part of the condition.
            OnPropertyChanged(nameof(CanConnectToHub));
        });
    }

    public UserState UserState { get; }

    public async Task GetPresentations(string groupId)
    {
        var presentations = await service.GetPresentationsAsync(groupId);
        // A data-enabled presentation that is archived is dropped, and so is an unarchived one
        // without data.
        presentations = presentations.Where(p => p.IsDataEnabled && !p.IsArchived);
        UserState.Presentations.Clear();
        UserState.Presentations.AddRange(presentations);
        // This is null when the filter leaves nothing, which makes CanConnectToHub false.
        UserState.SelectedPresentation = UserState.Presentations.FirstOrDefault();
        OnPropertyChanged(nameof(CanConnectToHub));
    }

    public void OnNavigatedFrom()
    {
        // Shared by the pages: it keeps listening when the Sign in page is left.
    }

    public void OnNavigatedTo(object parameter)
    {
    }

    private async void GetGroups()
    {
        if (!signInService.IsSignedIn)
        {
            return;
        }
        if (UserState.Groups.Any())
        {
            App.MainWindow.DispatcherQueue?.TryEnqueue(() =>
            {
                UserState.Groups.Clear();
            });
        }
        UserState.Groups.AddRange(await signInService.GetGroups());
        // This is null when the service returns no groups.
        UserState.SelectedGroup = UserState.Groups.FirstOrDefault();
    }
    private async void GetAvatar()
    {
        if (!signInService.IsSignedIn)
        {
            return;
        }
        UserState.Avatar = await signInService.GetAvatar();
    }

    private void Hub_IsConnectedChanged(object? sender, bool? e)
    {
        OnPropertyChanged(nameof(CanConnectToHub));
    }
    private void SignInService_IsSignedInChanged(object? sender, bool e)
    {
        // Copies the service's sign-in flag into the shared state.
        UserState.IsSignedIn = e;
    }
}
