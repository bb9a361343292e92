/*
 * Round-trips a settings dictionary through FileService in a unique temporary folder. The value is
 * stored as a JSON string, so reading it back takes a second Json.ToObjectAsync. After Delete,
 * Read returns null.
 */
using SoldeNia.DataRouting.WinUI.Core.Helpers;
using SoldeNia.DataRouting.WinUI.Core.Services;
using Xunit;

namespace SoldeNia.Tests;

public class FileServiceTests
{
    [Fact]
    public async Task SavesSettingsAsJsonAndReadsThemBack()
    {
        var folder = Path.Combine(Path.GetTempPath(), "soldenia-settings-" + Guid.NewGuid());
        var service = new FileService();
        IDictionary<string, object> settings = new Dictionary<string, object> { ["AppBackgroundRequestedTheme"] = await Json.StringifyAsync("Dark") };

        service.Save(folder, "LocalSettings.json", settings);
        var read = service.Read<IDictionary<string, object>>(folder, "LocalSettings.json");
        service.Delete(folder, "LocalSettings.json");

        Assert.Equal("Dark", await Json.ToObjectAsync<string>((string)read!["AppBackgroundRequestedTheme"]));
        Assert.Null(service.Read<IDictionary<string, object>>(folder, "LocalSettings.json"));
        // A non-recursive delete is enough because the one file was already deleted.
        Directory.Delete(folder);
    }
}
