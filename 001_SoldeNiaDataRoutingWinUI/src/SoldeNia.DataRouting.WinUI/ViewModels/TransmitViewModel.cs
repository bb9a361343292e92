/*
 * Drives the transmit page. It opens a UDP listener on a specified address, with the address
 * cleared, or on broadcast, or else opens a serial port, as chosen in
 * TransmitCommSelectionService. Each received line goes into a capped list and, optionally, into a
 * per-day CSV file in LogFolder. CanSelect is true only while neither input is connected, and
 * CanTransmit also needs a sign-in. Both are re-raised on connection or sign-in changes, and the
 * constructor's subscriptions are released in OnNavigatedFrom.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using SoldeNia.DataRouting.WinUI.Contracts.ViewModels;
using SoldeNia.DataRouting.WinUI.Models;
using SoldeNia.DataRouting.WinUI.Services;

namespace SoldeNia.DataRouting.WinUI.ViewModels;

public class TransmitViewModel : ObservableRecipient, INavigationAware
{
    private readonly SignInService signInService;
    private RelayCommand connectCmd;
    private string data;
    private RelayCommand disconnectCmd;
    private bool logToFile;

    public ObservableCollection<string> Messages { get; } = new ObservableCollection<string>();

    public TransmitViewModel(UDPListener udpReceiver, SignalRSendingService transmitter, ObservableSerial serial, ObservableHub dataHub, TransmitCommSelectionService transmitCommSelectionService, SignInService signInService)
    {
        UDPReceiver = udpReceiver;
        SerialReceiver = serial;
        Transmitter = transmitter;
        DataHub = dataHub;
        TransmitCommSelectionService = transmitCommSelectionService;
        this.signInService = signInService;
        UDPReceiver.DataReceived += Receiver_DataReceived;
        SerialReceiver.DataReceived += Receiver_DataReceived;
        UDPReceiver.IsConnectedChanged += Serial_IsConnectedChanged;
        SerialReceiver.IsConnectedChanged += Serial_IsConnectedChanged;
        signInService.IsSignedInChanged += SignInService_IsSignedInChanged;
    }

    /// <summary>
    /// Both inputs must report exactly false; any other state disables selection.
    /// </summary>
    public bool CanSelect => SerialReceiver.IsConnected == false && UDPReceiver.IsConnected == false;

    public bool CanTransmit => !CanSelect && signInService.IsSignedIn;

    public RelayCommand ConnectCmd
    {
        get => connectCmd ??= new RelayCommand(async () =>
        {
            if (TransmitCommSelectionService.IsUdp)
            {
                if (!TransmitCommSelectionService.IsSpecifiedAddress)
                {
                    // Without a specified address the listener's address is cleared before it
                    // starts.
                    UDPReceiver.IPAddress = string.Empty;
                }
                await UDPReceiver.StartListeningAsync();
            }
            else if (TransmitCommSelectionService.IsUdpBroadcast)
            {
                UDPReceiver.IPAddress = "255.255.255.255";
                await UDPReceiver.StartListeningAsync();
            }
            else
            {
                SerialReceiver.Open();
            }
        });
    }

    public string Data
    {
        get => data;
        private set
        {
            SetProperty(ref data, value);
        }
    }

    public ObservableHub DataHub { get; }

    public RelayCommand DisconnectCmd
    {
        get => disconnectCmd ??= new RelayCommand(async () =>
        {
            // Both UDP modes use the same listener, so one stop call covers them.
            if (TransmitCommSelectionService.IsUdp || TransmitCommSelectionService.IsUdpBroadcast)
            {
                await UDPReceiver.StopListeningAsync();
            }
            else
            {
                SerialReceiver.Close();
            }
        });
    }

    public DirectoryInfo LogFolder { get; set; }

    public bool LogToFile
    {
        get => logToFile;
        set
        {
            SetProperty(ref logToFile, value);
        }
    }

    public ObservableSerial SerialReceiver { get; }
    public TransmitCommSelectionService TransmitCommSelectionService { get; }
    public SignalRSendingService Transmitter { get; }
    public UDPListener UDPReceiver { get; }

    public void OnNavigatedFrom()
    {
        this.UDPReceiver.DataReceived -= Receiver_DataReceived;
        this.SerialReceiver.DataReceived -= Receiver_DataReceived;
        UDPReceiver.IsConnectedChanged -= Serial_IsConnectedChanged;
        SerialReceiver.IsConnectedChanged -= Serial_IsConnectedChanged;
        signInService.IsSignedInChanged -= SignInService_IsSignedInChanged;
    }

    public void OnNavigatedTo(object parameter)
    {
    }

    private void Receiver_DataReceived(object? sender, string e)
    {
        App.MainWindow.DispatcherQueue?.TryEnqueue(() =>
        {
            // Trimming keeps the list at most 301 items, and any error from removal is ignored.
            while (Messages.Count > 300)
            {
                try
                {
                    Messages.RemoveAt(0);
                }
                catch { }
            }
            Messages.Add(e);
        });
        // Logging runs on the event's thread, not the dispatcher. It is skipped when LogFolder is
        // null or missing. Each message is appended as one line to a file named by the local date
        // in yyyy-MM-dd.csv form, so a new file starts each day, and write errors are ignored.
        if (LogToFile)
        {
            if (LogFolder is not null)
            {
                if (LogFolder.Exists)
                {
                    try
                    {
                        var fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".csv";
                        using StreamWriter file = File.AppendText(Path.Combine(LogFolder.FullName, fileName));
                        file.WriteLine(e);
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Shared by UDP and serial connection changes; CanTransmit depends on CanSelect, so both are
    /// raised.
    /// </summary>
    private void Serial_IsConnectedChanged(object? sender, bool? e)
    {
        OnPropertyChanged(nameof(CanSelect));
        OnPropertyChanged(nameof(CanTransmit));
    }

    private void SignInService_IsSignedInChanged(object? sender, bool e)
    {
        OnPropertyChanged(nameof(CanTransmit));
    }
}
