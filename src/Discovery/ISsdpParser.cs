/*
 * Declares SSDP parsing of raw UDP announcements into packets and of device description XML into
 * devices.
 */
using System.Net;

namespace StreamingAssistant.Discovery {

    interface ISsdpParser {

        SsdpPacket ParseAnnouncement(byte[] udpPacket, IPAddress senderAddress, IPAddress interfaceAddress);

        DiscoveredDevice ParseSsdpXml(string xml, IPAddress sender, IPAddress interfaceAddress);
    }
}
