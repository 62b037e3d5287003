using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using StreamingAssistant.AddChannel;
using StreamingAssistant.Capture;
using StreamingAssistant.Network;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class AddChannelTests
    {
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>Fills in the dialog and presses Connect, as the user would.</summary>
        private static AddChannelDialog Connect(string host, string user, string password)
        {
            var dialog = new AddChannelDialog();
            dialog.Show();
            Find<TextBox>(dialog, "hostTextBox").Text = host;
            Find<TextBox>(dialog, "userNameTextBox").Text = user;
            Find<TextBox>(dialog, "passwordTextBox").Text = password;
            Find<Button>(dialog, "connectButton").PerformClick();
            return dialog;
        }

        [Fact]
        public async Task ChosenSourceOfTheDialogBecomesASynchronizedChannel()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.40", "--model P1400 --serial ACCC00000040 --ports 2 --views 1 --user root:pass");
            using var dialog = Connect("10.77.0.40", "root", "pass");

            var sources = Find<ListBox>(dialog, "sourceListBox");
            Assert.Equal("P1400, serial number ACCC00000040", Find<Label>(dialog, "resultLabel").Text);
            Assert.Equal(new[] { "1", "2", "View 1" }, sources.Items.Cast<DeviceView>().Select(source => source.Name));
            sources.SelectedIndex = 2;
            Find<Button>(dialog, "okButton").PerformClick();
            var mediaSource = dialog.MediaSource;
            Assert.Equal(("P1400", "3"), (mediaSource.Name, mediaSource.VideoPort));

            var service = new ChannelService();
            service.GetChannels();
            var channel = service.CreateChannel(mediaSource, mediaSource.Name);
            try
            {
                // The dialog installed WinForms' synchronization context: pumped here as the program's window does.
                var sync = service.SynchronizeAsync(channel);
                while (!sync.IsCompleted) Application.DoEvents();
                Assert.Equal(SyncResult.Updated, await sync);
                Assert.NotNull(channel.Thumbnail);
                var listed = new ChannelService().GetChannels().Single(c => c.CaptureDeviceId.InstanceId == channel.CaptureDeviceId.InstanceId);
                Assert.Equal(("P1400", "P1400", "ACCC00000040", "3", "root"), (listed.ChannelName, listed.Model, listed.SerialNumber, listed.VideoPortName, listed.UserName));
            }
            finally
            {
                service.RemoveChannel(channel);
            }
        }

        [Fact]
        public void AudioOnlyDeviceGivesVideoPortOneAndAChannelWithAudio()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.41", "--ports 0 --audio aac");
            using var dialog = Connect("10.77.0.41", "", "");
            Assert.False(Find<ListBox>(dialog, "sourceListBox").Visible);
            Find<Button>(dialog, "okButton").PerformClick();
            var device = dialog.MediaSource.Device;
            Assert.Equal((0, 1, 0, "1"), (device.NumVideoSources, device.NumAudioSources, device.NumViews, dialog.MediaSource.VideoPort));

            var service = new ChannelService();
            service.GetChannels();
            var channel = service.CreateChannel(dialog.MediaSource, "Audio only");
            try
            {
                Assert.Equal(AudioState.Enabled, channel.Audio);
            }
            finally
            {
                service.RemoveChannel(channel);
            }
        }

        [Fact]
        public void DeviceIsAskedOverHttpsOnlyWhenForced()
        {
            ServicePointManager.ServerCertificateValidationCallback = Program.CertificateService.Callback;
            using var camera = StandIn.Camera("10.77.0.42", "--https-only --model Q1800 --user root:pass", 443);
            var service = new DeviceService();
            var device = new Device("10.77.0.42", "", "", 80, 443, "root", "pass", 0, 0, 0, SecurityFlags.forceHttps);

            Program.CertificateService.AddException("10.77.0.42", false);
            Assert.Throws<WebException>(() => service.RequestDeviceInfo(device));

            Program.CertificateService.AddException("10.77.0.42", true);
            var answer = service.RequestDeviceInfo(device);
            Assert.Equal(("Q1800", 1, SecurityFlags.forceHttps), (answer.Model, answer.NumVideoSources, answer.SecurityOptions));

            Assert.Throws<WebException>(() => service.RequestDeviceInfo(service.UpdateSecurityOptions(device, SecurityFlags.None)));
        }

        [Fact]
        public void RefusedAndSilentDevicesAreShownAsErrors()
        {
            using var camera = StandIn.Camera("10.77.0.43", "--user root:pass");
            using var dialog = Connect("10.77.0.43", "root", "wrong");
            Assert.Contains("(401)", Find<Label>(dialog, "resultLabel").Text);
            Assert.False(Find<Button>(dialog, "okButton").Enabled);

            Find<TextBox>(dialog, "hostTextBox").Text = " ";
            Find<Button>(dialog, "connectButton").PerformClick();
            Assert.Equal("Enter the host name or IP address of the device.", Find<Label>(dialog, "resultLabel").Text);

            var silent = new Device("10.77.0.59", "", "", 80, 443, "root", "pass");
            var error = Assert.Throws<WebException>(() => new DeviceService().RequestDeviceInfo(silent));
            Assert.Equal(WebExceptionStatus.ConnectFailure, error.Status);
        }
    }
}
