/*
 * Converts objects to and from JSON text with Newtonsoft.Json, each conversion on a thread-pool
 * thread through Task.Run so callers can await it.
 */
using Newtonsoft.Json;

namespace SoldeNia.DataRouting.WinUI.Core.Helpers;

public static class Json
{
    public static async Task<T> ToObjectAsync<T>(string value)
    {
        return await Task.Run(() => JsonConvert.DeserializeObject<T>(value)!);
    }

    public static async Task<string> StringifyAsync(object value)
    {
        return await Task.Run(() => JsonConvert.SerializeObject(value));
    }
}
