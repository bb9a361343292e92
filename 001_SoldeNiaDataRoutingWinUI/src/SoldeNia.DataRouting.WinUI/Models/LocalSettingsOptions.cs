/*
 * Bound in App from the LocalSettingsOptions configuration section; both values may be null.
 */
namespace SoldeNia.DataRouting.WinUI.Models;

public class LocalSettingsOptions
{
    public string? ApplicationDataFolder { get; set; }

    public string? LocalSettingsFile { get; set; }
}
