// Stand-in for the maker's SoldeNia.WPF.Infrastructure library, which can't be had here:
// the logging contract that SoldeNia.Core's FileLoggingService implements.
namespace SoldeNia.WPF.Infrastructure.Logging;

public interface ILogger
{
    Task LogAsync(string data);
}
