/*
 * Listens for UDP data through a SubCUDP instance and relays each received string through its own
 * DataReceived event, keeping the inner sender as the event source. StartListeningAsync listens on
 * Port alone when IPAddress is empty; otherwise it connects to the parsed address and port.
 * StopListeningAsync disconnects. Connection changes reported by the UDP object are queued onto
 * the main window's dispatcher before IsConnected updates and IsConnectedChanged is raised.
 */
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.Standard.Extensions;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Models;

namespace SoldeNia.DataRouting.WinUI.Models;

public class UDPListener : ObservableRecipient, IDataReceiver
{

    public UDPListener()
    {
        udp = new SubCUDP();
        udp.IsConnectedChanged += Udp_IsConnectedChanged;
        udp.DataReceived += (s, e) => DataReceived?.Invoke(s, e);
    }

    public event EventHandler<string>? DataReceived;
    public event EventHandler<bool?>? IsConnectedChanged;
    public bool? IsConnected
    {
        get => isConnected;
        private set
        {
            if (SetProperty(ref isConnected, value))
            {
                IsConnectedChanged?.Invoke(this, value);
            }
        }
    }
    public int Port
    {
        get => port;
        set => SetProperty(ref port, value);
    }
    public string IPAddress { get => ip; set => SetProperty(ref ip, value); }

    public async Task StartListeningAsync()
    {
        if (string.IsNullOrEmpty(ip))
        {
            udp.ListeningPort = Port;
            await udp.ConnectAsync();
        }
        else if (IPAddress.TryParseIPAddress(out IPAddress? address))
        {
            await udp.ConnectAsync(new EthernetAddress(address!, Port));
        }
        else
        {
            throw new ArgumentException("Please enter a valid IP Address");
        }
    }
    public async Task StopListeningAsync()
    {
        await udp.DisconnectAsync();
    }


    void Udp_IsConnectedChanged(object? sender, bool e)
    {
        // When the dispatcher queue is null, the state change is not applied at all.
        App.MainWindow.DispatcherQueue?.TryEnqueue(() => IsConnected = e);
    }
    readonly SubCUDP udp;
    bool? isConnected = false;
    int port = 6677;
    string ip = string.Empty;
}
