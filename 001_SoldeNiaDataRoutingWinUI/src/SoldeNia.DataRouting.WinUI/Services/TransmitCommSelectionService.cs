using CommunityToolkit.Mvvm.ComponentModel;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>What the Transmit page takes its lines from: UDP (on a port, or from a specified address), UDP broadcast or serial.</summary>
public class TransmitCommSelectionService : ObservableRecipient
{
    public bool IsUdp { get => isUdp; set => SetProperty(ref isUdp, value); }
    public bool IsUdpBroadcast { get => isUdpBroadcast; set => SetProperty(ref isUdpBroadcast, value); }
    public bool IsSerial { get => isSerial; set => SetProperty(ref isSerial, value); }
    public bool IsSpecifiedAddress { get => isSpecifiedAddress; set => SetProperty(ref isSpecifiedAddress, value); }

    bool isUdp = true;
    bool isUdpBroadcast;
    bool isSerial;
    bool isSpecifiedAddress;
}
