using Microsoft.AspNetCore.SignalR.Client;
using SoldeNia.Core.DataLog;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Helpers;
using SoldeNia.DataRouting.WinUI.Models;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>
/// Takes the selected presentation's lines from the data hub, raises each one and, after <see cref="Delay"/>
/// milliseconds, writes it to the started outputs: the connected UDP senders, or the serial port when Serial is selected.
/// </summary>
public class SignalRReceivingService : IDataReceiver
{
    private readonly UserState userState;
    private readonly UDPSender[] senders;
    private readonly ObservableSerial serial;
    private readonly ReceiveCommSelectionService selection;

    public SignalRReceivingService(HubConnection hub, UserState userState, IEnumerable<UDPSender> senders, ObservableSerial serial, ReceiveCommSelectionService selection)
    {
        this.userState = userState;
        this.senders = senders.ToArray();
        this.serial = serial;
        this.selection = selection;
        hub.On<int, string>("ReceiveData", ReceiveDataAsync);
    }

    public event EventHandler<string>? DataReceived;

    public int Delay { get; set; }

    private async Task ReceiveDataAsync(int presentationId, string message)
    {
        if (presentationId != userState.SelectedPresentation?.Id)
        {
            return;
        }

        DataReceived?.Invoke(this, message);
        var line = (await Json.ToObjectAsync<DataLog>(message)).Data;
        await Task.Delay(Delay);

        IEnumerable<IDataSender> outputs = selection.IsSerial ? new[] { serial } : senders.Where(s => s.IsConnected);
        foreach (var output in outputs)
        {
            await output.SendAsync(line);
        }
    }
}
