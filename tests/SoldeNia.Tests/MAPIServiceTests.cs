/*
 * Runs MAPIService over a fake HttpMessageHandler that records the request URI and answers every
 * request with fixed JSON. It checks the path built from the group id and that each camelCase
 * field lands on Presentation.
 */
using System.Net;
using System.Text;
using SoldeNia.Core.Features.MAPI;
using Xunit;

namespace SoldeNia.Tests;

public class MAPIServiceTests
{
    sealed class FakeHandler(string answer) : HttpMessageHandler
    {
        public Uri? Asked { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Asked = request.RequestUri;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer, Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task AsksTheGroupsPathAndReadsItsPresentations()
    {
        var handler = new FakeHandler("""[{"id":7,"name":"Keynote","groupId":"g-1","isDataEnabled":true,"isArchived":false}]""");
        var service = new MAPIService(new HttpClient(handler) { BaseAddress = new Uri("http://127.0.0.1:5000/") });

        var presentation = Assert.Single(await service.GetPresentationsAsync("g-1"));

        // The group id appears unchanged because "g-1" has no character that EscapeDataString
        // alters.
        Assert.Equal("http://127.0.0.1:5000/groups/g-1/presentations", handler.Asked!.ToString());
        Assert.Equal((7, "Keynote", "g-1", true, false), (presentation.Id, presentation.Name, presentation.GroupId, presentation.IsDataEnabled, presentation.IsArchived));
    }
}
