// Stand-in for the SoldeNia cloud, which can't be had here: the SignalR data hub at /datahub and the
// presentations API (MAPI) answering GET groups/{groupId}/presentations from presentations.json.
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
app.MapHub<DataHub>("/datahub");
app.Run();

/// <summary>Passes each client's data line on to the other connected clients.</summary>
public class DataHub : Hub
{
    public Task SendData(int presentationId, string message)
        => Clients.Others.SendAsync("ReceiveData", presentationId, message);
}
