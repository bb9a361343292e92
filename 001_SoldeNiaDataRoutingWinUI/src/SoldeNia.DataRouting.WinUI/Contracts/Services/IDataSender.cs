namespace SoldeNia.DataRouting.WinUI.Contracts.Services;

/// <summary>Writes data lines out: to a UDP target, a serial port or the data hub.</summary>
public interface IDataSender
{
    /// <summary>
    /// Sends one data line.
    /// </summary>
    Task SendAsync(string data);
}
