/*
 * Drives the update check against a local vendor process started by StandIn.Vendor, whose output
 * logs the requests it receives. The first test checks that RequestLatestVersionAsync returns the
 * version, publication date and link from the answer. The second opens the main window twice with
 * different last-check times. It checks that the update bar is built from the saved settings, and
 * that exactly one version request reaches the vendor. Settings are reloaded at the end to discard
 * the values the test set.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using StreamingAssistant.CheckForUpdate;
using StreamingAssistant.MainWindow;
using StreamingAssistant.Properties;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class UpdateTests
    {
        [Fact]
        public async Task TheVendorSiteAnswersTheLatestVersionAndItsLink()
        {
            using var vendor = StandIn.Vendor("--version 2.1.0.0 --release-date 2026-11-30 --link http://www.vendor.example/download/sa-2.1.exe");
            var latest = await new CheckForUpdateService().RequestLatestVersionAsync(new Version(1, 0, 0, 0), true);
            Assert.Equal((new Version(2, 1, 0, 0), new DateTime(2026, 11, 30), new Uri("http://www.vendor.example/download/sa-2.1.exe")),
                (latest.Version, latest.PublicationDate, latest.Link));
        }

        [Fact]
        public void TheVendorSiteIsAskedOnlyWhenTheLastCheckIsOverFourteenDaysOld()
        {
            StartTests.RegisterCaptureFilter(typeof(StartTests).Assembly.Location);
            // An answer whose version does not parse: the check fails and saves no settings.
            using var vendor = StandIn.Vendor("--version unparsable");
            // Gives the bar a version and a link to show, since the vendor's answer never parses.
            Settings.Default.LatestVersion = "9.0.0.0";
            Settings.Default.DownloadLink = new Uri("http://www.vendor.example/download/setup.exe");
            try
            {
                Settings.Default.LastCheckForUpdate = DateTime.UtcNow.AddDays(-13);
                // 13 days is inside the fourteen-day window, so the bar must come from the saved
                // values and no request is made.
                Assert.True(ShowsUpdateBar());

                Settings.Default.LastCheckForUpdate = DateTime.UtcNow.AddDays(-15);
                // The result is ignored: only the request that this opening sends to the vendor
                // matters.
                ShowsUpdateBar();
                // The request can arrive after the window has closed, so the output is polled for
                // up to 100 × 100 ms.
                for (int i = 0; i < 100 && !vendor.Output.Contains("prodversion"); i++) Thread.Sleep(100);
                // Exactly one match across both openings proves the 13-day opening sent none.
                Assert.Single(Regex.Matches(vendor.Output, "keyword=prodversion"));
            }
            finally
            {
                Settings.Default.Reload();
            }
        }

        private static bool ShowsUpdateBar()
        {
            var shown = false;
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Read straight after Show with no message pumping, so the label must exist once
                // Show returns.
                shown = StartTests.Controls(form).OfType<Label>().Any(label => label.Text == Resources.ProgramUpdateNotificationDescription);
                form.Close();
            });
            return shown;
        }
    }
}
