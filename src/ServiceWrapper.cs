using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds a channel of T to a service reached over net.tcp. The contract requires a session,
    /// which net.tcp carries.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="server">The server as "host:port".</param>
        /// <param name="service">The service's name on that server.</param>
        public ServiceWrapper(string server, string service)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + server + "/" + service));
            Channel = factory.CreateChannel();
        }
    }
}
