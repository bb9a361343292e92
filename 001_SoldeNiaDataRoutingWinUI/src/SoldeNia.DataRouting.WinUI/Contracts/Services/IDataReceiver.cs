namespace SoldeNia.DataRouting.WinUI.Contracts.Services;

/// <summary>Raises each data line it receives.</summary>
public interface IDataReceiver
{
    event EventHandler<string>? DataReceived;
}
