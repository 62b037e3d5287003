namespace StreamingAssistant.Network
{
    /// <summary>
    /// A view of a device: a named video port after the device's own video sources.
    /// </summary>
    class DeviceView
    {
        public DeviceView(string name, string videoPort)
        {
            Name = name;
            VideoPort = videoPort;
        }

        public string Name { get; private set; }
        public string VideoPort { get; private set; }
    }
}
