// Stand-in for the maker's SoldeNia.Standard library, which can't be had here:
// the extensions that the project calls.
using System.Net;

namespace SoldeNia.Standard.Extensions;

public static class CollectionExtensions
{
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }
}

public static class StringExtensions
{
    public static bool TryParseIPAddress(this string value, out IPAddress? address)
        => IPAddress.TryParse(value.Trim(), out address);
}
