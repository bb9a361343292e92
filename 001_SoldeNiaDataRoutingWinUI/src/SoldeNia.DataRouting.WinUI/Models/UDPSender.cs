/*
 * Sends strings through a SubCUDP instance to a configured address and port. CommunicationData is
 * sent as its ToString text. Connection changes reported by the UDP object reach IsConnected
 * through the main window's dispatcher, so bindings update on the UI thread. IPAddressChanged
 * fires only when the address value actually changes.
 */
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNiaTools.Communicators;
using SoldeNiaTools.Communicators.DataTypes;
using SoldeNiaTools.Communicators.Interfaces;
using SoldeNiaTools.Models;

namespace SoldeNia.DataRouting.WinUI.Models;

public class UDPSender : ObservableRecipient, IDataReceiver, ISenderReceiver<CommunicationData>, IDataSender
{

    public UDPSender()
    {
        udp = new SubCUDP();
        udp.IsConnectedChanged += Udp_IsConnectedChanged;
    }
    public event EventHandler<string>? DataReceived;
    public event EventHandler<string>? IPAddressChanged;
    public string IPAddress
    {
        get => ipAddress;
        set
        {
            if (SetProperty(ref ipAddress, value))
            {
                IPAddressChanged?.Invoke(this, value);
            }
        }
    }
    public bool IsConnected { get => isConnected; private set => SetProperty(ref isConnected, value); }
    public int Port { get => port; set => SetProperty(ref port, value); }

    public async Task ConnectAsync()
    {
        // The address is parsed at call time, so an empty or malformed IPAddress throws
        // FormatException here instead of in the setter.
        await udp.ConnectAsync(new EthernetAddress(global::System.Net.IPAddress.Parse(IPAddress), port));
    }
    public async Task DisconnectAsync()
    {
        await udp.DisconnectAsync();
    }

    public Task SendAsync(string data)
    {
        // Sending does not check IsConnected, unlike the serial sender.
        return udp.SendAsync(data);
    }

    public Task SendAsync(CommunicationData data)
    {
        return SendAsync(data.ToString());
    }


    void Udp_IsConnectedChanged(object? sender, bool e)
    {
        App.MainWindow.DispatcherQueue?.TryEnqueue(() => IsConnected = e);
    }
    readonly SubCUDP udp;
    bool isConnected;
    string ipAddress = string.Empty;
    int port = 1000;
}
