/*
 * Exercises the decoder installation dialog: which packages the enabled channel types make
 * available, their download from a vendor site, and what a later dialog finds on disk. Each test
 * gets its own empty data folder: the constructor points XDG_DATA_HOME at a new temporary folder,
 * and Dispose, which xUnit calls after each test, clears the variable and deletes the folder with
 * all downloaded cabs. States reads the package states back as the control texts that parse as
 * DecoderPackageState, in control order, and Install shows the dialog and clicks its only button.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StreamingAssistant.DecoderInstallation;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class DecoderTests : IDisposable
    {
        // The decoder folder lies under the local application data folder, which XDG_DATA_HOME moves.
        private readonly string dataHome = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public DecoderTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(this.dataHome, true);
        }

        [Fact]
        public void TheDecodersTheChannelsNeedAreInstalledFromTheVendorSite()
        {
            Ui.Run(() =>
            {
                using var vendor = StandIn.Vendor();
                using var dialog = new DecoderInstallationDialog();
                // Before any package is enabled, nothing is missing.
                Assert.True(dialog.IsAllAvailableDecodersInstalled);
                dialog.EnableAddH264DecoderInstallation();
                dialog.EnableAacDecoderCabInstallation();
                // The order is H.264, MPEG-4, AAC; MPEG-4 shows Unavailable because it was not
                // enabled, and Unavailable does not count against IsAllAvailableDecodersInstalled.
                Assert.Equal(new[] { "Available", "Unavailable", "Available" }, States(dialog));
                Assert.False(dialog.IsAllAvailableDecodersInstalled);

                Install(dialog);
                Assert.Equal(new[] { "Installed", "Unavailable", "Installed" }, States(dialog));
                Assert.True(dialog.IsAllAvailableDecodersInstalled);

                // At the next start the cabs found in the decoder folder count as installed.
                using var next = new DecoderInstallationDialog();
                next.EnableAddH264DecoderInstallation();
                next.EnableMpeg4DecoderInstallation();
                // H.264 is found installed, MPEG-4 becomes Available, and AAC shows Unavailable
                // because it was not enabled, although its cab is on disk.
                Assert.Equal(new[] { "Installed", "Available", "Unavailable" }, States(next));
            });
        }

        [Fact]
        public void AFailedDownloadLeavesThatPackageInErrorUntilInstalledAgain()
        {
            Ui.Run(() =>
            {
                using var dialog = new DecoderInstallationDialog();
                dialog.EnableAddH264DecoderInstallation();
                dialog.EnableAacDecoderCabInstallation();
                // This vendor serves only the H.264 cab, so the AAC download fails and that
                // package shows Error.
                using (StandIn.Vendor("--cabs h264"))
                {
                    Install(dialog);
                }
                Assert.Equal(new[] { "Installed", "Unavailable", "Error" }, States(dialog));
                Assert.False(dialog.IsAllAvailableDecodersInstalled);

                using (StandIn.Vendor())
                {
                    // A full vendor clears the Error by installing AAC.
                    Install(dialog);
                }
                Assert.Equal(new[] { "Installed", "Unavailable", "Installed" }, States(dialog));
            });
        }

        private static string[] States(Form dialog) =>
            StartTests.Controls(dialog).Select(control => control.Text).Where(text => Enum.TryParse<DecoderPackageState>(text, out _)).ToArray();

        private static void Install(Form dialog)
        {
            dialog.Show();
            StartTests.Controls(dialog).OfType<Button>().Single().PerformClick();
        }
    }
}
