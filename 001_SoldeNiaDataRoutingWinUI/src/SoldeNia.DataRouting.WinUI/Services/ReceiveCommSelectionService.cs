using CommunityToolkit.Mvvm.ComponentModel;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>Where the Receive page writes its lines: UDP targets, UDP broadcast or serial.</summary>
public class ReceiveCommSelectionService : ObservableRecipient
{
    /// <summary>Raised with <see cref="IsUdp"/> whenever the selection changes.</summary>
    public event EventHandler<bool>? IsUdpChanged;

    public bool IsUdp { get => isUdp; set => Select(ref isUdp, value); }
    public bool IsUdpBroadcast { get => isUdpBroadcast; set => Select(ref isUdpBroadcast, value); }
    public bool IsSerial { get => isSerial; set => Select(ref isSerial, value); }

    void Select(ref bool field, bool value)
    {
        if (SetProperty(ref field, value))
        {
            IsUdpChanged?.Invoke(this, IsUdp);
        }
    }

    bool isUdp = true;
    bool isUdpBroadcast;
    bool isSerial;
}
