/*
 * Stores settings as JSON strings keyed by name. Packaged (MSIX) runs use the Windows
 * ApplicationData local settings container. Other runs use a dictionary that is loaded once from a
 * JSON file under the user's local application data folder and rewritten in full on each save.
 * Values are serialized on write and deserialized to the requested type on read, and a missing key
 * yields default(T).
 */
using Microsoft.Extensions.Options;
using SoldeNia.DataRouting.WinUI.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Contracts.Services;
using SoldeNia.DataRouting.WinUI.Core.Helpers;
using SoldeNia.DataRouting.WinUI.Helpers;
using SoldeNia.DataRouting.WinUI.Models;

using Windows.Storage;

namespace SoldeNia.DataRouting.WinUI.Services;

public class LocalSettingsService : ILocalSettingsService
{
    private const string _defaultApplicationDataFolder = "SoldeNia.DataRouting.WinUI/ApplicationData";
    private const string _defaultLocalSettingsFile = "LocalSettings.json";

    private readonly IFileService _fileService;
    private readonly LocalSettingsOptions _options;

    private readonly string _localApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
    private readonly string _applicationDataFolder;
    private readonly string _localsettingsFile;

    private IDictionary<string, object> _settings;

    private bool _isInitialized;

    public LocalSettingsService(IFileService fileService, IOptions<LocalSettingsOptions> options)
    {
        _fileService = fileService;
        _options = options.Value;

        // Both the folder and the file name come from options and fall back to the constants when
        // null; the folder is always rooted under local application data.
        _applicationDataFolder = Path.Combine(_localApplicationData, _options.ApplicationDataFolder ?? _defaultApplicationDataFolder);
        _localsettingsFile = _options.LocalSettingsFile ?? _defaultLocalSettingsFile;

        _settings = new Dictionary<string, object>();
    }

    private async Task InitializeAsync()
    {
        if (!_isInitialized)
        {
            // The file is read on a thread-pool thread and only once. A null result becomes an
            // empty dictionary, so later lookups and saves still have a target.
            _settings = await Task.Run(() => _fileService.Read<IDictionary<string, object>>(_applicationDataFolder, _localsettingsFile)) ?? new Dictionary<string, object>();

            _isInitialized = true;
        }
    }

    public async Task<T?> ReadSettingAsync<T>(string key)
    {
        if (RuntimeHelper.IsMSIX)
        {
            if (ApplicationData.Current.LocalSettings.Values.TryGetValue(key, out var obj))
            {
                // Stored values are cast to string before parsing, so a non-string entry throws
                // here.
                return await Json.ToObjectAsync<T>((string)obj);
            }
        }
        else
        {
            await InitializeAsync();
            if (_settings != null && _settings.TryGetValue(key, out var obj))
            {
                return await Json.ToObjectAsync<T>((string)obj);
            }
        }

        return default;
    }

    public async Task SaveSettingAsync<T>(string key, T value)
    {
        if (RuntimeHelper.IsMSIX)
        {
            ApplicationData.Current.LocalSettings.Values[key] = await Json.StringifyAsync(value!);
        }
        else
        {
            await InitializeAsync();

            _settings[key] = await Json.StringifyAsync(value!);

            // The whole dictionary is written back on every save, not just the changed key.
            await Task.Run(() => _fileService.Save(_applicationDataFolder, _localsettingsFile, _settings));
        }
    }
}
