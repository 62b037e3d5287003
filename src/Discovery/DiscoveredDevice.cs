/*
 * Holds what a parsed device description gave: model, serial number and endpoint.
 */
using System.Net;

namespace StreamingAssistant.Discovery
{
    class DiscoveredDevice
    {
        public string ModelName { get; set; }
        public string SerialNumber { get; set; }
        public IPEndPoint Address { get; set; }
    }
}
