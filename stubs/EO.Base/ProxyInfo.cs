// Stand-in for EO.Base's proxy types (a commercial browser library that no registry serves):
// only the members RenriRix calls, holding a proxy's protocol, address, port and credentials.
namespace EO.Base
{
    public enum ProxyType { HTTP, HTTPS, Socks4, Socks4A, Socks5 }

    public class ProxyInfo
    {
        public ProxyInfo(ProxyType type, string hostName, int port)
        {
            Type = type;
            HostName = hostName;
            Port = port;
        }

        public ProxyInfo(ProxyType type, string hostName, int port, string userName, string password) : this(type, hostName, port)
        {
            UserName = userName;
            Password = password;
        }

        public ProxyType Type { get; }
        public string HostName { get; }
        public int Port { get; }
        public string UserName { get; }
        public string Password { get; }
    }
}
