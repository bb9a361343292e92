/*
 * Drives the receive page. It shows text arriving from the SignalR receiving service and lets the
 * user open an output channel chosen by ReceiveCommSelectionService: up to three UDP senders, a
 * broadcast sender or a serial port. CanOutput is re-raised whenever the hub connection, a
 * sender's IP address or the UDP selection changes. The constructor's event subscriptions are
 * removed in OnNavigatedFrom, and IsOutputting records whether Connect or Disconnect ran last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using SoldeNia.DataRouting.WinUI.Core.Helpers;
using SoldeNia.DataRouting.WinUI.Contracts.ViewModels;
using SoldeNia.DataRouting.WinUI.Models;
using SoldeNia.DataRouting.WinUI.Services;

namespace SoldeNia.DataRouting.WinUI.ViewModels;
public class ReceiveViewModel : ObservableRecipient, INavigationAware
{
    private RelayCommand connectCmd;
    private RelayCommand disconnectCmd;
    private bool isOutputting;
    private bool isReceiving;

    public ObservableCollection<string> Messages { get; } = new ObservableCollection<string>();

    public ReceiveViewModel(SignalRReceivingService receivingService, IEnumerable<UDPSender> senders, ObservableSerial serial, ReceiveCommSelectionService receiveCommSelectionService, ObservableHub hub)
    {
        ReceivingService = receivingService;
        ReceivingService.DataReceived += ReceivingService_DataReceived;
        // Needs at least three senders, or the indexing throws; their order in the injected
        // sequence decides which one becomes Sender, Sender2 and Sender3.
        Sender = senders.ToArray()[0];
        Sender2 = senders.ToArray()[1];
        Sender3 = senders.ToArray()[2];
        Serial = serial;
        ReceiveCommSelectionService = receiveCommSelectionService;
        DataHub = hub;
        DataHub.IsConnectedChanged += Hub_IsConnectedChanged;
        // An unknown (null) hub state counts as not receiving.
        IsReceiving = DataHub.IsConnected ?? false;
        Sender.IPAddressChanged += Sender_IPAddressChanged;
        Sender2.IPAddressChanged += Sender_IPAddressChanged;
        Sender3.IPAddressChanged += Sender_IPAddressChanged;
        receiveCommSelectionService.IsUdpChanged += ReceiveCommSelectionService_IsUdpChanged;
    }

    /// <summary>
    /// False unless the hub is receiving. Broadcast mode is checked first and needs Sender's port
    /// within 1 to 65535. Plain UDP mode needs at least one sender with a parseable IP address, and
    /// serial mode needs a non-empty COM port name.
    /// </summary>
    public bool CanOutput
    {
        get
        {
            if (IsReceiving)
            {
                if (!ReceiveCommSelectionService.IsUdpBroadcast)
                {
                    if (!ReceiveCommSelectionService.IsUdp)
                    {
                        return !string.IsNullOrEmpty(Serial.ComPort);
                    }
                    else
                    {

                        return IPAddress.TryParse(Sender.IPAddress, out _)
                            || IPAddress.TryParse(Sender2.IPAddress, out _)
                            || IPAddress.TryParse(Sender3.IPAddress, out _);
                    }
                }
                else
                {
                    return Sender.Port > 0 && Sender.Port <= IPEndPoint.MaxPort;
                }
            }
            return false;
        }
    }

    public RelayCommand ConnectCmd
    {
        get => connectCmd ??= new RelayCommand(async () =>
        {
            if (ReceiveCommSelectionService.IsUdp)
            {
                // Only senders with a parseable address are connected, one after another; the
                // others are skipped without notice.
                if (!string.IsNullOrEmpty(Sender.IPAddress) && IPAddress.TryParse(Sender.IPAddress, out _))
                {
                    await Sender.ConnectAsync();
                }
                if (!string.IsNullOrEmpty(Sender2.IPAddress) && IPAddress.TryParse(Sender2.IPAddress, out _))
                {
                    await Sender2.ConnectAsync();
                }
                if (!string.IsNullOrEmpty(Sender3.IPAddress) && IPAddress.TryParse(Sender3.IPAddress, out _))
                {
                    await Sender3.ConnectAsync();
                }
            }
            else if (ReceiveCommSelectionService.IsUdpBroadcast)
            {
                // Broadcast mode overwrites Sender's address with the limited broadcast address
                // before connecting.
                Sender.IPAddress = "255.255.255.255";
                await Sender.ConnectAsync();
            }
            else
            {
                Serial.Open();
            }
            // Set once the selected channel's connect calls have returned.
            this.IsOutputting = true;
        });
    }
    public RelayCommand DisconnectCmd
    {
        get => disconnectCmd ??= new RelayCommand(async () =>
        {
            // All three senders are disconnected whatever their addresses.
            if (ReceiveCommSelectionService.IsUdp)
            {
                await Sender.DisconnectAsync();
                await Sender2.DisconnectAsync();
                await Sender3.DisconnectAsync();
            }
            else if (ReceiveCommSelectionService.IsUdpBroadcast)
            {
                await Sender.DisconnectAsync();
            }
            else
            {
                Serial.Close();
            }
            this.IsOutputting = false;
        });
    }

    public ObservableHub DataHub { get; }

    public bool IsOutputting
    {
        get => isOutputting;
        private set
        {
            SetProperty(ref isOutputting, value);
        }
    }

    public bool IsReceiving
    {
        get => isReceiving;
        private set
        {
            SetProperty(ref isReceiving, value);
        }
    }

    public ReceiveCommSelectionService ReceiveCommSelectionService { get; }
    public SignalRReceivingService ReceivingService { get; }
    public UDPSender Sender { get; }
    public UDPSender Sender2 { get; }
    public UDPSender Sender3 { get; }
    public ObservableSerial Serial { get; }

    public void OnNavigatedFrom()
    {
        this.ReceivingService.DataReceived -= ReceivingService_DataReceived;
        DataHub.IsConnectedChanged -= Hub_IsConnectedChanged;
        Sender.IPAddressChanged -= Sender_IPAddressChanged;
        Sender2.IPAddressChanged -= Sender_IPAddressChanged;
        Sender3.IPAddressChanged -= Sender_IPAddressChanged;
        ReceiveCommSelectionService.IsUdpChanged -= ReceiveCommSelectionService_IsUdpChanged;
    }

    public void OnNavigatedTo(object parameter)
    {
    }

    private void Hub_IsConnectedChanged(object? sender, bool? e)
    {
        // IsReceiving feeds CanOutput, so both are refreshed together.
        this.IsReceiving = e ?? false;
        OnPropertyChanged(nameof(CanOutput));
    }

    private void ReceiveCommSelectionService_IsUdpChanged(object? sender, bool e)
    {
        OnPropertyChanged(nameof(CanOutput));
    }

    private async void ReceivingService_DataReceived(object? sender, string e)
    {
        var data = e;
        // The payload is parsed as a JSON object of string values. A non-empty "Data" entry is
        // shown, otherwise the raw text; for example {"Data":"42"} shows 42.
        var obj = await Json.ToObjectAsync<Dictionary<string, string>>(e);
        if (obj.ContainsKey("Data"))
        {
            if (!string.IsNullOrEmpty(obj["Data"]))
            {
                data = obj["Data"];
            }
        }
        // The list is changed on the UI thread. Trimming stops at 300 before the add, so the list
        // holds at most 301 items; at 301 items, one is removed and one added, leaving 301.
        App.MainWindow.DispatcherQueue?.TryEnqueue(() =>
        {
            while (Messages.Count > 300)
            {
                Messages.RemoveAt(0);
            }
            Messages.Add(data);
        });
    }
    private void Sender_IPAddressChanged(object? sender, string e)
    {
        OnPropertyChanged(nameof(CanOutput));
    }
}
