/*
 * Covers device discovery: SSDP parsing of announcements and description XML, the search dialog's
 * offer of ports under an ignore list and credentials, and the main window's path from a camera
 * found at start to an added channel. Announcement turns the literals' line ends into CRLF and
 * parses the packet as sent from Camera to Local. Offered shows the dialog, ticks every row, reads
 * the selected sources' video ports and hides the dialog. The main-window test removes every
 * listed channel at its end.
 */
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using StreamingAssistant.Capture;
using StreamingAssistant.Discovery;
using StreamingAssistant.MainWindow;
using StreamingAssistant.Network;
using StreamingAssistant.Properties;
using StreamingAssistant.SearchChannel;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class DiscoveryTests
    {
        /// <summary>
        /// Fixed addresses give the expected Sender and InterfaceAddress of parsed packets and
        /// descriptions.
        /// </summary>
        private static readonly IPAddress Camera = IPAddress.Parse("10.77.0.61"), Local = IPAddress.Parse("10.77.0.1");

        private static SsdpPacket Announcement(string text) =>
            new SsdpParser().ParseAnnouncement(Encoding.ASCII.GetBytes(text.Replace("\n", "\r\n")), Camera, Local);

        [Fact]
        public void CamerasFoundWhileTheProgramStartsAreOfferedOnItsBarAndAdded()
        {
            StandIn.RegisterCaptureFilter();
            // The camera serves HTTP on 8060, and its alive interval of 600 keeps it from
            // announcing itself again during the test.
            using var camera = StandIn.Camera("10.77.0.60", "--model P1460 --serial ACCC00000060 --http-port 8060 --alive-interval 600", 8060);
            try
            {
                Ui.Run(() =>
                {
                    // Made and shown as Program does; a slow start, as with many channels, lets the camera
                    // answer while the window loads.
                    using var form = new MainForm();
                    form.Load += (sender, e) => Thread.Sleep(2000);
                    form.Show();
                    NotificationBar bar = null;
                    // The bar is found by its description label, polling until it appears.
                    Ui.WaitFor(() => (bar = StartTests.Controls(form).OfType<NotificationBar>().SingleOrDefault(
                        shown => StartTests.Controls(shown).Any(label => label.Text == Resources.NewDevicesNotificationDescription))) is not null);
                    // Made on the UI thread: only there is the bar drawn and its link clicked.
                    Assert.False(bar.InvokeRequired);

                    var discovery = (IDiscoveryService)StartTests.Field(form, "discoveryService");
                    var found = discovery.FindDevice("ACCC00000060");
                    Assert.Equal(("P1460", "10.77.0.60:8060"), (found.ModelName, found.Address.ToString()));

                    // The bar's link opens the search dialog; the camera's port, ticked, becomes a channel.
                    var dialog = (MediaSourceSearchDialog)StartTests.Field(form, "mediaSourceSearchDialog");
                    // The search dialog opened by the link ticks all its rows and accepts itself
                    // once shown, so no other thread has to answer it.
                    dialog.Shown += (sender, e) =>
                    {
                        foreach (DataGridViewRow row in StartTests.Controls(dialog).OfType<DataGridView>().Single().Rows) row.Cells[0].Value = true;
                        ((Button)dialog.AcceptButton).PerformClick();
                    };
                    var link = StartTests.Controls(bar).OfType<LinkLabel>().Single();
                    // OnLinkClicked is protected, so the click on the first link is raised through
                    // reflection.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                    var added = StartTests.Controls(form).OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>()
                        .Select(row => (Channel)row.DataBoundItem).Single(channel => channel.Host == "10.77.0.60");
                    Ui.WaitFor(() => added.Status.State == SyncState.Complete);
                    Assert.Equal(SyncResult.Updated, added.Status.Result);

                    // A camera that is gone is forgotten by the next search.
                    camera.Dispose();
                    discovery.Refresh();
                    Thread.Sleep(1000);
                    // After the camera has stopped, a refresh and one second of waiting drop it
                    // from the found devices.
                    Assert.Null(discovery.FindDevice("ACCC00000060"));
                    form.Close();
                });
            }
            finally
            {
                var service = new ChannelService();
                // Every listed channel is removed, not only the one this test added.
                foreach (var channel in service.GetChannels()) service.RemoveChannel(channel);
            }
        }

        [Fact]
        public void OnlySearchAnswersAndAliveNotifiesWithALocationAreAnnouncements()
        {
            // A search answer with a location yields a packet with that location, the sender and
            // the local interface.
            var answer = Announcement("HTTP/1.1 200 OK\nCACHE-CONTROL: max-age=1800\nlocation: http://10.77.0.61:8061/rootdesc.xml\nST: upnp:rootdevice\n\n");
            Assert.Equal(("http://10.77.0.61:8061/rootdesc.xml", Camera, Local), (answer.Location.ToString(), answer.Sender, answer.InterfaceAddress));
            // An alive notify with a location is accepted; header names match whatever their case,
            // "location" above and "LOCATION" here.
            Assert.NotNull(Announcement("NOTIFY * HTTP/1.1\nNT: upnp:rootdevice\nNTS: ssdp:alive\nLOCATION: http://10.77.0.61/rootdesc.xml\n\n"));

            // A byebye notify, a search request and an answer with no location each give null.
            Assert.Null(Announcement("NOTIFY * HTTP/1.1\nNT: upnp:rootdevice\nNTS: ssdp:byebye\nLOCATION: http://10.77.0.61/rootdesc.xml\n\n"));
            Assert.Null(Announcement("M-SEARCH * HTTP/1.1\nHOST: 239.255.255.250:1900\nMAN: \"ssdp:discover\"\nST: ssdp:all\n\n"));
            Assert.Null(Announcement("HTTP/1.1 200 OK\nST: upnp:rootdevice\n\n"));
        }

        [Fact]
        public void DescriptionsGiveModelSerialNumberAndHttpPort()
        {
            const string head = "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><modelName>P1460</modelName>";
            var parser = new SsdpParser();

            // The address is the sender's IP with the port of presentationURL, here 8061.
            var device = parser.ParseSsdpXml(head + "<serialNumber>ACCC00000061</serialNumber><presentationURL>http://10.77.0.61:8061/</presentationURL></device></root>", Camera, Local);
            Assert.Equal(("P1460", "ACCC00000061", "10.77.0.61:8061"), (device.ModelName, device.SerialNumber, device.Address.ToString()));

            device = parser.ParseSsdpXml(head + "<serialNumber>ACCC00000061</serialNumber></device></root>", Camera, Local);
            // Without presentationURL the port is 0.
            Assert.Equal(0, device.Address.Port);

            // A description without a serial number gives null.
            Assert.Null(parser.ParseSsdpXml(head + "</device></root>", Camera, Local));
        }

        /// <summary>The video ports the dialog lists, all checked and read back as its selection.</summary>
        private static string[] Offered(MediaSourceSearchDialog dialog)
        {
            dialog.Show();
            foreach (DataGridViewRow row in StartTests.Controls(dialog).OfType<DataGridView>().Single().Rows) row.Cells[0].Value = true;
            var ports = dialog.SelectedMediaSources.Select(source => source.VideoPort).ToArray();
            dialog.Hide();
            return ports;
        }

        [Fact]
        public void SearchDialogOffersThePortsAndViewsNotOnTheIgnoreList()
        {
            // Two video ports and one view, offered as ports "1", "2" and "3".
            using var camera = StandIn.Camera("10.77.0.63", "--serial ACCC00000063 --ports 2 --views 1 --alive-interval 600");
            Ui.Run(() =>
            {
                using var dialog = new MediaSourceSearchDialog();
                int raised = 0;
                // Counts OnNewChannels raises: adding the device with ports to offer raises it
                // once.
                dialog.OnNewChannels += (sender, e) => raised++;
                // Port 1 is ignored before the device is added, so only "2" and the view "3" are
                // offered.
                dialog.AddToIgnoreList(new VideoPort("ACCC00000063", "1"), "", "");
                dialog.AddDevice(new Device("10.77.0.63", "ACCC00000063", "M1000", 80, 443, "", ""));
                Assert.Equal(new[] { "2", "3" }, Offered(dialog));
                Assert.Equal(1, raised);

                dialog.AddToIgnoreList(new VideoPort("ACCC00000063", "2"), "", "");
                dialog.AddToIgnoreList(new VideoPort("ACCC00000063", "3"), "", "");
                // With every port ignored the dialog has nothing to offer; removing port 1 from
                // the list brings it back alone.
                Assert.True(dialog.IsEmpty);
                dialog.RemoveFromIgnoreList(new VideoPort("ACCC00000063", "1"));
                Assert.Equal(new[] { "1" }, Offered(dialog));
            });
        }

        [Fact]
        public void ADeviceThatRefusesIsListedOnceItsPasswordIsKnown()
        {
            using var camera = StandIn.Camera("10.77.0.64", "--serial ACCC00000064 --ports 2 --user root:pass --alive-interval 600");
            Ui.Run(() =>
            {
                using var dialog = new MediaSourceSearchDialog();
                var device = new Device("10.77.0.64", "ACCC00000064", "M1000", 80, 443, "", "");
                // Added with empty credentials the refusing device is listed, but none of its
                // ports are offered.
                dialog.AddDevice(device);
                Assert.False(dialog.IsEmpty);
                Assert.Empty(Offered(dialog));

                // The credentials of a channel on the device are used.
                dialog.AddToIgnoreList(new VideoPort("ACCC00000064", "1"), "root", "pass");
                // Adding the device again, now that the ignore list holds its credentials, offers
                // port 2; port 1 stays ignored.
                dialog.AddDevice(device);
                Assert.Equal(new[] { "2" }, Offered(dialog));

                // Or those the user types in for the refusing device.
                using var other = new MediaSourceSearchDialog();
                other.AddDevice(device);
                other.Show();
                var controls = StartTests.Controls(other).ToList();
                // The refusing device's row is selected, the user name goes in the first text box
                // and the password in the last; this dialog has no ignore list, so both ports are
                // offered.
                controls.OfType<DataGridView>().Single().Rows[0].Selected = true;
                controls.OfType<TextBox>().First().Text = "root";
                controls.OfType<TextBox>().Last().Text = "pass";
                controls.OfType<Button>().Single(button => button.Text == "Log in").PerformClick();
                Assert.Equal(new[] { "1", "2" }, Offered(other));
            });
        }
    }
}
