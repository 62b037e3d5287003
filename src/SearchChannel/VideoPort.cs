namespace StreamingAssistant.SearchChannel
{
    class VideoPort
    {
        public VideoPort(string serialNumber, string port)
        {
            SerialNumber = serialNumber;
            Port = port;
        }

        public string SerialNumber { get; private set; }
        public string Port { get; private set; }
    }
}
