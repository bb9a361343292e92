// Stand-in for the maker's SoldeNiaTools library, which can't be had here:
// a UDP communicator that sends and receives UTF-8 datagrams.
using System.Net;
using System.Net.Sockets;
using System.Text;
using SoldeNiaTools.Models;

namespace SoldeNiaTools.Communicators;

public class SubCUDP
{
    UdpClient? client;
    IPEndPoint? target;
    CancellationTokenSource? receiving;

    public event EventHandler<string>? DataReceived;
    public event EventHandler<bool>? IsConnectedChanged;

    public int ListeningPort { get; set; }

    /// <summary>Listens on <see cref="ListeningPort"/> on all local addresses.</summary>
    public Task ConnectAsync()
    {
        Open(new UdpClient(ListeningPort), null, listen: true);
        return Task.CompletedTask;
    }

    /// <summary>Makes <paramref name="address"/> the target of <see cref="SendAsync"/>; a broadcast address is listened on as well.</summary>
    public Task ConnectAsync(EthernetAddress address)
    {
        var endPoint = new IPEndPoint(address.Address, address.Port);
        if (!address.Address.Equals(IPAddress.Broadcast))
        {
            Open(new UdpClient(), endPoint, listen: false);
            return Task.CompletedTask;
        }

        var udp = new UdpClient { EnableBroadcast = true };
        udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        udp.Client.Bind(new IPEndPoint(IPAddress.Any, address.Port));
        Open(udp, endPoint, listen: true);
        return Task.CompletedTask;
    }

    public Task DisconnectAsync()
    {
        if (client is not null)
        {
            receiving?.Cancel();
            client.Dispose();
            client = null;
            IsConnectedChanged?.Invoke(this, false);
        }
        return Task.CompletedTask;
    }

    public async Task SendAsync(string data)
    {
        if (client is null || target is null)
        {
            throw new InvalidOperationException("Connect to a target before sending.");
        }
        var bytes = Encoding.UTF8.GetBytes(data);
        await client.SendAsync(bytes, bytes.Length, target);
    }

    void Open(UdpClient udp, IPEndPoint? endPoint, bool listen)
    {
        DisconnectAsync();
        client = udp;
        target = endPoint;
        receiving = new CancellationTokenSource();
        if (listen)
        {
            _ = ReceiveAsync(udp, receiving.Token);
        }
        IsConnectedChanged?.Invoke(this, true);
    }

    async Task ReceiveAsync(UdpClient udp, CancellationToken token)
    {
        try
        {
            while (!token.IsCancellationRequested)
            {
                var result = await udp.ReceiveAsync(token);
                DataReceived?.Invoke(this, Encoding.UTF8.GetString(result.Buffer));
            }
        }
        catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException or SocketException)
        {
        }
    }
}
