/*
 * Checks FileLoggingService against a data.csv in a fresh temporary folder that Dispose deletes.
 * The tests cover timestamped lines that DataLog.TryParse reads back, raw lines when stamping is
 * off, rolling past ten megabytes into at most three numbered archives, and
 * ObjectDisposedException after disposal.
 */
using SoldeNia.Core.DataLog;
using SoldeNia.Core.Services;
using Xunit;

namespace SoldeNia.Tests;

public class FileLoggingServiceTests : IDisposable
{
    readonly DirectoryInfo folder = Directory.CreateTempSubdirectory("soldenia-log-");

    public void Dispose() => folder.Delete(recursive: true);

    FileInfo LogFile => new(Path.Combine(folder.FullName, "data.csv"));

    [Fact]
    public async Task LogsTimestampedLinesThatDataLogReadsBack()
    {
        // The bounds are widened by a second on each side, so a stamp written at any moment of the
        // run passes.
        var before = DateTime.Now.AddSeconds(-1);
        await using (var logger = new FileLoggingService(LogFile))
        {
            await logger.LogAsync("$GPGGA,1,2");
            await logger.LogAsync("second");
        }

        // A line that fails to parse is thrown as the failure message, which shows the line
        // itself.
        var records = File.ReadAllLines(LogFile.FullName)
            .Select(line => DataLog.TryParse(line, out var record) ? record! : throw new Xunit.Sdk.XunitException(line))
            .ToList();

        Assert.Equal(new[] { "$GPGGA,1,2", "second" }, records.Select(r => r.Data));
        Assert.All(records, r => Assert.InRange(r.Timestamp, before, DateTime.Now.AddSeconds(1)));
    }

    [Fact]
    public async Task WritesTheRawLineWhenToldNotToStampIt()
    {
        using var logger = new FileLoggingService(LogFile, addTimeStamp: false);
        await logger.LogAsync("raw,line");

        Assert.Equal(new[] { "raw,line" }, File.ReadAllLines(LogFile.FullName));
    }

    [Fact]
    public async Task RollsToThreeArchivesPastTenMegabytesAndKeepsNoMore()
    {
        using var logger = new FileLoggingService(LogFile, addTimeStamp: false);
        // Each pass makes the live file exactly 10 × 1024 × 1024 bytes, headed by "generation" and
        // its digit, then logs once. The asserts show that each roll moves data.csv to data.1.csv
        // and shifts older archives up. After four passes generations 3, 2 and 1 sit in data.1 to
        // data.3 and generation 0 is gone.
        for (var generation = 0; generation < 4; generation++)
        {
            using (var stream = new FileStream(LogFile.FullName, FileMode.Create))
            {
                stream.Write("generation"u8.ToArray().Append((byte)('0' + generation)).ToArray());
                stream.SetLength(10 * 1024 * 1024);
            }
            await logger.LogAsync("newest");
        }

        // Eleven characters is "generation" plus its one digit.
        string Head(string name) => new(File.ReadAllText(Path.Combine(folder.FullName, name)).Take(11).ToArray());
        Assert.Equal("newest" + Environment.NewLine, File.ReadAllText(LogFile.FullName));
        Assert.Equal("generation3", Head("data.1.csv"));
        Assert.Equal("generation2", Head("data.2.csv"));
        Assert.Equal("generation1", Head("data.3.csv"));
        Assert.False(File.Exists(Path.Combine(folder.FullName, "data.4.csv")));
    }

    [Fact]
    public async Task RefusesUseAfterDispose()
    {
        // Disposed by hand rather than with using, so LogAsync can still be called afterwards.
        var logger = new FileLoggingService(LogFile);
        logger.Dispose();

        await Assert.ThrowsAsync<ObjectDisposedException>(() => logger.LogAsync("late"));
    }
}
