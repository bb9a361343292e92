/*
 * Checks DataLog and OperationRecord parsing and the UTC storage of PresentationPass expiry.
 */
using SoldeNia.Core.DataLog;
using SoldeNia.Core.Models;
using SoldeNia.Core.OperationsLog;
using Xunit;

namespace SoldeNia.Tests;

public class RecordTests
{
    [Fact]
    public void DataLogReadsTheCompactTimestampForm()
    {
        // The timestamp runs hours, minutes and seconds together: 052251.706 is 05:22:51.706.
        // Everything after the first comma, commas included, is the data.
        Assert.True(DataLog.TryParse("2025-01-17 052251.706,$GPRMC,1", out var record));

        Assert.Equal(new DateTime(2025, 1, 17, 5, 22, 51, 706), record!.Timestamp);
        Assert.Equal("$GPRMC,1", record.Data);
    }

    [Fact]
    public void DataLogRefusesABadTimestamp()
    {
        Assert.False(DataLog.TryParse("yesterday,data", out var record));
        Assert.Null(record);
    }

    [Fact]
    public void OperationRecordReadsItsFourFields()
    {
        // Round-trips through ToString, so the test holds for any separator that TryParse reads
        // back. The data keeps its own comma.
        Assert.True(OperationRecord.TryParse(new OperationRecord(new DateTime(2025, 1, 17, 5, 22, 51), "DataHub", "Sent", "$GPRMC,42").ToString(), out var record));

        Assert.Equal(new DateTime(2025, 1, 17, 5, 22, 51), record!.Timestamp);
        Assert.Equal(("DataHub", "Sent", "$GPRMC,42"), (record.Service, record.Description, record.Data));
    }

    [Fact]
    public void OperationRecordRefusesABadTimestamp()
    {
        Assert.False(OperationRecord.TryParse("soon,DataHub,Connected,42", out var record));
        Assert.Null(record);
    }

    [Fact]
    public void PresentationPassKeepsExpiryInUniversalTime()
    {
        // ExpiryLocal is stored as UTC in Expiry and converted back on read.
        var local = new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Local);
        var pass = new PresentationPass { ExpiryLocal = local };

        Assert.Equal(local.ToUniversalTime(), pass.Expiry);
        Assert.Equal(DateTimeKind.Utc, pass.Expiry!.Value.Kind);
        Assert.Equal(local, pass.ExpiryLocal);
    }
}
