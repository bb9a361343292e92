// Stand-in for the maker's SoldeNiaTools library, which can't be had here:
// the address, data and sender types that the project names.
using System.Net;

namespace SoldeNiaTools.Models
{
    public class EthernetAddress
    {
        public EthernetAddress(IPAddress address, int port)
        {
            Address = address;
            Port = port;
        }

        public IPAddress Address { get; }
        public int Port { get; }
    }
}

namespace SoldeNiaTools.Communicators.DataTypes
{
    public class CommunicationData
    {
        public CommunicationData(string data) => Data = data;

        public string Data { get; }

        public override string ToString() => Data;
    }
}

namespace SoldeNiaTools.Communicators.Interfaces
{
    public interface ISenderReceiver<T>
    {
        event EventHandler<string>? DataReceived;
        Task SendAsync(T data);
    }
}
