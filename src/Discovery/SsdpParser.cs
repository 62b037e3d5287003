using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace StreamingAssistant.Discovery
{
    class SsdpParser : ISsdpParser
    {
        /// <summary>
        /// Returns null for anything but an M-SEARCH answer or an ssdp:alive NOTIFY with a LOCATION,
        /// such as other hosts' M-SEARCH requests and ssdp:byebye.
        /// </summary>
        public SsdpPacket ParseAnnouncement(byte[] udpPacket, IPAddress senderAddress, IPAddress interfaceAddress)
        {
            var lines = Encoding.ASCII.GetString(udpPacket).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            // Header names are case-insensitive; the first of a repeated header counts.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in lines.Skip(1))
            {
                int colon = line.IndexOf(':');
                if (colon > 0 && !headers.ContainsKey(line.Substring(0, colon).Trim()))
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            bool isAnswer = lines[0].StartsWith("HTTP/1.1 200", StringComparison.OrdinalIgnoreCase);
            bool isAlive = lines[0].StartsWith("NOTIFY ", StringComparison.OrdinalIgnoreCase) &&
                headers.TryGetValue("NTS", out var nts) && nts.Equals("ssdp:alive", StringComparison.OrdinalIgnoreCase);

            if ((isAnswer || isAlive) && headers.TryGetValue("LOCATION", out var location) &&
                Uri.TryCreate(location, UriKind.Absolute, out var locationUri))
            {
                return new SsdpPacket(locationUri, senderAddress, interfaceAddress);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the description has no serial number. The address is the sender's, with
        /// the port of the presentation URL, or 0 when it gives none.
        /// </summary>
        public DiscoveredDevice ParseSsdpXml(string xml, IPAddress sender, IPAddress interfaceAddress)
        {
            var device = XDocument.Parse(xml).Descendants().FirstOrDefault(element => element.Name.LocalName == "device");
            string Value(string name) =>
                device?.Elements().FirstOrDefault(element => element.Name.LocalName == name)?.Value.Trim();

            var serialNumber = Value("serialNumber");
            if (string.IsNullOrEmpty(serialNumber))
            {
                return null;
            }

            Uri.TryCreate(Value("presentationURL"), UriKind.Absolute, out var presentationUri);
            return new DiscoveredDevice
            {
                ModelName = Value("modelName") ?? "",
                SerialNumber = serialNumber,
                Address = new IPEndPoint(sender, presentationUri?.Port ?? 0)
            };
        }
    }
}
