/*
 * Signs the user in with MSAL when an AzureAd ClientId is configured, and reads the user, groups
 * and photo from Microsoft Graph. The service is itself the Graph client's token provider: each
 * Graph request calls GetAuthorizationTokenAsync. That method tries only a silent token, and only
 * for graph.microsoft.com hosts. SignIn is the one path that may open interactive sign-in.
 * IsSignedIn changes are reported through IsSignedInChanged.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.UI.Xaml.Media.Imaging;

namespace SoldeNia.DataRouting.WinUI.Services;

/// <summary>
/// Microsoft sign-in through MSAL with the AzureAd settings (silent first, then interactive), and the user,
/// groups and photo through Microsoft Graph, which takes MSAL's token.
/// </summary>
public class SignInService : IAccessTokenProvider
{
    private readonly string[] scopes;
    private readonly IPublicClientApplication? client;
    private readonly GraphServiceClient graph;
    private bool isSignedIn;

    public SignInService(IConfiguration configuration)
    {
        var azureAd = configuration.GetSection("AzureAd");
        scopes = azureAd.GetSection("Scopes").Get<string[]>() ?? new[] { "User.Read" };
        // With no ClientId, client stays null: SignIn then succeeds without any token, and
        // AcquireTokenAsync always returns null.
        if (!string.IsNullOrEmpty(azureAd["ClientId"]))
        {
            client = PublicClientApplicationBuilder.Create(azureAd["ClientId"])
                .WithTenantId(azureAd["TenantId"] ?? "common")
                .WithRedirectUri("http://localhost")
                .Build();
        }
        // Passing this makes GetAuthorizationTokenAsync the source of every request's bearer
        // token. Graph:BaseUrl sets the address the client calls.
        graph = new GraphServiceClient(new BaseBearerTokenAuthenticationProvider(this), configuration["Graph:BaseUrl"]);
    }

    public event EventHandler<bool>? IsSignedInChanged;

    public bool IsSignedIn
    {
        get => isSignedIn;
        private set
        {
            // The event is raised only on a real change, so signing out twice notifies once.
            if (isSignedIn != value)
            {
                isSignedIn = value;
                IsSignedInChanged?.Invoke(this, value);
            }
        }
    }

    public AllowedHostsValidator AllowedHostsValidator { get; } = new(new[] { "graph.microsoft.com" });

    public async Task SignIn()
    {
        // Without a ClientId there is no MSAL: the stand-in cloud answers for Graph and asks for no token.
        IsSignedIn = client is null || await AcquireTokenAsync(interactive: true) is not null;
    }

    public async Task SignOut()
    {
        // Removing every cached account means later silent requests find no account and yield an
        // empty token until SignIn runs again.
        if (client is not null)
        {
            foreach (var account in await client.GetAccountsAsync())
            {
                await client.RemoveAsync(account);
            }
        }
        IsSignedIn = false;
    }

    public async Task<User?> GetUser()
        => await graph.Me.GetAsync(request => request.QueryParameters.Select = new[] { "displayName", "companyName", "mail" });

    public async Task<IEnumerable<Tuple<string, string>>> GetGroups()
    {
        var groups = await graph.Me.MemberOf.GraphGroup.GetAsync();
        // A null response or list gives an empty sequence. A group with no id or name gets an
        // empty string in that slot.
        return groups?.Value?.Select(group => Tuple.Create(group.Id ?? string.Empty, group.DisplayName ?? string.Empty)) ?? Enumerable.Empty<Tuple<string, string>>();
    }

    public async Task<BitmapImage?> GetAvatar()
    {
        try
        {
            await using var photo = await graph.Me.Photo.Content.GetAsync();
            if (photo is null)
            {
                return null;
            }
            // The photo is copied into a MemoryStream and rewound to position 0, so SetSourceAsync
            // reads it from the start.
            using var buffer = new MemoryStream();
            await photo.CopyToAsync(buffer);
            buffer.Position = 0;
            var avatar = new BitmapImage();
            await avatar.SetSourceAsync(buffer.AsRandomAccessStream());
            return avatar;
        }
        catch (ODataError)
        {
            // The user has no photo.
            return null;
        }
    }

    /// <summary>
    /// A host outside AllowedHostsValidator, or a failed silent acquisition, gets an empty string
    /// rather than an exception. Interactive sign-in never starts from here.
    /// </summary>
    public async Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object>? additionalAuthenticationContext = null, CancellationToken cancellationToken = default)
        => AllowedHostsValidator.IsUrlHostValid(uri) ? await AcquireTokenAsync(interactive: false) ?? string.Empty : string.Empty;

    private async Task<string?> AcquireTokenAsync(bool interactive)
    {
        if (client is null)
        {
            return null;
        }
        try
        {
            // Uses the first cached account. With none, account is null and the silent call throws
            // MsalUiRequiredException.
            var account = (await client.GetAccountsAsync()).FirstOrDefault();
            try
            {
                return (await client.AcquireTokenSilent(scopes, account).ExecuteAsync()).AccessToken;
            }
            catch (MsalUiRequiredException) when (interactive)
            {
                // Only interactive calls reach this fallback. For non-interactive calls the filter
                // lets MsalUiRequiredException pass to the outer catch, which returns null.
                return (await client.AcquireTokenInteractive(scopes).ExecuteAsync()).AccessToken;
            }
        }
        catch (MsalException)
        {
            // Cancelled, or no account signed in.
            return null;
        }
    }
}
