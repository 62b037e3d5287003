/*
 * Exercises channel operations whose effects land in the capture-device registry entries, the PTZ
 * setting, the filter's property page, video preview and the main window's grid. DeviceKey opens a
 * channel's device instance key under a DirectShow filter category, so the tests can read the
 * values ChannelService writes, and it gives null once the key is gone. SyncedChannel creates,
 * synchronizes and refreshes a channel so that its properties reflect the camera. Modal windows
 * are answered from another thread through OnOpenForm. Channels are removed in finally blocks, and
 * after the main window has closed the device services are loaded again with GetChannels first.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DirectShowLib;
using Microsoft.Win32;
using StreamingAssistant.Capture;
using StreamingAssistant.MainWindow;
using Xunit;

namespace StreamingAssistant.Tests
{
    public class ChannelOperationTests
    {
        /// <summary>
        /// The category GUID is written in the registry's form, in braces and upper case;
        /// OpenSubKey returns null when no key has that path, which the removal checks rely on.
        /// </summary>
        private static RegistryKey DeviceKey(Guid category, Channel channel) =>
            Registry.ClassesRoot.OpenSubKey($@"CLSID\{category.ToString("B").ToUpperInvariant()}\Instance\{channel.CaptureDeviceId.InstanceId}");

        private static async Task<Channel> SyncedChannel(ChannelService service, string host, string name)
        {
            var channel = ChannelTests.Create(service, host, "root", "pass", name);
            await service.SynchronizeAsync(channel);
            // The tests read Audio, Ptz and ForceHttps only after RefreshProperties, and they call
            // it again after each change.
            service.RefreshProperties(channel);
            return channel;
        }

        [Fact]
        public async Task AudioDeviceFollowsTheChannel()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.16", "--serial ACCC00000016 --audio aac --user root:pass");
            var service = new ChannelService();
            service.GetChannels();
            var channel = await SyncedChannel(service, "10.77.0.16", "Audio");
            // Although the camera has an AAC stream, a new channel's audio starts Disabled.
            Assert.Equal(AudioState.Disabled, channel.Audio);

            // Enabling audio creates an audio input device key holding the camera's host, serial
            // number, codec, 16000 Hz sample rate, audio on and video off, plus a PassEnc value
            // whose contents are not checked.
            service.SetAudio(channel, true);
            using (var audio = DeviceKey(FilterCategory.AudioInputDevice, channel))
            {
                Assert.Equal(("10.77.0.16", "ACCC00000016", "aac", 16000, 1, 0),
                    (audio.GetValue("Host"), audio.GetValue("SerialNumber"), audio.GetValue("AudioCodec"),
                     audio.GetValue("AudioSampleRate"), audio.GetValue("AudioEnabled"), audio.GetValue("VideoEnabled")));
                Assert.NotNull(audio.GetValue("PassEnc"));
            }

            // Renaming reaches the audio device's FriendlyName as well as the stored channel list,
            // which a new service reads back below.
            service.SetName(channel, "Renamed");
            using (var audio = DeviceKey(FilterCategory.AudioInputDevice, channel))
            {
                Assert.Equal("Renamed", audio.GetValue("FriendlyName"));
            }
            Assert.Contains(new ChannelService().GetChannels(), listed => listed.ChannelName == "Renamed");

            // Disabling audio deletes the audio key, so DeviceKey gives null.
            service.SetAudio(channel, false);
            Assert.Null(DeviceKey(FilterCategory.AudioInputDevice, channel));

            // Audio is enabled again so that RemoveChannel is seen to delete both the audio key
            // and the video key.
            service.SetAudio(channel, true);
            service.RemoveChannel(channel);
            Assert.Null(DeviceKey(FilterCategory.AudioInputDevice, channel));
            Assert.Null(DeviceKey(FilterCategory.VideoInputDevice, channel));
        }

        [Fact]
        public async Task PtzIsSwitchedOnlyWhereTheCameraReportsIt()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.17", "--ptz --user root:pass");
            var service = new ChannelService();
            service.GetChannels();
            var ptz = await SyncedChannel(service, "10.77.0.17", "PTZ");
            // Never synchronized, so nothing is known about this channel's PTZ support.
            var unsynced = ChannelTests.Create(service, "10.77.0.17", "root", "pass", "Not synchronized");
            try
            {
                // Each SetPtz is followed by RefreshProperties, and the reported state follows the
                // switch in both directions.
                service.SetPtz(ptz, true);
                service.RefreshProperties(ptz);
                Assert.Equal(PtzSupport.Enabled, ptz.Ptz);
                service.SetPtz(ptz, false);
                service.RefreshProperties(ptz);
                Assert.Equal(PtzSupport.Disabled, ptz.Ptz);

                // For the unsynchronized channel, SetPtz(true) leaves the video key without a
                // PtzJoystickEnabled value; the key itself exists because Create made it.
                service.SetPtz(unsynced, true);
                using var key = DeviceKey(FilterCategory.VideoInputDevice, unsynced);
                Assert.Null(key.GetValue("PtzJoystickEnabled"));
            }
            finally
            {
                service.RemoveChannel(ptz);
                service.RemoveChannel(unsynced);
            }
        }

        [Fact]
        public async Task PropertyPageChangesTheChannelSettingsAndPreviewOpens()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.18", "--user root:pass");
            var service = new ChannelService();
            service.GetChannels();
            var channel = await SyncedChannel(service, "10.77.0.18", "Settings");
            try
            {
                // The page runs modal on the frame's thread; another thread answers it.
                var answer = Task.Run(() => OnOpenForm("Settings Properties", page =>
                {
                    ((CheckBox)page.Controls["ForceHttps"]).Checked = true;
                    ((Button)page.AcceptButton).PerformClick();
                }));
                // Stays Empty if the preview is never found, which makes the size assertion fail.
                var size = System.Drawing.Size.Empty;
                Ui.Run(() =>
                {
                    // Modal until the other thread presses OK, so the timer below is set up only
                    // after the page has closed.
                    service.ShowPropertySheet(channel, IntPtr.Zero);

                    // A Windows Forms timer ticks on this thread, so it fires only while
                    // ShowVideoPreview keeps messages flowing; the tick finds the preview, records
                    // its client size and closes it so that the call can finish.
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (sender, e) => OnOpenForm("Video Preview", preview =>
                    {
                        // Stopped first so that a later tick does not search for the closed
                        // preview again.
                        timer.Stop();
                        size = preview.ClientSize;
                        preview.Close();
                    });
                    timer.Start();
                    service.ShowVideoPreview(channel);
                });
                // Awaited so the page thread's work has finished before the settings are read
                // back.
                await answer;
                service.RefreshProperties(channel);
                Assert.True(channel.ForceHttps);
                // With no format option the camera's preview opens at a 640 by 480 client area.
                Assert.Equal(new System.Drawing.Size(640, 480), size);
            }
            finally
            {
                service.RemoveChannel(channel);
            }
        }

        /// <summary>
        /// Polls Application.OpenForms up to 100 times at 100 ms, about 10 seconds, for a visible
        /// form with exactly this caption. It runs the action on that form's thread through Invoke
        /// and waits for it to finish. If no form appears it returns without acting, and the
        /// caller's assertions then fail.
        /// </summary>
        private static void OnOpenForm(string text, Action<Form> action)
        {
            for (int i = 0; i < 100; i++)
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.Text == text && open.Visible);
                if (form is not null)
                {
                    form.Invoke(action, form);
                    return;
                }
                Thread.Sleep(100);
            }
        }
    
        [Fact]
        public void MainWindowAppointsOneDefaultAndKeepsNamesUnique()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.19", "--user root:pass");
            var service = new ChannelService();
            service.GetChannels();
            var first = ChannelTests.Create(service, "10.77.0.19", "root", "pass", "First");
            var second = ChannelTests.Create(service, "10.77.0.19", "root", "pass", "Second");
            try
            {
                Ui.Run(() =>
                {
                    using var form = new MainForm();
                    form.Show();
                    var grid = StartTests.Controls(form).OfType<DataGridView>().Single();
                    var channels = grid.Rows.Cast<DataGridViewRow>().Select(row => (Channel)row.DataBoundItem).ToList();
                    // DriverSupport is checked only after every channel's sync has completed.
                    Ui.WaitFor(() => channels.All(channel => channel.Status.State == SyncState.Complete));
                    // Of the two channels, exactly one is the default.
                    Assert.Single(channels, channel => channel.DriverSupport);

                    // Column 1 is the name column, which Rename also uses; row 1 is the second
                    // channel, and making it the default takes DriverSupport from the first.
                    grid.CurrentCell = grid[1, 1];
                    var setDefault = (ToolStripMenuItem)StartTests.Field(form, "setDefaultToolStripMenuItem");
                    setDefault.PerformClick();
                    Assert.Equal(new[] { false, true }, channels.Select(channel => channel.DriverSupport));

                    // An all-space name gives EmptyNameError, another channel's name gives
                    // DuplicateNameError with that name filled in, and an accepted name leaves the
                    // error text empty and is stored trimmed, as the FriendlyName below shows.
                    Assert.Equal(Properties.Resources.EmptyNameError, Rename(grid, " "));
                    Assert.Equal(string.Format(Properties.Resources.DuplicateNameError, channels[0].ChannelName),
                        Rename(grid, channels[0].ChannelName));
                    Assert.Equal("", Rename(grid, "  New name "));
                    using var key = DeviceKey(FilterCategory.VideoInputDevice, channels[1]);
                    Assert.Equal("New name", key.GetValue("FriendlyName"));
                    form.Close();
                });
            }
            finally
            {
                // Closing the window disposed the shared device services; listing loads them again.
                service.GetChannels();
                service.RemoveChannel(first);
                service.RemoveChannel(second);
            }
        }

        [Fact]
        public async Task MainWindowClosesAfterANewChannelsSyncFaulted()
        {
            StandIn.RegisterCaptureFilter();
            using var camera = StandIn.Camera("10.77.0.65", "--user root:pass");
            Channel channel = null;
            // Starts completed so that the await in finally works even if Ui.Run fails before the
            // page thread is started.
            var answer = Task.CompletedTask;
            try
            {
                Ui.Run(() =>
                {
                    using var form = new MainForm();
                    form.Show();
                    // Added as the Add dialog adds it; the wrong password keeps it not installed.
                    channel = ChannelTests.Create((ChannelService)StartTests.Field(form, "channelService"), "10.77.0.65", "root", "wrong", "Faulted");
                    // AddChannelToList is private; it returns the grid row of the added channel,
                    // which is then selected so that the Properties menu item acts on it.
                    var index = (int)typeof(MainForm).GetMethod("AddChannelToList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { channel });
                    var grid = StartTests.Controls(form).OfType<DataGridView>().Single();
                    grid.CurrentCell = grid[1, index];
                    Ui.WaitFor(() => channel.Status.State == SyncState.Complete);
                    Assert.Equal(SyncResult.AuthenticationFailure, channel.Status.Result);

                    // A host the sync cannot make an address of, typed on the property page, makes
                    // the next sync fault.
                    answer = Task.Run(() => OnOpenForm("Faulted Properties", page =>
                    {
                        page.Controls["Host"].Text = "10.77.0. 65";
                        ((CheckBox)page.Controls["ForceHttps"]).Checked = true;
                        ((Button)page.AcceptButton).PerformClick();
                    }));
                    ((ToolStripMenuItem)StartTests.Field(form, "propertiesToolStripMenuItem")).PerformClick();
                    // Waits for both the page thread and the sync that the property change starts.
                    Ui.WaitFor(() => answer.IsCompleted && channel.Status.State == SyncState.Complete);
                    Assert.Equal(SyncResult.Error, channel.Status.Result);

                    // DoEvents processes the pending close messages, so the form must already be
                    // hidden even though the channel's last sync faulted.
                    form.Close();
                    Application.DoEvents();
                    Assert.False(form.Visible);
                });
            }
            finally
            {
                // The page thread finishes before cleanup, and a new service loads the list before
                // removing; channel is null if the failure came before Create.
                await answer;
                var service = new ChannelService();
                service.GetChannels();
                if (channel is not null) service.RemoveChannel(channel);
            }
        }

        /// <summary>Types a name into the current row's name cell; the row's error text tells the outcome.</summary>
        private static string Rename(DataGridView grid, string name)
        {
            // The name column of the current row is used whatever cell was current before.
            grid.CurrentCell = grid[1, grid.CurrentCell.RowIndex];
            grid.BeginEdit(true);
            grid.EditingControl.Text = name;
            // Ending the edit runs the grid's validation, which puts any refusal into the row's
            // ErrorText.
            grid.EndEdit();
            var error = grid.Rows[grid.CurrentCell.RowIndex].ErrorText;
            // CancelEdit and the second EndEdit drop any text left in the editor and leave edit
            // mode, so the next call starts from the stored name.
            grid.CancelEdit();
            grid.EndEdit();
            return error;
        }
    }
}
