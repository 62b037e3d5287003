/*
 * Lists IPv4 unicast addresses of Ethernet and Wifi interfaces, and filters them by the state of
 * the interface that holds each address. Every call asks the system for its interfaces again, so
 * the results follow changes to the network.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace StreamingAssistant.Discovery
{
    /// <summary>
    /// Finds the IPv4 addresses of the Ethernet and Wifi interfaces.
    /// </summary>
    public class IpAddressHelper : IIpAddressHelper
    {
        public bool IsLinkLocal(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return address.AddressFamily == AddressFamily.InterNetwork && bytes[0] == 169 && bytes[1] == 254;
        }

        public IEnumerable<UnicastIPAddressInformation> LocalOperationalIpV4Addresses()
        {
            // Looks up the owning interface again for each address.
            return LocalIpV4Addresses().Where(address => GetStatusForLocalEndpoint(address) == OperationalStatus.Up);
        }

        public IEnumerable<UnicastIPAddressInformation> LocalIpV4Addresses()
        {
            return EthernetAndWifiInterfaces()
                .SelectMany(networkInterface => networkInterface.GetIPProperties().UnicastAddresses)
                .Where(address => address.Address.AddressFamily == AddressFamily.InterNetwork);
        }

        public OperationalStatus GetStatusForLocalEndpoint(UnicastIPAddressInformation localEndpoint)
        {
            // An address that no Ethernet or Wifi interface holds any longer counts as not present.
            var owner = EthernetAndWifiInterfaces().FirstOrDefault(networkInterface =>
                networkInterface.GetIPProperties().UnicastAddresses.Any(address => address.Address.Equals(localEndpoint.Address)));
            // Gives the state of the first Ethernet or Wifi interface that holds the address.
            return owner != null ? owner.OperationalStatus : OperationalStatus.NotPresent;
        }

        private static IEnumerable<NetworkInterface> EthernetAndWifiInterfaces()
        {
            // Other interface types, such as loopback and tunnels, are left out.
            return NetworkInterface.GetAllNetworkInterfaces().Where(networkInterface =>
                networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211);
        }
    }
}
