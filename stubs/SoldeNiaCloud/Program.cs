// Stand-in for the SoldeNia cloud, which can't be had here: the SignalR data hub at /datahub and the
// presentations API (MAPI) answering GET groups/{groupId}/presentations from presentations.json.
// It stands in for Microsoft Graph too, under /v1.0: the signed-in user, its groups (the group ids of
// presentations.json) and no photo.
// Start: dotnet run --project stubs/SoldeNiaCloud --urls http://127.0.0.1:5000
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using SoldeNia.Standard.Models;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
var app = builder.Build();

var presentations = JsonSerializer.Deserialize<List<Presentation>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "presentations.json")), JsonSerializerOptions.Web)!;

app.MapGet("/groups/{groupId}/presentations", (string groupId) => presentations.Where(p => p.GroupId == groupId));
app.MapGet("/v1.0/me", () => new { displayName = "SoldeNia User", companyName = "SoldeNia", mail = "user@soldenia.example" });
app.MapGet("/v1.0/me/memberOf/graph.group", () => new
{
    value = presentations.Select(p => p.GroupId).Distinct().Select(id => new { id, displayName = id })
});
app.MapGet("/v1.0/me/photo/$value", () => Results.NotFound(new { error = new { code = "ImageNotFound", message = "The user has no photo." } }));
app.MapHub<DataHub>("/datahub");
app.Run();

/// <summary>Passes each client's data line on to the other connected clients.</summary>
public class DataHub : Hub
{
    public Task SendData(int presentationId, string message)
        => Clients.Others.SendAsync("ReceiveData", presentationId, message);
}
