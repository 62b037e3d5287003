/*
 * Checks the results that synchronizing channels gives against cameras that accept, refuse, are
 * absent or need HTTPS. Create builds a Device with HTTP port 80, the given HTTPS port,
 * credentials and security flags, wraps it in a MediaSource for video port "1" with the
 * untrusted-certificate choice, and registers a channel under the name; ChannelOperationTests uses
 * it too. Each test lists channels first, creates its channels, and removes them in finally.
 */
using System.Linq;
using System.Threading.Tasks;
using StreamingAssistant.Capture;
using StreamingAssistant.Network;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class ChannelTests
    {
        internal static Channel Create(ChannelService service, string host, string user, string password, string name,
            SecurityFlags security = SecurityFlags.None, bool allowUntrusted = false, int httpsPort = 443)
        {
            var device = new Device(host, "", "", 80, httpsPort, user, password, 1, 0, 0, security);
            return service.CreateChannel(new MediaSource(device, "1", allowUntrusted, name), name);
        }

        [Fact]
        public async Task ChannelsAreListedAndSynchronizedWithTheirCameras()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.11", "--model Q1700 --serial ACCC00000011 --firmware 10.1 --ptz --audio aac --format 16:9 --user root:pass");
            var service = new ChannelService();
            service.GetChannels();
            var good = Create(service, "10.77.0.11", "root", "pass", "Good");
            var wrongPassword = Create(service, "10.77.0.11", "root", "wrong", "Wrong password");
            // No camera answers at this address.
            var noCamera = Create(service, "10.77.0.254", "root", "pass", "No camera");
            try
            {
                // Synchronized through channels read back by a new service, so the stored channels
                // are the ones tested: the good one gives Updated, a wrong password
                // AuthenticationFailure, and an absent camera Inaccessible.
                var channels = new ChannelService().GetChannels().ToDictionary(channel => channel.ChannelName);
                Assert.Equal(SyncResult.Updated, await service.SynchronizeAsync(channels["Good"]));
                Assert.Equal(SyncResult.AuthenticationFailure, await service.SynchronizeAsync(channels["Wrong password"]));
                Assert.Equal(SyncResult.Inaccessible, await service.SynchronizeAsync(channels["No camera"]));

                var channel = channels["Good"];
                service.RefreshProperties(channel);
                Assert.NotNull(channel.Thumbnail);
                // The 16:9 format is shown as "16:9 (Widescreen)", and both audio and PTZ start
                // Disabled although the camera has AAC and PTZ.
                Assert.Equal(("Q1700", "ACCC00000011", "10.1", "16:9 (Widescreen)", AudioState.Disabled, "aac", PtzSupport.Disabled),
                    (channel.Model, channel.SerialNumber, channel.FirmwareVersion, channel.Format, channel.Audio, channel.AudioCodec, channel.Ptz));
                // Synchronizing the same unchanged channel again gives OK rather than Updated.
                Assert.Equal(SyncResult.OK, await service.SynchronizeAsync(channel));
            }
            finally
            {
                foreach (var channel in new[] { good, wrongPassword, noCamera }) service.RemoveChannel(channel);
            }
        }
    
        [Fact]
        public async Task SyncOutcomesFollowTheFilterAnswer()
        {
            StandIn.RegisterCaptureFilter();
            // The guest user has the viewer role, which gives AccessDenied rather than
            // AuthenticationFailure.
            using var camera = StandIn.Camera("10.77.0.12", "--user admin:pass --user guest:guest:viewer");
            var service = new ChannelService();
            service.GetChannels();
            var viewer = Create(service, "10.77.0.12", "guest", "guest", "Viewer");
            var silent = Create(service, "10.77.0.99", "admin", "pass", "Silent host");
            try
            {
                Assert.Equal(SyncResult.AccessDenied, await service.SynchronizeAsync(viewer));

                var sync = service.SynchronizeAsync(silent);
                await Task.Delay(500);
                service.AbortSynchronizeOperation(silent);
                Assert.Equal(SyncResult.Aborted, await sync);
            }
            finally
            {
                service.RemoveChannel(viewer);
                service.RemoveChannel(silent);
            }
        }

        [Fact]
        public async Task HttpsCamerasNeedTheUntrustedCertificateException()
        {
            StandIn.RegisterCaptureFilter();
            // The callback is process-wide, so the certificate checks of these syncs go through
            // the program's CertificateService.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = Program.CertificateService.Callback;
            using var allowed = StandIn.Camera("10.77.0.13", "--https-only --user root:pass", 443);
            using var refused = StandIn.Camera("10.77.0.14", "--https-only --user root:pass", 443);
            var service = new ChannelService();
            service.GetChannels();
            // Forced HTTPS with untrusted certificates allowed gives Updated and a thumbnail.
            var forced = Create(service, "10.77.0.13", "root", "pass", "Forced", SecurityFlags.forceHttps, allowUntrusted: true);
            var fallback = Create(service, "10.77.0.13", "root", "pass", "Fallback", allowUntrusted: true);
            var untrusted = Create(service, "10.77.0.14", "root", "pass", "Untrusted", SecurityFlags.forceHttps);
            try
            {
                Assert.Equal(SyncResult.Updated, await service.SynchronizeAsync(forced));
                Assert.NotNull(forced.Thumbnail);

                // Without forceHttps the sync still reaches the HTTPS-only camera and gets a
                // thumbnail, unlike DeviceService.RequestDeviceInfo alone in AddChannelTests; the
                // result code is not checked.
                await service.SynchronizeAsync(fallback);
                Assert.NotNull(fallback.Thumbnail);

                // Forced HTTPS without allowing untrusted certificates gives Inaccessible and no
                // thumbnail.
                Assert.Equal(SyncResult.Inaccessible, await service.SynchronizeAsync(untrusted));
                Assert.Null(untrusted.Thumbnail);
            }
            finally
            {
                foreach (var channel in new[] { forced, fallback, untrusted }) service.RemoveChannel(channel);
            }
        }
    }
}
