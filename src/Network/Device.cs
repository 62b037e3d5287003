/*
 * Holds the connection and capability details of one networked device: its address, identity,
 * credentials, and counts of its video sources, audio sources and views. All values are set by a
 * constructor. Because the setters are private, nothing outside the class can change them
 * afterwards.
 */
namespace StreamingAssistant.Network
{
    internal class Device
    {
        /// <summary>
        /// Short form: NumVideoSources, NumAudioSources and NumViews stay 0, and SecurityOptions
        /// keeps its type's default value.
        /// </summary>
        public Device(string host, string serialNumber, string model, int httpPort, int httpsPort, string userName, string password)
        {
            Host = host;
            SerialNumber = serialNumber;
            Model = model;
            HttpPort = httpPort;
            HttpsPort = httpsPort;
            UserName = userName;
            Password = password;
        }

        /// <summary>
        /// Full form, setting every property including the source counts and security options.
        /// </summary>
        public Device(string host, string serialNumber, string model, int httpPort, int httpsPort, string userName, string password, int numVideoSources, int numAudioSources, int numViews, SecurityFlags securityOptions)
        {
            Host = host;
            SerialNumber = serialNumber;
            Model = model;
            HttpPort = httpPort;
            HttpsPort = httpsPort;
            UserName = userName;
            Password = password;
            NumVideoSources = numVideoSources;
            NumAudioSources = numAudioSources;
            NumViews = numViews;
            SecurityOptions = securityOptions;
        }

        public string Host { get; private set; }
        public string SerialNumber { get; private set; }
        public string Model { get; private set; }
        /// <summary>
        /// Plain and secure ports are stored separately, so each scheme can be reached on its own
        /// port.
        /// </summary>
        public int HttpPort { get; private set; }
        public int HttpsPort { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public int NumVideoSources { get; private set; }
        public int NumAudioSources { get; private set; }
        public int NumViews { get; private set; }
        public SecurityFlags SecurityOptions { get; private set; }
    }
}
