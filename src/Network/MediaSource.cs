/*
 * Pairs a Device with a video port and a name, plus a per-source flag for accepting untrusted
 * certificates.
 */
namespace StreamingAssistant.Network
{
    class MediaSource
    {
        /// <summary>
        /// The name defaults to the device's model, so a null device throws here.
        /// </summary>
        public MediaSource(Device device, string videoPort, bool isUntrustedCertificationException)
            : this(device, videoPort, isUntrustedCertificationException, device.Model)
        {
        }

        public MediaSource(Device device, string videoPort, bool isUntrustedCertificationException, string name)
        {
            Name = name;
            Device = device;
            VideoPort = videoPort;
            IsUntrustedCertificationException = isUntrustedCertificationException;
        }

        public string Name { get; private set; }
        public Device Device { get; private set; }
        public string VideoPort { get; private set; }
        /// <summary>
        /// Unlike the other properties, this flag can be changed after construction.
        /// </summary>
        public bool IsUntrustedCertificationException { get; set; }
    }
}
