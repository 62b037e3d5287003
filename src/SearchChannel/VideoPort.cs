namespace StreamingAssistant.SearchChannel
{
    /// <summary>
    /// A video port of a device, equal to any other with the same serial number and port.
    /// </summary>
    class VideoPort
    {
        public VideoPort(string serialNumber, string port)
        {
            SerialNumber = serialNumber;
            Port = port;
        }

        public string SerialNumber { get; private set; }
        public string Port { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is VideoPort other && other.SerialNumber == SerialNumber && other.Port == Port;
        }

        public override int GetHashCode()
        {
            return (SerialNumber + "\n" + Port).GetHashCode();
        }
    }
}
