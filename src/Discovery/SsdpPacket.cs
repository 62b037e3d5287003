using System;
using System.Net;

namespace StreamingAssistant.Discovery
{
    /// <summary>
    /// An SSDP announcement: an answer to M-SEARCH or an ssdp:alive NOTIFY.
    /// </summary>
    class SsdpPacket
    {
        public SsdpPacket(Uri location, IPAddress sender, IPAddress interfaceAddress)
        {
            Location = location;
            Sender = sender;
            InterfaceAddress = interfaceAddress;
        }

        /// <summary>
        /// The URL of the device's description XML.
        /// </summary>
        public Uri Location { get; private set; }
        public IPAddress Sender { get; private set; }
        public IPAddress InterfaceAddress { get; private set; }
    }
}
