using System.Net.Http.Json;
using SoldeNia.Standard.Models;

namespace SoldeNia.Core.Features.MAPI
{
    /// <summary>Client of the SoldeNia presentations API (MAPI); the HttpClient's BaseAddress is the API's base URL.</summary>
    public class MAPIService
    {
        private readonly HttpClient httpClient;

        public MAPIService(HttpClient httpClient)
        {
            this.httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        public async Task<IEnumerable<Presentation>> GetPresentationsAsync(string groupId)
        {
            var presentations = await httpClient.GetFromJsonAsync<List<Presentation>>($"groups/{Uri.EscapeDataString(groupId)}/presentations").ConfigureAwait(false);
            return presentations ?? new List<Presentation>();
        }
    }
}
