/*
 * Wraps a SignalR HubConnection as a bindable object with connect and disconnect commands.
 * IsConnected has three states: false when idle, null while StartAsync or StopAsync runs, and
 * afterwards true or false taken from the connection's State. Each change raises
 * IsConnectedChanged. Connect swallows start failures, so the state settles back to false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.AspNetCore.SignalR.Client;

namespace SoldeNia.DataRouting.WinUI.Models;

public class ObservableHub : ObservableRecipient
{
    public ObservableHub(HubConnection hub)
    {
        hubConnection = hub;
    }

    public event EventHandler<bool?>? IsConnectedChanged;
    public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(async () => await Connect());
    public RelayCommand DisconnectCmd => disconnectCmd ??= new RelayCommand(async () => await Disconnect());
    public bool? IsConnected
    {
        get => isHubConnected;
        set
        {
            if (SetProperty(ref isHubConnected, value))
            {
                IsConnectedChanged?.Invoke(this, value);
            }
        }
    }

    public bool IsHubConnectionChanging { get => isHubConnectionChanging; set => SetProperty(ref isHubConnectionChanging, value); }

    public async Task Connect()
    {
        // Only an established connection short-circuits. A call made while IsConnected is null,
        // during another transition, still proceeds.
        if (IsConnected == true)
        {
            return;
        }

        IsConnected = null;
        try
        {
            await hubConnection.StartAsync();
        }
        catch (Exception)
        {
            // The hub could not be reached: the connection stays disconnected.
        }
        IsConnected = hubConnection.State == HubConnectionState.Connected;
    }
    public async Task Disconnect()
    {
        // Disconnect runs only from the true state, so calls made while idle or mid-transition are
        // ignored.
        if (IsConnected != true)
        {
            return;
        }

        IsConnected = null;
        await hubConnection.StopAsync();
        IsConnected = hubConnection.State == HubConnectionState.Connected;
    }


    readonly HubConnection hubConnection;
    RelayCommand? connectCmd;
    RelayCommand? disconnectCmd;
    bool? isHubConnected = false;
    bool isHubConnectionChanging;
}
