using System.Net;
using System.Text;
using System.Threading;
using StreamingAssistant.Discovery;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class DiscoveryTests
    {
        private static readonly IPAddress Camera = IPAddress.Parse("10.77.0.61"), Local = IPAddress.Parse("10.77.0.1");

        private static SsdpPacket Announcement(string text) =>
            new SsdpParser().ParseAnnouncement(Encoding.ASCII.GetBytes(text.Replace("\n", "\r\n")), Camera, Local);

        [Fact]
        public void CamerasOnTheLanAreFoundWithTheirDescription()
        {
            using var camera = StandIn.Camera("10.77.0.60", "--model P1460 --serial ACCC00000060 --http-port 8060 --alive-interval 600", 8060);
            var discovery = new DiscoveryService();
            DiscoveredDevice found = null;
            var foundEvent = new ManualResetEvent(false);
            discovery.OnNewDevice += device =>
            {
                if (device.SerialNumber == "ACCC00000060") { found = device; foundEvent.Set(); }
            };
            try
            {
                discovery.StartNewDiscovery();
                Assert.True(foundEvent.WaitOne(10000));
                Assert.Equal(("P1460", "10.77.0.60:8060"), (found.ModelName, found.Address.ToString()));
                Assert.Same(found, discovery.FindDevice("ACCC00000060"));

                // A camera that is gone is forgotten by the next search.
                camera.Dispose();
                discovery.Refresh();
                Thread.Sleep(1000);
                Assert.Null(discovery.FindDevice("ACCC00000060"));
            }
            finally
            {
                discovery.Close();
            }
        }

        [Fact]
        public void OnlySearchAnswersAndAliveNotifiesWithALocationAreAnnouncements()
        {
            var answer = Announcement("HTTP/1.1 200 OK\nCACHE-CONTROL: max-age=1800\nlocation: http://10.77.0.61:8061/rootdesc.xml\nST: upnp:rootdevice\n\n");
            Assert.Equal(("http://10.77.0.61:8061/rootdesc.xml", Camera, Local), (answer.Location.ToString(), answer.Sender, answer.InterfaceAddress));
            Assert.NotNull(Announcement("NOTIFY * HTTP/1.1\nNT: upnp:rootdevice\nNTS: ssdp:alive\nLOCATION: http://10.77.0.61/rootdesc.xml\n\n"));

            Assert.Null(Announcement("NOTIFY * HTTP/1.1\nNT: upnp:rootdevice\nNTS: ssdp:byebye\nLOCATION: http://10.77.0.61/rootdesc.xml\n\n"));
            Assert.Null(Announcement("M-SEARCH * HTTP/1.1\nHOST: 239.255.255.250:1900\nMAN: \"ssdp:discover\"\nST: ssdp:all\n\n"));
            Assert.Null(Announcement("HTTP/1.1 200 OK\nST: upnp:rootdevice\n\n"));
        }

        [Fact]
        public void DescriptionsGiveModelSerialNumberAndHttpPort()
        {
            const string head = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><modelName>P1460</modelName>";
            var parser = new SsdpParser();

            var device = parser.ParseSsdpXml(head + "<serialNumber>ACCC00000061</serialNumber><presentationURL>http://10.77.0.61:8061/</presentationURL></device></root>", Camera, Local);
            Assert.Equal(("P1460", "ACCC00000061", "10.77.0.61:8061"), (device.ModelName, device.SerialNumber, device.Address.ToString()));

            device = parser.ParseSsdpXml(head + "<serialNumber>ACCC00000061</serialNumber></device></root>", Camera, Local);
            Assert.Equal(0, device.Address.Port);

            Assert.Null(parser.ParseSsdpXml(head + "</device></root>", Camera, Local));
        }
    }
}
