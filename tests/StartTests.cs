/*
 * Checks that the capture filter counts as installed only when its registered class points at an
 * existing file, that the main window opens with its title and an empty grid and then closes, that
 * every help id has a topic file, and that an AnyCPU build is not taken as 64-bit. Window code
 * runs through Ui.Run on the message-loop thread. The update tests also use RegisterCaptureFilter
 * and Controls. Tests share the registry entry and the settings, so the assembly attribute runs
 * them one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using StreamingAssistant.Help;
using StreamingAssistant.MainWindow;
using StreamingAssistant.Service;
using StreamingAssistant.Util;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StreamingAssistant.Tests
{
    public class StartTests
    {
        private const string FilterServerKey = @"CLSID\{D9BF4085-E5A6-4320-A626-5318CB7D57D0}\InprocServer32";

        /// <summary>Registers the capture filter's class with the given file, as its installer would.</summary>
        internal static void RegisterCaptureFilter(string file)
        {
            using var key = Registry.ClassesRoot.CreateSubKey(FilterServerKey);
            // A null name sets the key's default value, which holds the server file's path.
            key.SetValue(null, file);
        }

        [Fact]
        public void CaptureFilterCountsAsInstalledOnlyWithItsFile()
        {
            var service = new ComponentService();
            // Passing false means no exception when the key is absent, so the test starts
            // unregistered whatever ran before.
            Registry.ClassesRoot.DeleteSubKeyTree(FilterServerKey, false);
            Assert.False(service.IsCaptureFilterInstalled());

            // A registered path whose file does not exist must still read as not installed.
            RegisterCaptureFilter(Path.Combine(Path.GetTempPath(), "no-such-filter.dll"));
            Assert.False(service.IsCaptureFilterInstalled());

            // Any existing file passes, and the test assembly's own path always exists.
            RegisterCaptureFilter(typeof(StartTests).Assembly.Location);
            Assert.True(service.IsCaptureFilterInstalled());
        }

        [Fact]
        public void MainWindowOpensWithTheProductNameAndClosesWithNothingPending()
        {
            RegisterCaptureFilter(typeof(StartTests).Assembly.Location);
            Ui.Run(() =>
            {
                using var form = new MainForm();
                form.Show();
                // Pumps the load and show messages before the title and grid are read.
                Application.DoEvents();

                Assert.Equal("TELVONEX Streaming Assistant", form.Text);
                // Single fails unless the whole control tree holds exactly one grid.
                var grid = Controls(form).OfType<DataGridView>().Single();
                Assert.Equal(0, grid.Rows.Count);

                form.Close();
                // Lets the close messages run, so Visible reflects the closed window.
                Application.DoEvents();
                Assert.False(form.Visible);
            });
        }

        [Fact]
        public void EveryHelpIdHasATopic()
        {
            foreach (HelpId helpId in Enum.GetValues(typeof(HelpId)))
            {
                Assert.False(string.IsNullOrEmpty(HelpIdFileNames.HelpListFiles[helpId]));
            }
        }

        [Fact]
        public void AnyCpuBuildDoesNotCountAs64Bit()
        {
            Assert.False(NativeCOMFileInfo.Is64BitOSTargeted());
        }

        internal static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            // Pre-order, depth first: a form holding a panel that holds a grid yields the panel,
            // then the grid.
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Controls(child)));
        }

        /// <summary>A private field of the window, such as a menu item that only its row menu shows.</summary>
        internal static object Field(MainForm form, string name)
        {
            // GetField returns null for an unknown name, so a misspelt name throws here.
            return typeof(MainForm).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }
    }
}
