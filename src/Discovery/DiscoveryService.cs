namespace StreamingAssistant.Discovery
{
    class DiscoveryService : IDiscoveryService
    {
        public event NewDeviceEventHandler OnNewDevice;

        public void StartNewDiscovery() { }

        public void Refresh() { }

        public void Close() { }

        public DiscoveredDevice FindDevice(string serialNumber) => null;
    }
}
