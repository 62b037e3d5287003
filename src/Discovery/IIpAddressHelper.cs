using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace StreamingAssistant.Discovery
{
    /// <summary>
    /// Provides methods to find Addresses on Ethernet and Wifi Interfaces.
    /// </summary>
    /// <remarks>
    /// This class uses the NetworkInterface .NET class that does not return results for all virtual network interfaces.
    /// For instance, it does not return interfaces created by Virtual Box or VMWare.
    /// </remarks>
    public interface IIpAddressHelper
    {
        /// <summary>
        /// Returns true if the ip address is Link-Local.
        /// </summary>
        /// <param name="address">IP Address, may be a 169.254.0.0 address.</param>
        /// <returns>true if link-local address, false for all other cases.</returns>
        bool IsLinkLocal(IPAddress address);
        /// <summary>
        /// Return the available local IPv4 Addresses for the host.
        /// </summary>
        IEnumerable<UnicastIPAddressInformation> LocalOperationalIpV4Addresses();
        /// <summary>
        /// Return the available local IPv4 Addresses for the host.
        /// </summary>
        IEnumerable<UnicastIPAddressInformation> LocalIpV4Addresses();
        /// <summary>
        /// Return the operational status for the Ethernet or Wifi local end point.
        /// </summary>
        OperationalStatus GetStatusForLocalEndpoint(UnicastIPAddressInformation localEndpoint);
    }
}
