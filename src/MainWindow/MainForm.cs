/*
 * Shows the user's capture channels in a data-bound grid and keeps each one synchronized with its
 * device. Channels enter the binding source from the saved list, the add dialog or the discovery
 * search dialog. Each one is passed to Synchronize, which starts an async sync and handles the
 * result on the UI thread: status, decoder checks, default-channel selection and context-menu
 * state. Discovery events feed the search dialog and repair the host and ports of known channels.
 * At most one channel carries DriverSupport, and the streaming service restarts whenever that
 * choice changes. Closing waits for pending installation syncs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Axis.LoggerRegistryConfig;
using StreamingAssistant.Capture;
using StreamingAssistant.CheckForUpdate;
using StreamingAssistant.DecoderInstallation;
using StreamingAssistant.Discovery;
using StreamingAssistant.Help;
using StreamingAssistant.Network;
using StreamingAssistant.Properties;
using StreamingAssistant.SearchChannel;
using StreamingAssistant.Service;
using StreamingAssistant.Util;


namespace StreamingAssistant.MainWindow
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Pixels trimmed from each side of the status-icon cell before a thumbnail is scaled into
        /// it. A 56-pixel column and a 44-pixel row give 56 − 8 by 44 − 8, which is a 48×36
        /// thumbnail.
        /// </summary>
        private const int ThumbnailPadding = 4;

        /// <summary>
        /// One instance serves three purposes: it supplies the window title, it gives the version
        /// compared in the update check, and it is shown from the About menu item.
        /// </summary>
        private readonly AboutBox aboutBox = new AboutBox();
        /// <summary>
        /// Kept for the form's lifetime. It collects discovered devices and keeps an ignore list of
        /// video ports that already have a channel, so the same port is not offered twice.
        /// </summary>
        private readonly MediaSourceSearchDialog mediaSourceSearchDialog = new MediaSourceSearchDialog();
        /// <summary>
        /// Kept for the form's lifetime, so the decoders enabled by CheckDecoders add up across
        /// every channel that has been synchronized.
        /// </summary>
        private readonly DecoderInstallationDialog decoderInstallationDialog = new DecoderInstallationDialog();
        /// <summary>
        /// Sync tasks started for channels that were not yet installed. FormClosing waits on them.
        /// The closing dialog also reads this list from a background task, so additions take a
        /// lock.
        /// </summary>
        private readonly List<Task<SyncResult>> installationTaskList = new List<Task<SyncResult>>();
        
        /// <summary>
        /// Holds the notification bars. It only becomes visible once MainForm_Load puts it in the
        /// first row of the table layout.
        /// </summary>
        private NotificationBarContainer notificationContainer;
        private NotificationBar newChannelsNotificationBar;
        private NotificationBar installDecodersNotificationBar;
        private NotificationBar serviceNotInstalledNotificationBar;
        private NotificationBar serviceNotStartedNotificationBar;

        private IHelpService helpService;

        private IDiscoveryService discoveryService;
        private IChannelService channelService;
        private ComponentService componentsService;
        private StreamingService streamingService;

        /// <summary>
        /// True only when both the targeted and the running OS are 64-bit. In that case no channel
        /// may be the default, the set-default menu item is hidden, and an information bar is
        /// shown.
        /// </summary>
        private bool is64BitVersion;

        public MainForm()
        {
            // Computed before the rest of the constructor because the notification setup below
            // depends on it.
            this.is64BitVersion = NativeCOMFileInfo.Is64BitOSTargeted() && NativeCOMFileInfo.Is64BitOS();

            InitializeComponent();

            this.toolStrip.BackColor = TelvonexColors.Grey2;
            this.channelDataGridView.DefaultCellStyle.SelectionBackColor = TelvonexColors.Blue4;
            this.channelDataGridView.DefaultCellStyle.ForeColor = TelvonexColors.Grey8;
            this.channelDataGridView.GridColor = TelvonexColors.Grey5;
            this.borderPanel.BackColor = TelvonexColors.Grey2;

            // Replaces the window title set in the designer with the product name from the
            // assembly attributes.
            this.Text = aboutBox.AssemblyProduct;

            this.helpService = new HelpService();
            this.helpService.AssignControlHelpId(this, HelpId.Overview);

            this.discoveryService = new DiscoveryService();
            this.channelService = new ChannelService();
            this.componentsService = new ComponentService();
            this.streamingService = new StreamingService();

            // These events can arrive off the UI thread. Their handlers therefore reach the
            // controls through BeginInvoke.
            this.streamingService.OnStarted += this.StreamingService_OnStarted;
            this.streamingService.OnFailedStart += this.StreamingService_OnFailedStarted;

            // The border choice depends on the system message-box font, so it is read at run time
            // and not fixed in the designer.
            this.channelDataGridView.ColumnHeadersBorderStyle = this.ProperColumnHeadersBorderStyle;

            this.notificationContainer = new NotificationBarContainer();
            this.newChannelsNotificationBar = new NotificationBar(
                Resources.NewDevicesNotificationDescription, Resources.NewDevicesNotificationAction);
            this.newChannelsNotificationBar.OnAction += this.NewChannelsNotificationBar_OnAction;
            this.installDecodersNotificationBar = new NotificationBar(
                Resources.InstallDecodersNotificationDescription, Resources.InstallDecodersNotificationAction);
            this.installDecodersNotificationBar.OnAction += this.InstallDecodersNotificationBar_OnAction;
            // The 64-bit bar has no action text and no OnAction handler. It is shown straight away
            // and only gives information.
            if (is64BitVersion)
            {
                var x64BitNotificationBar = new NotificationBar(Resources.X64BitNotification, string.Empty);
                x64BitNotificationBar.BackColor = TelvonexColors.Blue5;
                x64BitNotificationBar.ForeColor = Color.White;
                this.notificationContainer.ShowNotificationBar(x64BitNotificationBar);
            }
            this.serviceNotInstalledNotificationBar = new NotificationBar(Resources.ServiceNotInstalled, "");
            // Its action retries the service start. If that start also fails, OnFailedStart shows
            // the bar again.
            this.serviceNotStartedNotificationBar = new NotificationBar(Resources.StartServiceFailed, Resources.RetryStartService);
            this.serviceNotStartedNotificationBar.OnAction += this.ServiceNotStartedNotificationBar_OnAction;

            this.mediaSourceSearchDialog.OnNewChannels += this.ChannelSearchDialog_OnNewChannels;
            this.mediaSourceSearchDialog.OnRefreshRequested += this.MediaSourceSearchDialog_OnRefreshRequested;

            // Subscribed here, but discovery itself only starts in OnShown.
            this.discoveryService.OnNewDevice += this.DiscoveryService_OnNewDevice;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Discovery starts once the window has loaded: until then Mono's InvokeRequired answers
            // false on every thread, so a device found earlier would be handled off the UI thread.
            this.discoveryService.StartNewDiscovery();
        }

      

        public DataGridViewHeaderBorderStyle ProperColumnHeadersBorderStyle
        {
            get
            {
                // Returns None when the message-box font is Segoe UI and Raised for any other
                // font.
                return SystemFonts.MessageBoxFont.Name == "Segoe UI" ? DataGridViewHeaderBorderStyle.None : DataGridViewHeaderBorderStyle.Raised;
                
            }
        }

        /// <summary>
        /// The container takes row 0, whose default style sizes it to its content. The grid sits in
        /// row 1, which has the 100% row style, so the grid takes up whatever space the bars leave.
        /// </summary>
        private void AddNotificationBarContainer()
        {
            this.tableLayoutPanel.Controls.Add(this.notificationContainer, 0, 0);
            this.notificationContainer.Dock = DockStyle.Fill;
            this.notificationContainer.TabIndex = 1;
        }

        /// <summary>
        /// The channel is added to the binding source before Synchronize runs, so RefreshChannel
        /// can find its index once the sync ends. Its video port is then added to the search
        /// dialog's ignore list. The returned row index lets callers select and scroll to the new
        /// row.
        /// </summary>
        private int AddChannelToList(Channel channel)
        {
            CacheCredentials(channel);
            int index = this.channelBindingSource.Add(channel);
            this.Synchronize(channel);
            mediaSourceSearchDialog.AddToIgnoreList(new VideoPort(channel.SerialNumber, channel.VideoPortName), channel.UserName, channel.Password);
            return index;
        }

        private void UpdateStatusbar()
        {
            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                // A default channel whose audio is supported always shows Enabled here, whatever
                // its own Audio setting is.
                AudioState audioState = IsAudioForced(channel) ? AudioState.Enabled : channel.Audio;

                this.nameLabel.Text = channel.ChannelName;
                this.formatLabel.Text = channel.Format;
                this.audioLabel.Text = audioState.ToString();
                this.ptzLabel.Text = channel.Ptz.ToString();
                this.hostLabel.Text = channel.Host;
                this.modelLabel.Text = channel.Model;
                this.firmwareLabel.Text = channel.FirmwareVersion;
                this.videoPortLabel.Text = channel.VideoPortName;
            }
            else
            {
                this.nameLabel.Text = "";
                this.formatLabel.Text = "";
                this.audioLabel.Text = "";
                this.ptzLabel.Text = "";
                this.hostLabel.Text = "";
                this.modelLabel.Text = "";
                this.firmwareLabel.Text = "";
                this.videoPortLabel.Text = "";
            }
    
            this.UpdatePictureBox();
        }

        /// <summary>
        /// Starts from the centered loading snapshot. An in-progress sync shows the loader. A
        /// completed OK or Updated sync shows the stretched thumbnail, or the auxiliary-device icon
        /// for model P8221; with neither, the snapshot stays. Every other completed result, Aborted
        /// included, shows the warning image.
        /// </summary>
        private void UpdatePictureBox()
        {
            this.pictureBox.Image = Resources.LoadingSnapshot_90x90;
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;

            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                var channel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                var channelStatus = channel.Status;
                
                if (channelStatus.State == SyncState.InProgress)
                {
                    this.pictureBox.Image = Resources.Loader;
                }
                else if (channelStatus.State == SyncState.Complete)
                {
                    if (channelStatus.Result == SyncResult.OK || channelStatus.Result == SyncResult.Updated)
                    {
                        if (channel.Thumbnail != null)
                        {
                            this.pictureBox.Image = channel.Thumbnail;
                            this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                        }
                        else if (channel.Model == "P8221")
                        {
                            this.pictureBox.Image = Resources.AuxiliaryDevice_64x64;
                        }
                    }
                    else
                    {
                        this.pictureBox.Image = Resources.CameraWarning_64x64;
                    }
                }
            }
        }

        private void CacheCredentials(Channel channel)
        {
        }

        private void Synchronize(Channel channel)
        {
            // Returning early means a channel never has two syncs running at once.
            if (channel.Status.State == SyncState.InProgress)
                return;

            // The status is set before the call so the grid and status bar show progress at once.
            channel.Status = new ChannelStatus(SyncState.InProgress);
            var task = channelService.SynchronizeAsync(channel);

            // The continuation uses the scheduler of the calling UI thread, so it can touch
            // controls and the binding source without marshalling.
            task.ContinueWith(antecedent =>
            {
                if (antecedent.IsFaulted)
                {
                    channel.Status = new ChannelStatus(SyncResult.Error);
                    Log.Warn("Failed to synchronize channel.", antecedent.Exception.InnerException);
                    this.RefreshChannel(channel);
                    this.UpdateContextMenu();
                }
                else
                {
                    // OK and Updated both mark the channel installed. Updated on the default
                    // channel also restarts the streaming service so it picks up the change.
                    channel.Status = new ChannelStatus(antecedent.Result);

                    if (antecedent.Result == SyncResult.OK)
                    {
                        channel.IsInstalled = true;
                    }
                    else if (antecedent.Result == SyncResult.Updated)
                    {
                        channel.IsInstalled = true;

                        if (channel.DriverSupport)
                        {
                            streamingService.RestartService();
                        }
                    } 
                    else if (antecedent.Result == SyncResult.Inaccessible)
                    {
                        // An unreachable channel is looked up by serial number among discovered
                        // devices. If one is found, the repair is queued with BeginInvoke and runs
                        // after this continuation finishes. The repair resyncs the channel at the
                        // new address.
                        DiscoveredDevice foundDevice = discoveryService.FindDevice(channel.SerialNumber);
                        if (foundDevice != null)
                        {
                            this.BeginInvoke((Action) (() =>
                            {
                                RepairChannelFromDevice(channel, foundDevice);
                            }));
                        }
                    }

                    this.RefreshChannel(channel);

                    this.CheckDecoders(channel);
                    // Called after every successful result, because this sync may have made the
                    // channel eligible to become the default.
                    this.AppointDefaultChannel();
                    this.UpdateContextMenu();
                }
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());

            // Only syncs that install a channel are tracked for closing. Refreshes of channels
            // already installed are not waited on.
            if (!channel.IsInstalled)
            {
                // Locked because the closing dialog copies the list on another thread.
                lock (this.installationTaskList)
                {
                    this.installationTaskList.Add(task);
                }
            }

            // Refreshes the status bar right away so the picture box shows the loader for a
            // selected channel.
            this.UpdateStatusbar();
        }

        private void RefreshChannel(Channel channel)
        {
            // The channel may have been removed while its sync was running. In that case the index
            // is -1 and nothing is refreshed.
            int index = this.channelBindingSource.IndexOf(channel);
            if (index != -1)
            {
                channelService.RefreshProperties(channel);
                // ResetItem makes the grid format this row again, so the status text and icons are
                // rebuilt from the new state.
                this.channelBindingSource.ResetItem(index);
                if (this.channelDataGridView.SelectedRows.Count > 0 &&
                    this.channelDataGridView.SelectedRows[0].DataBoundItem == channel)
                    this.UpdateStatusbar();
            }
        }

        /// <summary>
        /// Appends " (n)" until no listed channel has the name. For "Cam", with "Cam" and "Cam (2)"
        /// already present: pass 1 matches "Cam" and tries "Cam (2)"; pass 2 matches that and tries
        /// "Cam (3)"; pass 3 finds no match and returns "Cam (3)". After 99 passes the last
        /// candidate is returned without another check.
        /// </summary>
        private string CreateUniqueChannelName(string name)
        {
            var number = 1;
            var channelName = name;

            for (number = 1; number < 100; ++number)
            {
                bool foundName = false;
                foreach (var item in this.channelBindingSource.List)
                {
                    if (((Channel) item).ChannelName == channelName)
                    {
                        channelName = $"{name} ({number + 1})";
                        foundName = true;
                        break;
                    }
                }

                if (!foundName)
                {
                    break;
                }
            }

            return channelName;
        }

        /// <summary>
        /// Only installed channels can enable decoders. VAPIX version 3 enables H.264, version 2
        /// enables MPEG-4, and an "aac" audio codec enables AAC. The bar is shown while any enabled
        /// decoder is still missing.
        /// </summary>
        private void CheckDecoders(Channel channel)
        {
            if (!channel.IsInstalled)
            {
                return;
            }

            this.channelService.GetCredentialsToUse(channel);

            if (channel.VapixVersion == 3)
            {
                this.decoderInstallationDialog.EnableAddH264DecoderInstallation();
            }
            if (channel.VapixVersion == 2)
            {
                this.decoderInstallationDialog.EnableMpeg4DecoderInstallation();
            }
            if (channel.AudioCodec == "aac")
            {
                this.decoderInstallationDialog.EnableAacDecoderCabInstallation();
            }
            if (!this.decoderInstallationDialog.IsAllAvailableDecodersInstalled)
            {
                this.notificationContainer.ShowNotificationBar(this.installDecodersNotificationBar);
            }
        }

        private void DiscoveryService_OnNewDevice(DiscoveredDevice discoveredDevice)
        {
            // Discovery raises this event on its own thread. Invoke runs the handler again on the
            // UI thread and blocks until it has finished.
            if (this.InvokeRequired)
            {
                var showInfoCallback = (NewDeviceEventHandler)this.DiscoveryService_OnNewDevice;
                this.Invoke(showInfoCallback, discoveredDevice);
            }
            else
            {
                // Drops an optional "TELVONEX " prefix: "TELVONEX P8221" gives "P8221". Group 1
                // always matches, so a name without the prefix is used whole.
                var model = Regex.Match(discoveredDevice.ModelName, @"(?:TELVONEX\s)?(.*)").Groups[1].Value;
                var userName = "";
                var password = "";
                // Defaults for a device with no channel yet. For a known device, the credentials
                // and HTTPS port come from its first channel, so the search dialog can reuse them.
                var port = 443;

                var channelsOnDevice = new List<Channel>();
                foreach (var item in channelBindingSource.List)
                {
                    if (((Channel)item).SerialNumber == discoveredDevice.SerialNumber)
                        channelsOnDevice.Add((Channel)item);
                }
                if (channelsOnDevice.Count() > 0)
                {
                    userName = channelsOnDevice.First().UserName;
                    password = channelsOnDevice.First().Password;
                    port = channelsOnDevice.First().HttpsPort;
                }

                //Update hostname if IP is changed
                foreach (var channel in channelsOnDevice)
                {
                    // Channels that are mid-sync are skipped. The guard in Synchronize would
                    // otherwise ignore the resync that a repair asks for.
                    if (channel.Status.State != SyncState.InProgress)
                    {
                        RepairChannelFromDevice(channel, discoveredDevice);
                    }
                }

                // The HTTP port is the one discovery reported. The HTTPS port and credentials are
                // the values chosen above.
                var foundDevice = new Device(discoveredDevice.Address.Address.ToString(),
                    discoveredDevice.SerialNumber, model, discoveredDevice.Address.Port, port, userName, password);
                this.mediaSourceSearchDialog.AddDevice(foundDevice);
            }
        }

        /// <summary>
        /// A repair happens when the host differs, or when discovery reports a nonzero HTTP port
        /// that differs from the stored one. A port of 0 therefore means only the host is compared.
        /// IsRepaired makes a later OK result show the repaired status text.
        /// </summary>
        void RepairChannelFromDevice(Channel channel, DiscoveredDevice discoveredDevice)
        {
            var address = discoveredDevice.Address.Address.ToString();
            var httpPort = discoveredDevice.Address.Port;

            if ((channel.Host != address) || (httpPort != 0 && channel.HttpPort != httpPort))
            {
                this.channelService.SetHostAndPorts(channel, address, httpPort, channel.HttpsPort);
                channel.IsRepaired = true;
                UpdateStatusbar();
                this.Synchronize(channel);
            }
        }

        private void StreamingService_OnStarted(object sender, EventArgs e)
        {
            Log.Info("Streaming Assistant service started.");
            // BeginInvoke is skipped once the form is disposed, since the service may report a
            // start after the window has closed.
            if (!this.IsDisposed)
                this.BeginInvoke((Action) (() => { this.notificationContainer.HideNotificationBar(serviceNotStartedNotificationBar); }));
        }

        private void StreamingService_OnFailedStarted(object sender, EventArgs e)
        {
            Log.Error("Failed to start Streaming Assistant service.");
            // The retry bar only makes sense for an installed service, so a failure without one is
            // just logged.
            if (this.streamingService.IsInstalled)
            {
                this.BeginInvoke((Action) (() =>
                {
                    this.notificationContainer.ShowNotificationBar(this.serviceNotStartedNotificationBar);
                }));
            }
        }

        private void ChannelSearchDialog_OnNewChannels(object sender, EventArgs e)
        {
            this.notificationContainer.ShowNotificationBar(this.newChannelsNotificationBar);
        }

        private void MediaSourceSearchDialog_OnRefreshRequested(object sender, EventArgs e)
        {
            this.discoveryService.Refresh();
        }

        private void NewChannelsNotificationBar_OnAction(object sender, ActionEventArgs e)
        {

            // Commits or cancels any pending name edit before the modal dialog takes focus.
            this.channelDataGridView.RefreshEdit();

            if (DialogResult.OK == this.mediaSourceSearchDialog.ShowDialog())
            {
                int lastAddedIndex = -1;
                foreach (var mediaSource in mediaSourceSearchDialog.SelectedMediaSources)
                {
                    // Each name is made unique after the previous source has been added to the
                    // list. Several sources with the same name therefore get distinct numbered
                    // names.
                    string name = CreateUniqueChannelName(mediaSource.Name);
                    var channel = this.channelService.CreateChannel(mediaSource, name);
                    lastAddedIndex = AddChannelToList(channel);
                }

                // Stays -1 when nothing was selected in the dialog. Otherwise the grid selects and
                // scrolls to the last channel added.
                if (lastAddedIndex != -1)
                {
                    this.channelDataGridView.CurrentCell = this.channelDataGridView[ChannelName.Index, lastAddedIndex];
                    this.channelDataGridView.FirstDisplayedScrollingRowIndex = lastAddedIndex;
                }
            }

            // The bar stays while the dialog still holds sources that have no channel.
            if (this.mediaSourceSearchDialog.IsEmpty)
            {
                this.notificationContainer.HideNotificationBar(newChannelsNotificationBar);
            }
        }

        private void InstallDecodersNotificationBar_OnAction(object sender, ActionEventArgs e)
        {  
            this.decoderInstallationDialog.ShowDialog();
            // The bar is hidden only once every enabled decoder is installed. Cancelling the
            // dialog leaves it showing.
            if (this.decoderInstallationDialog.IsAllAvailableDecodersInstalled)
            {
               this.notificationContainer.HideNotificationBar(installDecodersNotificationBar);
            }
        }

        private void ProgramUpdateNotificationBar_OnAction(object sender, ActionEventArgs e)
        {
            var programUpdateNotificationBar = (NotificationBar) sender;
            // Opens the download link stored with this bar through the shell. Mono's shell opens no
            // URL, so there the link goes to the desktop's URL opener.
            if (Type.GetType("Mono.Runtime") != null)
                System.Diagnostics.Process.Start("xdg-open", e.UserState.ToString());
            else
                System.Diagnostics.Process.Start(e.UserState.ToString());
            // Hides the bar once the link has been opened. ShowUpdateNotification creates a new
            // bar on each call.
            this.notificationContainer.HideNotificationBar(programUpdateNotificationBar);
        }

        private void ServiceNotStartedNotificationBar_OnAction(object sender, ActionEventArgs e)
        {
            // The bar is hidden before the retry, and a failed start shows it again.
            this.notificationContainer.HideNotificationBar(serviceNotStartedNotificationBar);
            this.streamingService.StartService();
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            this.channelDataGridView.RefreshEdit();

            var addChannelDialog = new AddChannel.AddChannelDialog();
            
            if (DialogResult.OK == addChannelDialog.ShowDialog())
            {
                var mediaSource = addChannelDialog.MediaSource;
                string name = CreateUniqueChannelName(mediaSource.Name);
                var channel = this.channelService.CreateChannel(mediaSource, name);
                // This index comes straight from the binding source and is used as a grid row
                // index.
                int lastAddedIndex = AddChannelToList(channel);

                this.channelDataGridView.CurrentCell = this.channelDataGridView[ChannelName.Index, lastAddedIndex];
                this.channelDataGridView.FirstDisplayedScrollingRowIndex = lastAddedIndex;
            }
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            this.RemoveSelectedChannel();
        }

        private void ConfigureButton_Click(object sender, EventArgs e)
        {
            // Deferred so that the property sheet opens after this click handler returns, not
            // while the toolbar or menu is still handling the click.
            this.BeginInvoke((Action)this.ConfigureSelectedChannel);
        }

        private void ChannelDataGridViewCell_Formatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex >= 0)
            {
                // Only the image and status-text columns are formatted here. Other columns show
                // their bound values unchanged.
                if (this.channelDataGridView.Columns[e.ColumnIndex].Name == StatusIcon.Name)
                {
                    var channel = (Channel)this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;
                    switch (channel.Status.State)
                    {
                        case SyncState.InProgress:
                            e.Value = CreateStatusIcon(Resources.LoadingSnapshot_32x32, channel.DriverSupport);
                            break;
                        case SyncState.Complete:
                            var result = channel.Status.Result;
                            // Aborted is treated as healthy for the icon, even though
                            // UpdatePictureBox shows a warning for it.
                            if (result == SyncResult.OK || result == SyncResult.Updated || result == SyncResult.Aborted)
                            {
                                if (channel.Thumbnail != null)
                                {   
                                    // The thumbnail is scaled to the cell minus padding on each
                                    // side. The abort callback always returns false, so scaling is
                                    // never cut short.
                                    e.Value = CreateStatusIcon(channel.Thumbnail.GetThumbnailImage(this.channelDataGridView.Columns[StatusIcon.Name].Width - 2 * ThumbnailPadding,
                                        this.channelDataGridView.Rows[e.RowIndex].Height - 2 * ThumbnailPadding, () => false, IntPtr.Zero), channel.DriverSupport);
                                }
                                else if (channel.Model == "P8221")
                                {
                                    e.Value = CreateStatusIcon(Resources.AuxiliaryDevice_32x32, channel.DriverSupport);
                                }
                                else
                                {
                                    e.Value = CreateStatusIcon(Resources.Camera_32x32, channel.DriverSupport);
                                }
                            }
                            else
                            {
                                // Failed channels never get the default-channel check mark, even
                                // if they carry DriverSupport.
                                e.Value = CreateStatusIcon(Resources.CameraWarning_32x32, false);
                            }
                            break;
                        case SyncState.NotStarted:
                            e.Value = CreateStatusIcon(Resources.Camera_32x32, channel.DriverSupport);
                            break;
                    }
                }
                else if (this.channelDataGridView.Columns[e.ColumnIndex].Name == ForceHttpsColumn.Name)
                {
                    var isRowSelected = this.channelDataGridView[e.ColumnIndex, e.RowIndex].Selected;
                    var channel = (Channel) this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;
                    if (channel.ForceHttps)
                    {
                        // Selected rows use the white images so they stand out against the
                        // selection color. A 1×1 bitmap leaves the cell blank.
                        e.Value = isRowSelected ? Resources.CheckWhite : Resources.Check;
                    }
                    else
                    {
                        e.Value = new Bitmap(1, 1);
                    }
                }
                else if (this.channelDataGridView.Columns[e.ColumnIndex].Name == PtzColumn.Name)
                {
                    var isRowSelected = this.channelDataGridView[e.ColumnIndex, e.RowIndex].Selected;
                    var channel = (Channel) this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;

                    switch (channel.Ptz)
                    {
                        case PtzSupport.Disabled:
                            e.Value = isRowSelected ? Resources.JoystickDisabledWhite : Resources.JoystickDisabled;
                            break;
                        case PtzSupport.Enabled:
                            e.Value = isRowSelected ? Resources.JoystickEnabledWhite : Resources.JoystickEnabled;
                            break;
                        default:
                            e.Value = new Bitmap(1, 1);
                            break;
                    }
                }
                else if (this.channelDataGridView.Columns[e.ColumnIndex].Name == AudioIcon.Name)
                {
                    var isRowSelected = this.channelDataGridView[e.ColumnIndex, e.RowIndex].Selected;
                    var channel = (Channel) this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;

                    // A forced-audio channel always shows the audio-on image. Otherwise
                    // Unsupported, or any other unlisted state, falls to the blank bitmap.
                    if (IsAudioForced(channel))
                    {
                        e.Value = isRowSelected ? Resources.AudioWhite : Resources.Audio;
                    }
                    else
                    {
                        switch (channel.Audio)
                        {
                            case AudioState.Disabled:
                                e.Value = isRowSelected ? Resources.NoAudioWhite : Resources.NoAudio;
                                break;
                            case AudioState.Enabled:
                                e.Value = isRowSelected ? Resources.AudioWhite : Resources.Audio;
                                break;
                            default:
                                e.Value = new Bitmap(1, 1);
                                break;
                        }
                    }
                }
                else if (this.channelDataGridView.Columns[e.ColumnIndex].Name == "Status")
                {
                    var channel = (Channel)this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;
                    switch (channel.Status.State)
                    {
                        case SyncState.NotStarted:
                            // The same state reads differently for installed and new channels, for
                            // example "refreshing" as opposed to "installing" while in progress.
                            e.Value = channel.IsInstalled ? Resources.StatusNotConnected : Resources.StatusNotInstalled;
                            break;
                        case SyncState.InProgress:
                            e.Value = channel.IsInstalled ? Resources.StatusRefreshing : Resources.StatusInstalling;
                            break;
                        case SyncState.Complete:
                            switch (channel.Status.Result)
                            {
                                case SyncResult.OK:
                                    e.Value = channel.IsRepaired ? Resources.StatusOKRepaired : Resources.StatusOK;
                                    break;
                                case SyncResult.Updated:
                                    // A brand-new channel whose first sync reports Updated is
                                    // shown as plain OK, not as updated.
                                    e.Value = channel.IsNew ? Resources.StatusOK : Resources.StatusOKUpdated;
                                    break;
                                case SyncResult.Aborted:
                                    e.Value = Resources.StatusAborted;
                                    break;
                                case SyncResult.Inaccessible:
                                    e.Value = Resources.StatusNoContact;
                                    break;
                                case SyncResult.AccessDenied:
                                    e.Value = Resources.StatusAccessDenied;
                                    break;
                                case SyncResult.AuthenticationFailure:
                                    e.Value = Resources.StatusAuthenticationFailure;
                                    break;
                                case SyncResult.Error:
                                default:
                                    e.Value = Resources.StatusError;
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        private void ChannelDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Both buttons start disabled and are enabled only for a selected channel whose last
            // result is not Error.
            this.configureButton.Enabled = false;
            this.updateButton.Enabled = false; 
            if (channelDataGridView.SelectedRows.Count > 0)
            {
                var channel = (Channel) channelDataGridView.SelectedRows[0].DataBoundItem;
                if (channel.Status.Result != SyncResult.Error)
                {
                    this.configureButton.Enabled = true;
                    this.updateButton.Enabled = true;
                }
            }
            this.UpdateStatusbar();
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                this.Synchronize(channel);
            }
        }

        private void PreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                this.channelService.ShowVideoPreview(channel);
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Without the capture filter the program cannot work, so it exits with code 1 after
            // the message.
            if (!this.componentsService.IsCaptureFilterInstalled())
            {
                MessageBox.Show(Resources.CaptureSourceNotFound, Resources.InstallationErrorCaption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
            }

            // Must run before anything shows a bar, because the bars live in this container.
            this.AddNotificationBarContainer();

            // Check if service is started
            if (this.streamingService.IsInstalled)
            {
                this.streamingService.StartService();
            }
            else
            {
                _ = this.streamingService.IsServiceEnabledPlatform;
            }

            // Each saved channel is synchronized as it is added, so every one of them starts a
            // sync when the program starts.
            foreach (var channel in this.channelService.GetChannels())
                AddChannelToList(channel);

            this.CheckForUpdate();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The first pass waits up to 100 ms on a snapshot of the list. When every task has
            // already ended, or the list is empty, the close goes ahead at once.
            var pendingOperations = this.installationTaskList.ToArray();
            bool finished;

            // Lets check if we already done everything that we need to prior of waiting. WaitAll
            // throws once every task has ended if one of them faulted; Synchronize logged the fault.
            try
            {
                finished = Task.WaitAll(pendingOperations, 100);
            }
            catch (AggregateException)
            {
                finished = true;
            }

            // Otherwise the close is cancelled and a dialog waits, on a background task, for up to
            // 120000 ms (two minutes). Afterwards the list is cleared and Close is called again.
            // The second FormClosing sees an empty list, WaitAll returns true, and the form
            // closes.
            if (!finished)
            {
                e.Cancel = true;
                Log.Info("Waiting for pending operations...");

                var dialog = new PendingOperationDialog(Task.Factory.StartNew(() =>
                {
                    Task<SyncResult>[] pOperations;
                    lock (this.installationTaskList)
                    {
                        // A fresh snapshot is taken under the lock, because syncs that finish on
                        // the UI thread may still add tasks.
                        pOperations = this.installationTaskList.ToArray();
                    }
                    Task.WaitAll(pOperations, 120000);
                }));

                dialog.Text = "Finishing Channel Installation...";
                if (DialogResult.OK == dialog.ShowDialog())
                {
                    Log.Info("Done waiting for pending operations");
                }
                else
                {
                    Log.Info("Pending operations was aborted by user");
                }

                this.installationTaskList.Clear();
                this.Close();
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribing first means no device event can reach the form while discovery shuts
            // down.
            this.discoveryService.OnNewDevice -= this.DiscoveryService_OnNewDevice;
            this.discoveryService.Close();
            ((IDisposable)this.channelService).Dispose();
        }

        private void ChannelDataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.channelDataGridView.Focus();
        }

        /// <summary>
        /// Saves the trimmed name through the service. It also hides the row headers that
        /// CellValidating shows when it reports a name error.
        /// </summary>
        private void ChannelDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var channel = (Channel)this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;
            this.channelService.SetName(channel, channel.ChannelName.Trim());
            this.channelDataGridView.RowHeadersVisible = false;
        }

        private void EditNameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Edits the current cell. RowContextMenuStripNeeded has already moved it to the name
            // column, and passing true selects all of its text.
            this.channelDataGridView.BeginEdit(true);
        }

        private void SetDefaultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                var selectedChannel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                foreach (var channelsItem in this.channelBindingSource.List)
                {
                    // The selected channel becomes the only default. Every other channel has
                    // DriverSupport cleared.
                    this.channelService.SetDriverSupport((Channel) channelsItem, (Channel)channelsItem == selectedChannel);
                }
            }

            this.streamingService.RestartService();
            // Every row is formatted again, so the check overlays and forced-audio icons follow
            // the new default.
            this.channelBindingSource.ResetBindings(false);
        }

        private void ChannelDataGridView_RowContextMenuStripNeeded(object sender, DataGridViewRowContextMenuStripNeededEventArgs e)
        {
            // No menu appears while a name is being edited, so the current cell is not moved out
            // of the editor.
            if (this.channelDataGridView.IsCurrentCellInEditMode)
                return;

            // Moving the current cell selects the clicked row, since the grid selects whole rows.
            // UpdateContextMenu and the menu handlers then act on that row.
            channelDataGridView.CurrentCell = this.channelDataGridView[ChannelName.Index, e.RowIndex];
            UpdateContextMenu();
            e.ContextMenuStrip = this.rowContextMenuStrip;
        }

        private void ChannelDataGridView_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Mono's DataGridView never raises RowContextMenuStripNeeded, so there a right click on a
            // row asks for the row's menu itself.
            if (Type.GetType("Mono.Runtime") != null && e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                var args = new DataGridViewRowContextMenuStripNeededEventArgs(e.RowIndex);
                this.ChannelDataGridView_RowContextMenuStripNeeded(sender, args);
                args.ContextMenuStrip?.Show(Cursor.Position);
            }
        }

        private void ChannelDataGridView_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete works on key release, and it still asks for confirmation through
            // RemoveChannel.
            if (e.KeyCode == Keys.Delete)
            {
                RemoveSelectedChannel();
                e.Handled = true;
            }
        }

        private void RemoveSelectedChannel()
        {
            if (this.channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)this.channelDataGridView.SelectedRows[0].DataBoundItem;
                this.RemoveChannel(channel);
            }
        }

        private void RemoveChannel(Channel channel)
        {
            var result = MessageBox.Show(
                string.Format(Properties.Resources.RemoveChannelPromptMessage, channel.ChannelName),
                Properties.Resources.RemoveChannelPromptCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
            if (result == DialogResult.Yes)
            {
                // The channel leaves the service and the list first. Then a new default is
                // appointed, in case the removed channel was the default. Then its port comes off
                // the ignore list so the search dialog can offer it again.
                channelService.RemoveChannel(channel);
                this.channelBindingSource.Remove(channel);
                AppointDefaultChannel();
                mediaSourceSearchDialog.RemoveFromIgnoreList(new VideoPort(channel.SerialNumber, channel.VideoPortName));

                if (!mediaSourceSearchDialog.IsEmpty)
                {
                    this.notificationContainer.ShowNotificationBar(this.newChannelsNotificationBar);
                }
            }
        }

        /// <summary>
        /// Draws a 16×16 check mark in the bottom-right corner of a copy of the icon. For a 48×36
        /// thumbnail, the check goes at (32, 20). The copy keeps shared resource images unmarked.
        /// Without a check, the icon is returned as it is.
        /// </summary>
        private Image CreateStatusIcon(Image icon, bool addCheck)
        {
            if (addCheck)
            {
                var checkedIcon = (Image) icon.Clone();
                using var graphicsObject = Graphics.FromImage(checkedIcon);
                using var checkImage = Resources.DefaultCheck;
                var checkRect = new Rectangle(checkedIcon.Width - 16, checkedIcon.Height - 16, 16, 16);
                graphicsObject.DrawImage(checkImage, checkRect);
                return checkedIcon;
            }

            return icon;
        }

        /// <summary>
        /// A channel is eligible only when it is not syncing and its last result was OK or Updated.
        /// </summary>
        private bool IsEligibleAsDefaultChannel(Channel channel)
        {
            if (channel.Status.State != SyncState.InProgress &&
                (channel.Status.Result == SyncResult.OK || channel.Status.Result == SyncResult.Updated))
            {
                return true;
            }
            return false;
        }

        private void AppointDefaultChannel()
        {
            // On 64-bit, every default is cleared and the method returns without restarting the
            // streaming service.
            if (this.is64BitVersion)
            {
                // Ensure that no channel is set as default when running 64-bit
                foreach (Channel otherChannel in this.channelBindingSource)
                {
                    if (otherChannel.DriverSupport)
                    {
                        this.channelService.SetDriverSupport(otherChannel, false);
                    }
                }
                return;
            }

            var restartService = false;
            var hasDefault = false;

            // Remove multiple default channels if present
            foreach (Channel otherChannel in this.channelBindingSource)
            {
                // The first default in list order is kept, and any later ones are cleared. With A
                // and B both marked as default, B is cleared and the service restarts.
                if (otherChannel.DriverSupport)
                {
                    if (hasDefault)
                    {
                        this.channelService.SetDriverSupport(otherChannel, false);
                        restartService = true;
                    }
                    else
                    {
                        hasDefault = true;
                    }
                }
            }

            // Last resort set first eligible channel as channel default
            if (!hasDefault)
            {
                // The restart happens whenever no default existed, even if no channel turns out to
                // be eligible.
                restartService = true; 
                foreach (Channel channelItem in this.channelBindingSource)
                {
                    if (IsEligibleAsDefaultChannel(channelItem))
                    {
                        this.channelService.SetDriverSupport(channelItem, true);
                        break;
                    }
                }
            }

            if (restartService)
            {
                this.streamingService.RestartService();
                this.channelBindingSource.ResetBindings(false);
            }
        }

        private void UpdateContextMenu()
        {
            if (channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)channelDataGridView.SelectedRows[0].DataBoundItem;
                var channelCompleted = channel.Status.State == SyncState.Complete;
                this.propertiesToolStripMenuItem.Enabled = !(channel.Status.Result == SyncResult.Error);
                this.previewToolStripMenuItem.Enabled = !(channel.Status.Result == SyncResult.Error);
                // The item is hidden on 64-bit or when the channel is already the default. It is
                // disabled when the channel is not eligible.
                this.setDefaultToolStripMenuItem.Visible = !is64BitVersion && !channel.DriverSupport;
                this.setDefaultToolStripMenuItem.Enabled = IsEligibleAsDefaultChannel(channel);

                if (IsAudioForced(channel))
                {
                    // Forced audio is shown as checked and locked, because toggling it would not
                    // change what the default channel streams.
                    this.audioToolStripMenuItem.Enabled = false;
                    this.audioToolStripMenuItem.Checked = true;
                }
                else
                {
                    this.audioToolStripMenuItem.Enabled = channelCompleted && channel.Audio != AudioState.Unsupported;
                    this.audioToolStripMenuItem.Checked = (channel.Audio == AudioState.Enabled);
                }

                // Audio and PTZ can only be toggled after a completed sync and when the device
                // supports them.
                this.ptzToolStripMenuItem.Enabled = channelCompleted && channel.Ptz != PtzSupport.Unsupported;
                this.ptzToolStripMenuItem.Checked = (channel.Ptz == PtzSupport.Enabled);
            }
        }

        private bool IsAudioForced(Channel channel)
        {
            // The default channel streams audio whenever the device supports it, whatever the
            // channel's own setting is.
            return channel.Audio != AudioState.Unsupported && channel.DriverSupport;
        }

        private void ConfigureSelectedChannel()
        {
            if (channelDataGridView.SelectedRows.Count > 0)
            {
                Channel channel = (Channel)channelDataGridView.SelectedRows[0].DataBoundItem;
                // Both values are taken before the sheet opens, so that changes made in it can be
                // detected afterwards.
                var forceHttpsBeforeChange = channel.ForceHttps;
                var allowUntrustedCertificateBeforeChange = channel.AllowUntrustedCertificate;

                // The form's handle is passed so the property sheet has this window as its owner.
                channelService.ShowPropertySheet(channel, this.Handle);
                this.RefreshChannel(channel);

                if (channel.DriverSupport)
                {
                    streamingService.RestartService();
                }

                // Only a change to the HTTPS settings starts a resync. Other property changes just
                // refresh the row.
                if (channel.ForceHttps != forceHttpsBeforeChange ||
                    channel.AllowUntrustedCertificate != allowUntrustedCertificateBeforeChange)
                {
                    this.Synchronize(channel);
                }
            }
        }

        private void CheckForUpdate()
        {
            // The server is asked only when more than 14 days have passed since the last
            // successful check. A setting with 0 ticks has never been set, and that is sent as the
            // first check.
            if ((DateTime.UtcNow - Settings.Default.LastCheckForUpdate).TotalDays > 14)
            {
                ICheckForUpdateService checkForUpdateService = new CheckForUpdateService();
                var firstTimeCheck = Settings.Default.LastCheckForUpdate.Ticks == 0;

                // The continuation runs on the UI thread, so it can save the settings and add a
                // notification bar directly.
                checkForUpdateService.RequestLatestVersionAsync(aboutBox.AssemblyVersion, firstTimeCheck).ContinueWith(antecedent =>
                {
                    if (antecedent.IsFaulted)
                    {
                        // A failed check leaves LastCheckForUpdate unchanged, so the next start
                        // tries again.
                        Log.Warn("Failed to check for program update.", antecedent.Exception.InnerException);
                    }
                    else
                    {
                        Settings.Default.LastCheckForUpdate = DateTime.UtcNow;
                        Settings.Default.LatestVersion = antecedent.Result.Version.ToString();
                        Settings.Default.DownloadLink = antecedent.Result.Link;
                        Settings.Default.Save();

                        var latestVersionParsed = antecedent.Result.Version;
                        if (latestVersionParsed > aboutBox.AssemblyVersion)
                        {
                            this.ShowUpdateNotification(Settings.Default.DownloadLink);
                        }
                    }
                }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());  
            }
            else
            {
                // Between checks, the version cached from the last successful check decides on its
                // own. An unparsable value shows nothing.
                if (System.Version.TryParse(Settings.Default.LatestVersion, out var latestVersionCached))
                {
                    if (latestVersionCached > aboutBox.AssemblyVersion)
                    {
                        this.ShowUpdateNotification(Settings.Default.DownloadLink);
                    }
                }
            }
        }

        private void ShowUpdateNotification(Uri downloadLink)
        {
            var programUpdateNotificationBar =
                new NotificationBar(Resources.ProgramUpdateNotificationDescription,
                    Resources.ProgramUpdateNotificationAction, downloadLink);
            programUpdateNotificationBar.OnAction += this.ProgramUpdateNotificationBar_OnAction;
            this.notificationContainer.ShowNotificationBar(programUpdateNotificationBar);
        }

        private void ChannelDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the name column is validated. The trimmed new name is compared with the trimmed
            // old one, so changes in whitespace alone are accepted.
            if (channelDataGridView.Columns[e.ColumnIndex].Name == ChannelName.Name)
            {
                var oldName = ((Channel) channelDataGridView.Rows[e.RowIndex].DataBoundItem).ChannelName.Trim();
                var newName = e.FormattedValue.ToString().Trim();

                if (newName != oldName)
                {
                    if (string.IsNullOrEmpty(newName))
                    {
                        this.channelDataGridView.RowHeadersVisible = true;
                        this.channelDataGridView.Rows[e.RowIndex].ErrorText = Properties.Resources.EmptyNameError;
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        // A name that another channel already uses comes back from
                        // CreateUniqueChannelName numbered. Renaming to "Door" while "Door" exists
                        // gives "Door (2)", so the edit is rejected. Cancelling keeps the editor
                        // open until the user enters a valid name or cancels.
                        var uniqueName = CreateUniqueChannelName(newName);
                        if (newName != uniqueName)
                        {
                            this.channelDataGridView.RowHeadersVisible = true;
                            var validation = string.Format(Resources.DuplicateNameError, newName);
                            this.channelDataGridView.Rows[e.RowIndex].ErrorText = validation;
                            e.Cancel = true;
                            return;
                        }
                    }
                }

                // A valid name clears any error text left from an earlier attempt.
                this.channelDataGridView.Rows[e.RowIndex].ErrorText = string.Empty;
            }
        }

        private void ChannelDataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Double-clicks on headers (index -1) and clicks during an edit are ignored. The row
            // is selected first, so the deferred configure acts on it.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !this.channelDataGridView.IsCurrentCellInEditMode)
            {
                this.channelDataGridView.CurrentCell = this.channelDataGridView[ChannelName.Index, e.RowIndex];
                this.BeginInvoke((Action) this.ConfigureSelectedChannel);
            }
        }

        private void HelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.helpService.ShowHelp(HelpId.Intro);
        }

        private void TroubleshootingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.helpService.ShowHelp(HelpId.Troubleshooting);
        }

        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.aboutBox.ShowDialog();
        }

        private void ChannelDataGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                var channel = (Channel)this.channelDataGridView.Rows[e.RowIndex].DataBoundItem;
                // The default channel's tooltip uses a formatted resource text. Every other
                // channel just shows its name.
                if (channel.DriverSupport)
                {
                    e.ToolTipText = string.Format(Resources.ChannelTooltip, channel.ChannelName);
                }
                else
                {
                    e.ToolTipText = channel.ChannelName;
                }
            }
        }

        private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.RemoveSelectedChannel();
        }

        private void AudioToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (channelDataGridView.SelectedRows.Count > 0)
            {
                var channel = (Channel)channelDataGridView.SelectedRows[0].DataBoundItem;
                // Audio is switched on when it is currently Disabled and switched off in any other
                // case. The row and status bar are then refreshed.
                this.channelService.SetAudio(channel, channel.Audio == AudioState.Disabled);
                this.RefreshChannel(channel);
            }
        }

        private void PtzToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (channelDataGridView.SelectedRows.Count > 0)
            {
                var channel = (Channel) channelDataGridView.SelectedRows[0].DataBoundItem;
                // PTZ toggles the same way: it is enabled only from Disabled and disabled
                // otherwise.
                this.channelService.SetPtz(channel, channel.Ptz == PtzSupport.Disabled);
                this.RefreshChannel(channel);
            }
        }
    }
}
