using Microsoft.Windows.ApplicationModel.Resources;

namespace SoldeNia.DataRouting.WinUI.Helpers;

public static class ResourceExtensions
{
    /// <summary>
    /// Gets the current localized string.
    /// </summary>
    /// <param name="resourceKey">The resource key.</param>
    /// <returns>Current localized string.</returns>
    public static string GetLocalized(this string resourceKey)
        => _resourceLoader.GetString(resourceKey);

    /// <summary>
    /// A single loader, created when the class is first used, serves every lookup.
    /// </summary>
    static readonly ResourceLoader _resourceLoader = new();
}
