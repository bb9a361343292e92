/*
 * Exposes a SerialPort as a bindable data source and sink. The constructor subscribes to the
 * port's DataReceived event and fills Ports with the current port names, preselecting the first.
 * Open applies BaudRate and ComPort to the port before opening it, and IsConnected records whether
 * that worked. Incoming text is read a line at a time and re-raised through this object's
 * DataReceived event. SendAsync writes a line only while connected.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO.Ports;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.Standard.Extensions;

namespace SoldeNia.DataRouting.WinUI.Models;

public class ObservableSerial : ObservableRecipient, IDataSender, IDataReceiver
{

    public ObservableSerial(SerialPort serial)
    {
        this.serial = serial;
        // This timeout bounds how long ReadLine in the receive handler waits for a newline before
        // it falls back.
        serial.ReadTimeout = 500;
        serial.DataReceived += Serial_DataReceived;

        RefreshPorts();
        // This writes the backing field directly, so no change notification or command refresh
        // happens during construction. With no ports present, the field is null.
        comPort = Ports.FirstOrDefault();
    }

    public event EventHandler<string>? DataReceived;
    public event EventHandler<bool?>? IsConnectedChanged;
    public IEnumerable<int> BaudRates { get; } = new[] { 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
    public int BaudRate
    {
        get => baudRate;
        set => SetProperty(ref baudRate, value);
    }
    public ObservableCollection<string> Ports { get; } = new();
    public string? ComPort
    {
        get => comPort;
        set
        {
            if (SetProperty(ref comPort, value))
            {
                ConnectCmd.NotifyCanExecuteChanged();
            }
        }
    }
    /// <summary>
    /// Connect is enabled only with a non-empty port name and while not connected. A null
    /// IsConnected counts as not connected. The ComPort and IsConnected setters refresh this.
    /// </summary>
    public RelayCommand ConnectCmd => connectCmd ??= new RelayCommand(Open, () => !string.IsNullOrEmpty(ComPort) && !(IsConnected ?? false));
    public RelayCommand DisconnectCmd => disconnectCmd ??= new RelayCommand(Close);
    public bool? IsConnected
    {
        get => isConnected;
        set
        {
            if (SetProperty(ref isConnected, value))
            {
                ConnectCmd.NotifyCanExecuteChanged();
                IsConnectedChanged?.Invoke(this, value);
            }
        }
    }
    public RelayCommand RefreshPortsCmd => refreshPortsCmd ??= new RelayCommand(RefreshPorts);
    public void Close()
    {
        serial.Close();
        IsConnected = false;
    }

    public void Open()
    {
        // Set the port's settings
        serial.BaudRate = BaudRate;
        serial.PortName = ComPort;

        try
        {
            // Any open failure, such as a busy or missing port, leaves IsConnected false instead
            // of propagating.
            serial.Open();
            IsConnected = true;
        }
        catch
        {
            IsConnected = false;
        }
    }

    public void RefreshPorts()
    {
        // Clearing first means each refresh lists only the names GetPortNames returns now.
        Ports.Clear();
        Ports.AddRange(SerialPort.GetPortNames());
    }

    public Task SendAsync(string data)
    {
        // Writes are silently dropped while IsConnected is false or null.
        if (!(IsConnected ?? false))
        {
            return Task.CompletedTask;
        }
        serial.WriteLine(data);
        return Task.CompletedTask;
    }

    private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        var data = string.Empty;
        try
        {
            try
            {
                // ReadLine blocks up to the 500 ms ReadTimeout. On timeout, whatever text is
                // already buffered is taken with ReadExisting instead.
                data = serial.ReadLine();
            }
            catch (TimeoutException)
            {
                data = serial.ReadExisting();
            }
            catch (OperationCanceledException)
            {
                data = string.Empty;
            }
        }
        catch (Exception error)
        {
            // Any other read error is written to the Windows event log, and subscribers receive
            // nothing for this event.
            try
            {
                EventLog.WriteEntry("SoldeNia.ObservableSerial", error.Message, EventLogEntryType.Error);
            }
            catch (Exception)
            {
                // The event source is not registered, and registering it needs administrator rights.
            }
            return;
        }

        // SerialPort raises DataReceived on a secondary thread, so subscribers run off the UI
        // thread and may receive an empty string.
        DataReceived?.Invoke(this, data);
    }

    int baudRate = 9600;
    string? comPort;
    bool? isConnected = false;
    readonly SerialPort serial;
    RelayCommand? connectCmd;
    RelayCommand? disconnectCmd;
    RelayCommand? refreshPortsCmd;
}
