// Stand-in for the Dmtp framework, which cannot be had here: hosts and the config clients and
// services are set up with.
using System.Net;
using TouchSocket.Sockets;

namespace TouchSocket.Sockets
{
    /// <summary>
    /// "host:port", or a port alone on every address.
    /// </summary>
    public class IPHost
    {
        public IPHost(string host)
        {
            var index = host.LastIndexOf(':');
            this.Host = index < 0 ? IPAddress.Any.ToString() : host.Substring(0, index);
            this.Port = int.Parse(index < 0 ? host : host.Substring(index + 1));
        }

        public IPHost(int port) : this(port.ToString())
        {
        }

        public string Host { get; }

        public int Port { get; }

        public IPEndPoint EndPoint => new(IPAddress.TryParse(this.Host, out var address) ? address : Dns.GetHostAddresses(this.Host).First(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork), this.Port);

        public static implicit operator IPHost(string host) => new(host);

        public static implicit operator IPHost(int port) => new(port);

        public override string ToString() => $"{this.Host}:{this.Port}";
    }
}

namespace TouchSocket.Core
{
    public class TouchSocketConfig
    {
        private Action<IRegistrator> m_configureContainer;
        private Action<IPluginManager> m_configurePlugins;

        public IPHost[] ListenIPHosts { get; private set; }

        public IPHost BindIPHost { get; private set; }

        public IPHost RemoteIPHost { get; private set; }

        public TouchSocketConfig SetListenIPHosts(params IPHost[] hosts)
        {
            this.ListenIPHosts = hosts;
            return this;
        }

        public TouchSocketConfig SetBindIPHost(IPHost host)
        {
            this.BindIPHost = host;
            return this;
        }

        public TouchSocketConfig SetRemoteIPHost(IPHost host)
        {
            this.RemoteIPHost = host;
            return this;
        }

        public TouchSocketConfig ConfigureContainer(Action<IRegistrator> action)
        {
            this.m_configureContainer += action;
            return this;
        }

        public TouchSocketConfig ConfigurePlugins(Action<IPluginManager> action)
        {
            this.m_configurePlugins += action;
            return this;
        }

        /// <summary>
        /// The container is filled before the plugins are configured, and is the manager's resolver.
        /// </summary>
        internal IPluginManager BuildPluginManager()
        {
            var container = new Container();
            this.m_configureContainer?.Invoke(container);
            var pluginManager = new PluginManager(container);
            this.m_configurePlugins?.Invoke(pluginManager);
            return pluginManager;
        }
    }
}
