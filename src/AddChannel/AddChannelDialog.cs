/*
 * Builds a dialog whose Connect click asks a device for its info and views, and whose OK click
 * turns the chosen list entry into a MediaSource. The device field is the link between the two
 * handlers. Connect sets it only when both requests succeed, and only then enables OK, so OK
 * always sees a device and a selection. The caller reads MediaSource after ShowDialog returns OK.
 */
using System;
using System.Net;
using System.Windows.Forms;
using StreamingAssistant.Network;

namespace StreamingAssistant.AddChannel
{
    /// <summary>
    /// Asks a device given by host, ports and credentials for its model and sources, and gives the
    /// chosen video port or view as the MediaSource of a new channel. OK is enabled only once the
    /// device has answered.
    /// </summary>
    class AddChannelDialog : Form
    {
        /// <summary>
        /// Its requests throw WebException on a failed connection or refused credentials, and
        /// ConnectButton_Click catches that as the failure case.
        /// </summary>
        private readonly IDeviceService deviceService = new DeviceService();
        private readonly TextBox hostTextBox = new TextBox { Name = "hostTextBox" };
        /// <summary>
        /// The port boxes keep values within 1 to 65535, so the int casts in ConnectButton_Click
        /// cannot overflow.
        /// </summary>
        private readonly NumericUpDown httpPortUpDown = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 80 };
        private readonly NumericUpDown httpsPortUpDown = new NumericUpDown { Minimum = 1, Maximum = 65535, Value = 443 };
        private readonly TextBox userNameTextBox = new TextBox { Name = "userNameTextBox" };
        private readonly TextBox passwordTextBox = new TextBox { Name = "passwordTextBox", UseSystemPasswordChar = true };
        private readonly CheckBox useHttpsCheckBox = new CheckBox { Text = "Use HTTPS" };
        private readonly CheckBox allowUntrustedCheckBox = new CheckBox { Text = "Allow untrusted certificate" };
        private readonly Button connectButton = new Button { Name = "connectButton", Text = "Connect" };
        private readonly Label resultLabel = new Label { Name = "resultLabel" };
        /// <summary>
        /// Each entry is a DeviceView shown by its Name property. The list stays hidden until a
        /// device offers more than one source.
        /// </summary>
        private readonly ListBox sourceListBox = new ListBox { Name = "sourceListBox", DisplayMember = "Name", Visible = false };
        /// <summary>
        /// Besides closing the dialog with OK, the click runs OkButton_Click, which sets
        /// MediaSource first.
        /// </summary>
        private readonly Button okButton = new Button { Name = "okButton", Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        /// <summary>
        /// Holds the answer to RequestDeviceInfo, not the request built from the text boxes, so it
        /// carries the serial number, model and source counts.
        /// </summary>
        private Device device;

        public AddChannelDialog()
        {
            this.Text = "Add Channel";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new System.Drawing.Size(380, 400);

            // The rows are 28 pixels apart, with the two check boxes closer at 24.
            AddRow("Host:", this.hostTextBox, 12);
            AddRow("HTTP port:", this.httpPortUpDown, 40);
            AddRow("HTTPS port:", this.httpsPortUpDown, 68);
            AddRow("User name:", this.userNameTextBox, 96);
            AddRow("Password:", this.passwordTextBox, 124);
            AddRow("", this.useHttpsCheckBox, 152);
            AddRow("", this.allowUntrustedCheckBox, 176);
            this.connectButton.SetBounds(12, 206, 100, 23);
            this.connectButton.Click += ConnectButton_Click;
            this.resultLabel.SetBounds(12, 236, 356, 40);
            this.sourceListBox.SetBounds(12, 280, 356, 80);
            this.okButton.SetBounds(212, 368, 75, 23);
            this.okButton.Click += OkButton_Click;
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelButton.SetBounds(293, 368, 75, 23);
            this.CancelButton = cancelButton;
            // The labelled rows are already added by AddRow, so only the remaining controls are
            // added here.
            this.Controls.AddRange(new Control[] { this.connectButton, this.resultLabel, this.sourceListBox, this.okButton, cancelButton });
        }

        public MediaSource MediaSource { get; private set; }

        /// <summary>
        /// Puts the caption at x 12, 3 pixels lower than the control so the texts line up, and the
        /// control at x 130. For example, the Host row at top 12 gets its label at 15.
        /// </summary>
        private void AddRow(string text, Control control, int top)
        {
            this.Controls.Add(new Label { Text = text, Left = 12, Top = top + 3, Width = 110 });
            control.SetBounds(130, top, 238, 22);
            this.Controls.Add(control);
        }

        private void ConnectButton_Click(object sender, EventArgs e)
        {
            // Clears the previous result first, so a failed or rejected attempt leaves OK disabled
            // and no old sources visible.
            this.okButton.Enabled = false;
            this.sourceListBox.Visible = false;
            this.sourceListBox.Items.Clear();

            string host = this.hostTextBox.Text.Trim();
            if (host.Length == 0)
            {
                this.resultLabel.Text = "Enter the host name or IP address of the device.";
                return;
            }

            // Only two security states come from this dialog: HTTPS forced, or none.
            var security = this.useHttpsCheckBox.Checked ? SecurityFlags.forceHttps : SecurityFlags.None;
            // Serial number, model and counts start empty or zero. RequestDeviceInfo returns a new
            // Device with them filled in from the parameter list.
            var request = new Device(host, "", "", (int)this.httpPortUpDown.Value, (int)this.httpsPortUpDown.Value,
                this.userNameTextBox.Text, this.passwordTextBox.Text, 0, 0, 0, security);

            // The certificate exception has to be registered before the first request, as for channels.
            Program.CertificateService.AddException(host, this.allowUntrustedCheckBox.Checked);

            try
            {
                this.device = this.deviceService.RequestDeviceInfo(request);

                // An audio-only device has no video source and uses video port 1.
                for (int port = 1; port <= Math.Max(1, this.device.NumVideoSources); port++)
                {
                    // With 0 video sources the loop still adds port 1. With 4 sources it adds
                    // ports 1 to 4.
                    this.sourceListBox.Items.Add(new DeviceView(port.ToString(), port.ToString()));
                }
                // The views get the video ports after the sources. With 4 sources and 2 views they
                // get ports 5 and 6.
                foreach (var view in this.deviceService.DownloadDeviceViews(this.device))
                {
                    this.sourceListBox.Items.Add(view);
                }
            }
            catch (WebException ex)
            {
                // The list stays hidden and OK stays disabled, so a failed attempt cannot be
                // confirmed.
                this.resultLabel.Text = "Connection failed: " + ex.Message;
                return;
            }

            this.resultLabel.Text = string.Format("{0}, serial number {1}", this.device.Model, this.device.SerialNumber);
            // The loop always adds at least port 1, so index 0 exists.
            this.sourceListBox.SelectedIndex = 0;
            // With a single entry there is nothing to choose, so the list stays hidden and port 1
            // is used.
            this.sourceListBox.Visible = this.sourceListBox.Items.Count > 1;
            this.okButton.Enabled = true;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Every list entry is a DeviceView, so the cast holds.
            var videoPort = ((DeviceView)this.sourceListBox.SelectedItem).VideoPort;
            this.MediaSource = new MediaSource(this.device, videoPort, this.allowUntrustedCheckBox.Checked);
        }
    }
}
