/*
 * Asks devices on the network for their video ports and views, downloads a snapshot for each, and
 * lists in a grid the ones whose port is not on the ignore list, each with a check box for making
 * a new channel. Devices come in through AddDevice, and the caller keeps the ignore list in step
 * through AddToIgnoreList and RemoveFromIgnoreList. The found devices are kept by serial number,
 * each holding either its sources or a Refused flag set by an HTTP 401 answer. FillRows rebuilds
 * the grid from that state and from the ignore list, but only while the dialog is visible, so
 * showing the dialog fills it. Refresh forgets every device and raises OnRefreshRequested, Log in
 * asks the selected row's device again with the typed credentials, and SelectedMediaSources turns
 * the checked source rows into MediaSource values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Axis.LoggerRegistryConfig;
using StreamingAssistant.Network;

namespace StreamingAssistant.SearchChannel
{
    /// <summary>
    /// Lists the video ports and views of the devices found on the network that are not on the ignore
    /// list (the ports that already have channels), each with a snapshot and a check box.
    /// </summary>
    class MediaSourceSearchDialog : Form
    {
        /// <summary>
        /// Every request to a device goes through this: device info, views, snapshot URL,
        /// credentials and their update.
        /// </summary>
        private readonly IDeviceService deviceService = new DeviceService();
        /// <summary>
        /// Keys compare by serial number and port through VideoPort.Equals. The credentials stored
        /// with them are reused by AddDevice for a device that arrives without a user name.
        /// </summary>
        private readonly Dictionary<VideoPort, NetworkCredential> ignoreList = new Dictionary<VideoPort, NetworkCredential>();
        /// <summary>
        /// Keyed by serial number, so a device that is asked again replaces its earlier entry
        /// instead of adding a second one.
        /// </summary>
        private readonly Dictionary<string, FoundDevice> devices = new Dictionary<string, FoundDevice>();
        private readonly DataGridView grid;
        private readonly TextBox userNameBox;
        private readonly TextBox passwordBox;

        public MediaSourceSearchDialog()
        {
            this.Text = "New devices";
            this.ClientSize = new Size(720, 480);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;

            this.grid = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            this.grid.RowTemplate.Height = 60;
            // A click on a check box counts at once, not only when the cell is left.
            this.grid.CurrentCellDirtyStateChanged += (sender, e) => this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // The column order is relied on elsewhere: SelectedMediaSources reads Cells[0] as the
            // check value, and FillRows passes the values in the order check, snapshot, source,
            // host.
            this.grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Add", FillWeight = 10 });
            this.grid.Columns.Add(new DataGridViewImageColumn { HeaderText = "Snapshot", FillWeight = 20, ImageLayout = DataGridViewImageCellLayout.Zoom });
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Source", FillWeight = 50, ReadOnly = true });
            this.grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Host", FillWeight = 20, ReadOnly = true });

            this.userNameBox = new TextBox { Width = 100 };
            this.passwordBox = new TextBox { Width = 100, UseSystemPasswordChar = true };
            var logInButton = new Button { Text = "Log in", AutoSize = true };
            logInButton.Click += this.LogInButton_Click;
            var refreshButton = new Button { Text = "Refresh", AutoSize = true };
            refreshButton.Click += this.RefreshButton_Click;
            // Because both buttons set DialogResult, clicking either closes the modal dialog
            // without a click handler of its own.
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(4) };
            buttons.Controls.Add(new Label { Text = "User name:", AutoSize = true, Margin = new Padding(3, 8, 0, 0) });
            buttons.Controls.Add(this.userNameBox);
            buttons.Controls.Add(new Label { Text = "Password:", AutoSize = true, Margin = new Padding(3, 8, 0, 0) });
            buttons.Controls.Add(this.passwordBox);
            buttons.Controls.AddRange(new Control[] { logInButton, refreshButton, okButton, cancelButton });

            this.Controls.Add(this.grid);
            this.Controls.Add(buttons);
        }

        /// <summary>
        /// Raised only by AddDevice, and only when something is left to offer after the grid is
        /// rebuilt.
        /// </summary>
        public event EventHandler OnNewChannels;
        public event EventHandler OnRefreshRequested;

        /// <summary>
        /// True when no port is left to offer and no device waits for its user name and password.
        /// </summary>
        public bool IsEmpty => !this.devices.Values.Any(device => device.Refused || this.Offered(device).Any());

        /// <summary>
        /// A row counts only when its first cell holds a boxed true and its Tag is a Source. An
        /// untouched cell and a refused device's row, whose Tag is a FoundDevice, never count.
        /// ToList copies the result, so FillRows can clear the grid after reading it.
        /// </summary>
        public IEnumerable<MediaSource> SelectedMediaSources =>
            this.grid.Rows.Cast<DataGridViewRow>().Where(row => true.Equals(row.Cells[0].Value) && row.Tag is Source)
                .Select(row => (Source)row.Tag)
                .Select(source => new MediaSource(source.Device, source.Port, false))
                .ToList();

        /// <summary>
        /// Asks the device for its ports, unless it was already asked at the same address with the
        /// same credentials. A device that comes without credentials is asked with those it was last
        /// asked with, or else with those of its channels on the ignore list.
        /// </summary>
        public void AddDevice(Device device)
        {
            // known stays null for a device not seen since the dialog was created or last
            // refreshed.
            this.devices.TryGetValue(device.SerialNumber, out var known);
            if (string.IsNullOrEmpty(device.UserName))
            {
                // Example: a device arrives with an empty user name. If the entry already held for
                // it has a user name, that user name and password are used. Otherwise the first
                // ignore-list entry with the same serial number and a non-empty user name is used.
                // If neither exists, credentials is null and the device is asked as it came.
                var credentials = known != null && !string.IsNullOrEmpty(known.Device.UserName)
                    ? new NetworkCredential(known.Device.UserName, known.Device.Password)
                    : this.ignoreList.Where(item => item.Key.SerialNumber == device.SerialNumber && item.Value.UserName != "")
                        .Select(item => item.Value).FirstOrDefault();
                if (credentials != null)
                {
                    device = this.deviceService.UpdateCredentials(device, credentials.UserName, credentials.Password);
                }
            }

            // Same host, HTTP port, user name and password as the entry held means nothing
            // changed, so no request is sent and no event is raised. This also holds for a device
            // that was refused with these same credentials.
            if (known != null && known.Device.Host == device.Host && known.Device.HttpPort == device.HttpPort &&
                known.Device.UserName == device.UserName && known.Device.Password == device.Password)
            {
                return;
            }

            this.Ask(device);
            this.FillRows();
            if (!this.IsEmpty)
            {
                this.OnNewChannels?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddToIgnoreList(VideoPort videoPort, string userName, string password)
        {
            this.ignoreList[videoPort] = new NetworkCredential(userName, password);
            this.FillRows();
        }

        public void RemoveFromIgnoreList(VideoPort videoPort)
        {
            this.ignoreList.Remove(videoPort);
            this.FillRows();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.FillRows();
        }

        private void Ask(Device device)
        {
            // If the device answers 401, the stored entry keeps the device as it was passed in,
            // with the credentials that were refused.
            var found = new FoundDevice { Device = device };
            try
            {
                found.Device = this.deviceService.RequestDeviceInfo(device);
                // As in the Add Channel dialog, an audio-only device has no video source and uses video port 1.
                for (int port = 1; port <= Math.Max(1, found.Device.NumVideoSources); port++)
                {
                    found.Sources.Add(new Source(found.Device, port.ToString(), "video port " + port));
                }
                foreach (var view in this.deviceService.DownloadDeviceViews(found.Device))
                {
                    found.Sources.Add(new Source(found.Device, view.VideoPort, view.Name));
                }
                // DownloadSnapshot catches its own WebException, so a failed snapshot leaves
                // Snapshot null instead of ending the loop.
                foreach (var source in found.Sources)
                {
                    source.Snapshot = this.DownloadSnapshot(found.Device, source.Port);
                }
            }
            catch (WebException e) when ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Sources added before the 401 stay in found.Sources. For example, a refusal that
                // comes from DownloadDeviceViews leaves the video ports in place, so the device
                // can show both its refused row and source rows.
                found.Refused = true;
            }
            catch (WebException e)
            {
                // For any other web error nothing is stored, so an earlier entry for this serial
                // number stays as it was.
                Log.Warn("Failed to ask the device at " + device.Host + " for its video ports.", e);
                return;
            }
            // Stored under the serial number of the device passed in, not the one
            // RequestDeviceInfo returned.
            this.devices[device.SerialNumber] = found;
        }

        private Image DownloadSnapshot(Device device, string port)
        {
            try
            {
                using (var client = new WebClient { Credentials = this.deviceService.GetCredentialsToUse(device) })
                {
                    // The MemoryStream is left open because an Image made by Image.FromStream
                    // needs its stream for as long as the image lives.
                    return Image.FromStream(new MemoryStream(client.DownloadData(this.deviceService.GetThumbnailUrl(device, port))));
                }
            }
            catch (WebException e)
            {
                Log.Warn("Failed to download a snapshot from " + device.Host + ".", e);
                return null;
            }
        }

        private IEnumerable<Source> Offered(FoundDevice device)
        {
            // Views carry port strings that can match a video port. Example: if port "1" is on the
            // ignore list, both "video port 1" and a view whose VideoPort is "1" are hidden.
            return device.Sources.Where(source => !this.ignoreList.ContainsKey(new VideoPort(device.Device.SerialNumber, source.Port)));
        }

        /// <summary>
        /// Lists the offered sources, and a row for each device that refused to answer, while the
        /// dialog is shown. Checked sources stay checked.
        /// </summary>
        private void FillRows()
        {
            // A hidden dialog skips the rebuild. OnVisibleChanged calls this method again when the
            // dialog is shown.
            if (!this.Visible)
            {
                return;
            }

            // The checked ports are saved by serial number and port before Clear discards the
            // rows. A video port and a view with the same port string map to the same VideoPort,
            // so checking one of them comes back as both checked.
            var selected = this.SelectedMediaSources.Select(source => new VideoPort(source.Device.SerialNumber, source.VideoPort)).ToList();
            this.grid.Rows.Clear();
            foreach (var device in this.devices.Values)
            {
                if (device.Refused)
                {
                    // A 1x1 bitmap fills the image cell, and the check cell is read-only so this
                    // row can never be selected as a source. The FoundDevice Tag lets
                    // LogInButton_Click find the device.
                    int index = this.grid.Rows.Add(false, new Bitmap(1, 1), device.Device.Model + ": give the user name and password below and press Log in", device.Device.Host);
                    this.grid.Rows[index].Tag = device;
                    this.grid.Rows[index].Cells[0].ReadOnly = true;
                }
                foreach (var source in this.Offered(device))
                {
                    bool isChecked = selected.Contains(new VideoPort(device.Device.SerialNumber, source.Port));
                    // A failed snapshot (null) is shown as a 1x1 bitmap.
                    int index = this.grid.Rows.Add(isChecked, source.Snapshot ?? new Bitmap(1, 1), device.Device.Model + ", " + source.Name, device.Device.Host);
                    this.grid.Rows[index].Tag = source;
                }
            }
        }

        /// <summary>
        /// Forgets the devices found so far, so that those no longer on the network go away, and has
        /// them searched for again.
        /// </summary>
        private void RefreshButton_Click(object sender, EventArgs e)
        {
            // Refused entries are cleared as well. Because AddDevice compares against the held
            // entries, every device reported again after this is asked afresh.
            this.devices.Clear();
            this.FillRows();
            this.OnRefreshRequested?.Invoke(this, EventArgs.Empty);
        }

        private void LogInButton_Click(object sender, EventArgs e)
        {
            if (this.grid.SelectedRows.Count == 0)
            {
                return;
            }

            var tag = this.grid.SelectedRows[0].Tag;
            // Log in works from either kind of row: a source row gives its Source's device, and a
            // refused row gives its FoundDevice's device.
            var device = tag is Source source ? source.Device : ((FoundDevice)tag).Device;
            this.Ask(this.deviceService.UpdateCredentials(device, this.userNameBox.Text, this.passwordBox.Text));
            this.FillRows();
            // The entry is read again after Ask. Refused is still true when the device answered
            // 401 to the typed credentials.
            if (this.devices.TryGetValue(device.SerialNumber, out var found) && found.Refused)
            {
                MessageBox.Show(this, "The device refused the user name and password.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Device holds the device as RequestDeviceInfo returned it, or the device as asked if that
        /// request was refused. Refused is set only on a 401.
        /// </summary>
        private class FoundDevice
        {
            public Device Device;
            public bool Refused;
            public readonly List<Source> Sources = new List<Source>();
        }

        /// <summary>
        /// Port is either a video port number as a string or a view's VideoPort. Snapshot is null
        /// when the download failed.
        /// </summary>
        private class Source
        {
            public Source(Device device, string port, string name)
            {
                Device = device;
                Port = port;
                Name = name;
            }

            public Device Device { get; private set; }
            public string Port { get; private set; }
            public string Name { get; private set; }
            public Image Snapshot { get; set; }
        }
    }
}
