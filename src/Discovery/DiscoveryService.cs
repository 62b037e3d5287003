/*
 * Discovers devices over SSDP. StartNewDiscovery creates the sockets once and starts one listener
 * thread per socket, then sends a search. Each thread parses incoming packets, downloads the
 * description at their LOCATION, caches the device by serial number and raises OnNewDevice.
 * Refresh empties the cache and searches again. Close ends the threads by closing their sockets,
 * and after it StartNewDiscovery builds everything anew. The listener threads and the callers of
 * FindDevice share the cache under its lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Axis.LoggerRegistryConfig;

namespace StreamingAssistant.Discovery
{
    /// <summary>
    /// Finds devices with SSDP: sends M-SEARCH from each local address and listens for the answers and
    /// for ssdp:alive announcements, then reads each device's description XML.
    /// </summary>
    class DiscoveryService : IDiscoveryService
    {
        /// <summary>
        /// MX 2 lets devices spread their answers over up to two seconds. ST upnp:rootdevice asks
        /// for root devices only.
        /// </summary>
        private const int SsdpPort = 1900;
        private static readonly IPAddress SsdpGroup = IPAddress.Parse("239.255.255.250");
        private static readonly byte[] MSearch = Encoding.ASCII.GetBytes(
            "M-SEARCH * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nMAN: \"ssdp:discover\"\r\nMX: 2\r\nST: upnp:rootdevice\r\n\r\n");

        private readonly ISsdpParser parser = new SsdpParser();
        private readonly IIpAddressHelper ipAddressHelper = new IpAddressHelper();
        /// <summary>
        /// Keyed by serial number. Listener threads write it and FindDevice reads it, so every
        /// access takes the lock.
        /// </summary>
        private readonly Dictionary<string, DiscoveredDevice> cache = new Dictionary<string, DiscoveredDevice>();
        /// <summary>
        /// One socket per local address present at start. Addresses added later are searched from
        /// only after Close and StartNewDiscovery.
        /// </summary>
        private readonly List<Socket> searchSockets = new List<Socket>();
        /// <summary>
        /// Null before the first start and after Close, which is what the check in
        /// StartNewDiscovery tests.
        /// </summary>
        private Socket announcementSocket;

        /// <summary>
        /// Raised on a listener thread for every description read, including one already known. A
        /// UI handler has to marshal to its own thread.
        /// </summary>
        public event NewDeviceEventHandler OnNewDevice;

        public void StartNewDiscovery()
        {
            if (this.announcementSocket == null)
            {
                // Linux delivers multicast only to sockets bound to the wildcard address, and the
                // answers to M-SEARCH to one socket per port, so ssdp:alive is heard on one shared
                // socket on port 1900 and each local address searches from a port of its own.
                this.announcementSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Lets the bind to port 1900 share the port with other sockets that also set this
                // option.
                this.announcementSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                this.announcementSocket.Bind(new IPEndPoint(IPAddress.Any, SsdpPort));
                // Packets heard on this socket are tagged with the wildcard address instead of a
                // real interface.
                this.Listen(this.announcementSocket, IPAddress.Any);

                // Takes the IPv4 addresses of the Ethernet and Wifi interfaces that are up at this
                // moment.
                foreach (var localAddress in this.ipAddressHelper.LocalOperationalIpV4Addresses().Select(address => address.Address))
                {
                    // Joins the group on each interface so ssdp:alive from every network reaches
                    // the single shared socket.
                    this.announcementSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
                        new MulticastOption(SsdpGroup, localAddress));

                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // Port 0 lets the system choose a free port, and answers to M-SEARCH come back
                    // to it.
                    socket.Bind(new IPEndPoint(localAddress, 0));
                    // Makes this socket's M-SEARCH go out through its own interface.
                    socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, localAddress.GetAddressBytes());
                    this.searchSockets.Add(socket);
                    this.Listen(socket, localAddress);
                }
            }

            // Runs on every call, so a repeated StartNewDiscovery only searches again.
            this.Refresh();
        }

        public void Refresh()
        {
            lock (this.cache)
            {
                // Until devices answer again, FindDevice returns null for them.
                this.cache.Clear();
            }

            foreach (var socket in this.searchSockets)
            {
                try
                {
                    // A failed send is logged and the other interfaces still search.
                    socket.SendTo(MSearch, new IPEndPoint(SsdpGroup, SsdpPort));
                }
                catch (SocketException e)
                {
                    Log.Warn("Failed to send M-SEARCH.", e);
                }
            }
        }

        public void Close()
        {
            foreach (var socket in this.searchSockets)
            {
                // Closing makes ReceiveFrom throw in the listener thread, which then returns.
                socket.Close();
            }
            this.searchSockets.Clear();
            this.announcementSocket?.Close();
            // Set to null so the next StartNewDiscovery rebuilds every socket.
            this.announcementSocket = null;
        }

        public DiscoveredDevice FindDevice(string serialNumber)
        {
            lock (this.cache)
            {
                return this.cache.TryGetValue(serialNumber, out var device) ? device : null;
            }
        }

        private void Listen(Socket socket, IPAddress interfaceAddress)
        {
            new Thread(() =>
            {
                var buffer = new byte[8192];
                while (true)
                {
                    // Reset on each pass because ReceiveFrom overwrites it with the sender.
                    EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                    int length;
                    try
                    {
                        length = socket.ReceiveFrom(buffer, ref sender);
                    }
                    catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                    {
                        // Close ends the thread.
                        return;
                    }

                    // Passes only the bytes received in this packet, not the whole buffer.
                    var packet = this.parser.ParseAnnouncement(buffer.Take(length).ToArray(), ((IPEndPoint)sender).Address, interfaceAddress);
                    if (packet != null)
                    {
                        // The download runs on this thread, so this socket reads no more packets
                        // until it returns.
                        this.ReadDescription(packet);
                    }
                }
            }) { IsBackground = true, Name = "SSDP discovery" }.Start();
        }

        private void ReadDescription(SsdpPacket packet)
        {
            DiscoveredDevice device;
            try
            {
                using (var client = new WebClient())
                {
                    var xml = client.DownloadString(packet.Location);
                    device = this.parser.ParseSsdpXml(xml, packet.Sender, packet.InterfaceAddress);
                }
            }
            catch (Exception e) when (e is WebException || e is XmlException)
            {
                Log.Warn("Failed to read the device description at " + packet.Location + ".", e);
                return;
            }

            // The parser returns null when the description has no serial number, and such a device
            // is skipped.
            if (device == null)
            {
                return;
            }
            // The port is 0 when the description has no absolute presentation URL, and then the
            // LOCATION port is used. LOCATION on port 49152 gives an address on port 49152.
            if (device.Address.Port == 0)
            {
                device.Address.Port = packet.Location.Port;
            }

            lock (this.cache)
            {
                // A later answer for the same serial number replaces the earlier one, for example
                // when a device answers on two interfaces.
                this.cache[device.SerialNumber] = device;
            }
            // Raised outside the lock, so handlers can call FindDevice.
            this.OnNewDevice?.Invoke(device);
        }
    }
}
