// Logs a few data lines with SoldeNia.Core's FileLoggingService, then reads the file back with DataLog.TryParse.
using SoldeNia.Core.DataLog;
using SoldeNia.Core.Services;

var file = new FileInfo(Path.Combine(Path.GetTempPath(), "soldenia-example", "data.csv"));
file.Directory?.Create();
file.Delete();

await using (var logger = new FileLoggingService(file))
{
    await logger.LogAsync("$GPGGA,123519,4807.038,N,01131.000,E");
    await logger.LogAsync("speed,42.5");
    await logger.LogAsync("lap,3");
}

foreach (var line in File.ReadLines(file.FullName))
{
    if (DataLog.TryParse(line, out var record))
    {
        Console.WriteLine($"{record!.Timestamp:HH:mm:ss.fff}  {record.Data}");
    }
}
