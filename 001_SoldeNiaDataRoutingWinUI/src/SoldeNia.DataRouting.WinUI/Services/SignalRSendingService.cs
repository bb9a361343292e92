using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.DataLog;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Helpers;
using SoldeNia.DataRouting.WinUI.Models;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>Sends each line that the UDP listener or the serial port receives to the data hub, for the selected presentation.</summary>
public class SignalRSendingService : IDataSender
{
    private readonly HubConnection hub;
    private readonly UserState userState;

    /// <summary>
    /// These handlers are never removed in this class.
    /// </summary>
    public SignalRSendingService(HubConnection hub, UserState userState, UDPListener listener, ObservableSerial serial)
    {
        this.hub = hub;
        this.userState = userState;
        listener.DataReceived += Receiver_DataReceived;
        serial.DataReceived += Receiver_DataReceived;
    }

    public async Task SendAsync(string data)
    {
        // Lines are dropped, not queued, while the hub is not connected or no presentation is
        // selected.
        if (hub.State != HubConnectionState.Connected || userState.SelectedPresentation is not { } presentation)
        {
            return;
        }

        // The timestamp is local send time, not receive time.
        var message = await Json.StringifyAsync(new DataLog(DateTime.Now, data));
        await hub.SendAsync("SendData", presentation.Id, message);
    }

    /// <summary>
    /// async void: an exception escaping here would not reach a caller, so every failure is
    /// swallowed.
    /// </summary>
    private async void Receiver_DataReceived(object? sender, string e)
    {
        try
        {
            await SendAsync(e);
        }
        catch (Exception)
        {
            // The hub connection dropped: like a line that arrives while disconnected, this one is not sent.
        }
    }
}
