namespace StreamingAssistant.MainWindow
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class MainForm
    {

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof (MainForm));
            this.toolStrip = new ToolStrip();
            this.addButton = new ToolStripButton();
            this.removeButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.updateButton = new ToolStripButton();
            this.configureButton = new ToolStripButton();
            this.helpDropDownButton = new ToolStripDropDownButton();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.troubleshootingToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.borderPanel = new Panel();
            this.ptzLabel = new Label();
            this.label4 = new Label();
            this.videoPortLabel = new Label();
            this.label16 = new Label();
            this.firmwareLabel = new Label();
            this.audioLabel = new Label();
            this.label9 = new Label();
            this.label7 = new Label();
            this.modelLabel = new Label();
            this.formatLabel = new Label();
            this.label11 = new Label();
            this.label3 = new Label();
            this.hostLabel = new Label();
            this.nameLabel = new Label();
            this.label13 = new Label();
            this.label5 = new Label();
            this.panel4 = new Panel();
            this.label14 = new Label();
            this.panel3 = new Panel();
            this.label1 = new Label();
            this.panel2 = new Panel();
            this.pictureBox = new PictureBox();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.channelDataGridView = new DataGridView();
            this.ForceHttpsColumn = new DataGridViewImageColumn();
            this.IsNew = new DataGridViewCheckBoxColumn();
            this.filterInstanceDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.audioDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.dataGridViewImageColumn1 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn2 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn3 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn4 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn5 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn6 = new DataGridViewImageColumn();
            this.rowContextMenuStrip = new ContextMenuStrip(this.components);
            this.updateToolStripMenuItem = new ToolStripMenuItem();
            this.editNameToolStripMenuItem = new ToolStripMenuItem();
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.setDefaultToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.audioToolStripMenuItem = new ToolStripMenuItem();
            this.ptzToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.previewToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.propertiesToolStripMenuItem = new ToolStripMenuItem();
            this.dataGridViewImageColumn7 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn8 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn9 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn10 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn11 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn12 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn13 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn14 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn15 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn16 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn17 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn18 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn19 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn20 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn21 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn22 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn23 = new DataGridViewImageColumn();
            this.dataGridViewImageColumn24 = new DataGridViewImageColumn();
            this.StatusIcon = new DataGridViewImageColumn();
            this.ChannelName = new DataGridViewTextBoxColumn();
            this.Status = new DataGridViewTextBoxColumn();
            this.Format = new DataGridViewTextBoxColumn();
            this.AudioIcon = new DataGridViewImageColumn();
            this.PtzColumn = new DataGridViewImageColumn();
            this.channelBindingSource = new BindingSource(this.components);
            this.toolStrip.SuspendLayout();
            this.borderPanel.SuspendLayout();
            ((ISupportInitialize) (this.pictureBox)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize) (this.channelDataGridView)).BeginInit();
            this.rowContextMenuStrip.SuspendLayout();
            ((ISupportInitialize) (this.channelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.addButton,
                this.removeButton,
                this.toolStripSeparator1,
                this.updateButton,
                this.configureButton,
                this.helpDropDownButton
            });
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(654, 52);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.TabStop = true;
            this.toolStrip.Text = "toolStrip1";
            // 
            // addButton
            // 
            this.addButton.AutoSize = false;
            this.addButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.addButton.Image = Properties.Resources.Add_32x32;
            this.addButton.ImageScaling = ToolStripItemImageScaling.None;
            this.addButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(48, 48);
            this.addButton.Text = "Add New Channel";
            this.addButton.Click += new System.EventHandler(this.AddButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.AutoSize = false;
            this.removeButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.removeButton.Image = Properties.Resources.Remove_32x32;
            this.removeButton.ImageScaling = ToolStripItemImageScaling.None;
            this.removeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(48, 48);
            this.removeButton.Text = "Remove Channel";
            this.removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 52);
            // 
            // updateButton
            // 
            this.updateButton.AutoSize = false;
            this.updateButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.updateButton.Enabled = false;
            this.updateButton.Image = Properties.Resources.Refresh_32x32;
            this.updateButton.ImageScaling = ToolStripItemImageScaling.None;
            this.updateButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new System.Drawing.Size(48, 48);
            this.updateButton.Text = "Refresh Channel";
            this.updateButton.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // configureButton
            // 
            this.configureButton.AutoSize = false;
            this.configureButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.configureButton.Enabled = false;
            this.configureButton.Image = Properties.Resources.EditSettings_32x32;
            this.configureButton.ImageScaling = ToolStripItemImageScaling.None;
            this.configureButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.configureButton.Name = "configureButton";
            this.configureButton.Size = new System.Drawing.Size(48, 48);
            this.configureButton.Text = "Open Channel Properties";
            this.configureButton.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // helpDropDownButton
            // 
            this.helpDropDownButton.Alignment = ToolStripItemAlignment.Right;
            this.helpDropDownButton.AutoSize = false;
            this.helpDropDownButton.AutoToolTip = false;
            this.helpDropDownButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.helpDropDownButton.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.helpToolStripMenuItem, this.troubleshootingToolStripMenuItem, this.toolStripSeparator3,
                this.aboutToolStripMenuItem
            });
            this.helpDropDownButton.Image = Properties.Resources.Help_32x32;
            this.helpDropDownButton.ImageScaling = ToolStripItemImageScaling.None;
            this.helpDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.helpDropDownButton.Name = "helpDropDownButton";
            this.helpDropDownButton.Size = new System.Drawing.Size(48, 48);
            this.helpDropDownButton.Text = "Help";
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Image = Properties.Resources.Help_16x16;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.helpToolStripMenuItem.Text = "Documentation";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.HelpToolStripMenuItem_Click);
            // 
            // troubleshootingToolStripMenuItem
            // 
            this.troubleshootingToolStripMenuItem.Name = "troubleshootingToolStripMenuItem";
            this.troubleshootingToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.troubleshootingToolStripMenuItem.Text = "Troubleshooting";
            this.troubleshootingToolStripMenuItem.Click += new System.EventHandler(this.TroubleshootingToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(157, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Image = Properties.Resources.Info_16x16;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // borderPanel
            // 
            this.borderPanel.BackColor = SystemColors.GradientInactiveCaption;
            this.borderPanel.Controls.Add(this.ptzLabel);
            this.borderPanel.Controls.Add(this.label4);
            this.borderPanel.Controls.Add(this.videoPortLabel);
            this.borderPanel.Controls.Add(this.label16);
            this.borderPanel.Controls.Add(this.firmwareLabel);
            this.borderPanel.Controls.Add(this.audioLabel);
            this.borderPanel.Controls.Add(this.label9);
            this.borderPanel.Controls.Add(this.label7);
            this.borderPanel.Controls.Add(this.modelLabel);
            this.borderPanel.Controls.Add(this.formatLabel);
            this.borderPanel.Controls.Add(this.label11);
            this.borderPanel.Controls.Add(this.label3);
            this.borderPanel.Controls.Add(this.hostLabel);
            this.borderPanel.Controls.Add(this.nameLabel);
            this.borderPanel.Controls.Add(this.label13);
            this.borderPanel.Controls.Add(this.label5);
            this.borderPanel.Controls.Add(this.panel4);
            this.borderPanel.Controls.Add(this.label14);
            this.borderPanel.Controls.Add(this.panel3);
            this.borderPanel.Controls.Add(this.label1);
            this.borderPanel.Controls.Add(this.panel2);
            this.borderPanel.Controls.Add(this.pictureBox);
            this.borderPanel.Dock = DockStyle.Bottom;
            this.borderPanel.Location = new System.Drawing.Point(0, 446);
            this.borderPanel.Name = "borderPanel";
            this.borderPanel.Size = new System.Drawing.Size(654, 121);
            this.borderPanel.TabIndex = 3;
            // 
            // ptzLabel
            // 
            this.ptzLabel.ForeColor = SystemColors.ControlDarkDark;
            this.ptzLabel.Location = new System.Drawing.Point(248, 91);
            this.ptzLabel.Name = "ptzLabel";
            this.ptzLabel.Size = new System.Drawing.Size(152, 13);
            this.ptzLabel.TabIndex = 25;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = SystemColors.ControlDarkDark;
            this.label4.Location = new System.Drawing.Point(191, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "PTZ:";
            // 
            // videoPortLabel
            // 
            this.videoPortLabel.ForeColor = SystemColors.ControlDarkDark;
            this.videoPortLabel.Location = new System.Drawing.Point(481, 91);
            this.videoPortLabel.Name = "videoPortLabel";
            this.videoPortLabel.Size = new System.Drawing.Size(152, 13);
            this.videoPortLabel.TabIndex = 23;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.ForeColor = SystemColors.ControlDarkDark;
            this.label16.Location = new System.Drawing.Point(424, 91);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(58, 13);
            this.label16.TabIndex = 22;
            this.label16.Text = "Video port:";
            // 
            // firmwareLabel
            // 
            this.firmwareLabel.ForeColor = SystemColors.ControlDarkDark;
            this.firmwareLabel.Location = new System.Drawing.Point(481, 71);
            this.firmwareLabel.Name = "firmwareLabel";
            this.firmwareLabel.Size = new System.Drawing.Size(152, 13);
            this.firmwareLabel.TabIndex = 21;
            // 
            // audioLabel
            // 
            this.audioLabel.ForeColor = SystemColors.ControlDarkDark;
            this.audioLabel.Location = new System.Drawing.Point(248, 71);
            this.audioLabel.Name = "audioLabel";
            this.audioLabel.Size = new System.Drawing.Size(152, 13);
            this.audioLabel.TabIndex = 13;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.ForeColor = SystemColors.ControlDarkDark;
            this.label9.Location = new System.Drawing.Point(424, 71);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(52, 13);
            this.label9.TabIndex = 20;
            this.label9.Text = "Firmware:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = SystemColors.ControlDarkDark;
            this.label7.Location = new System.Drawing.Point(191, 71);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(37, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Audio:";
            // 
            // modelLabel
            // 
            this.modelLabel.ForeColor = SystemColors.ControlDarkDark;
            this.modelLabel.Location = new System.Drawing.Point(481, 51);
            this.modelLabel.Name = "modelLabel";
            this.modelLabel.Size = new System.Drawing.Size(152, 13);
            this.modelLabel.TabIndex = 19;
            // 
            // formatLabel
            // 
            this.formatLabel.ForeColor = SystemColors.ControlDarkDark;
            this.formatLabel.Location = new System.Drawing.Point(248, 51);
            this.formatLabel.Name = "formatLabel";
            this.formatLabel.Size = new System.Drawing.Size(152, 13);
            this.formatLabel.TabIndex = 11;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.ForeColor = SystemColors.ControlDarkDark;
            this.label11.Location = new System.Drawing.Point(424, 51);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(39, 13);
            this.label11.TabIndex = 18;
            this.label11.Text = "Model:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = SystemColors.ControlDarkDark;
            this.label3.Location = new System.Drawing.Point(191, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Format:";
            // 
            // hostLabel
            // 
            this.hostLabel.ForeColor = SystemColors.ControlDarkDark;
            this.hostLabel.Location = new System.Drawing.Point(481, 31);
            this.hostLabel.Name = "hostLabel";
            this.hostLabel.Size = new System.Drawing.Size(152, 13);
            this.hostLabel.TabIndex = 17;
            // 
            // nameLabel
            // 
            this.nameLabel.AutoEllipsis = true;
            this.nameLabel.ForeColor = SystemColors.ControlDarkDark;
            this.nameLabel.Location = new System.Drawing.Point(248, 31);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(152, 13);
            this.nameLabel.TabIndex = 9;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = SystemColors.ControlDarkDark;
            this.label13.Location = new System.Drawing.Point(424, 31);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(32, 13);
            this.label13.TabIndex = 16;
            this.label13.Text = "Host:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = SystemColors.ControlDarkDark;
            this.label5.Location = new System.Drawing.Point(191, 31);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Name:";
            // 
            // panel4
            // 
            this.panel4.BackColor = SystemColors.ControlDark;
            this.panel4.Location = new System.Drawing.Point(417, 23);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(216, 1);
            this.panel4.TabIndex = 15;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this.label14.ForeColor = SystemColors.ControlDarkDark;
            this.label14.Location = new System.Drawing.Point(424, 7);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(46, 15);
            this.label14.TabIndex = 14;
            this.label14.Text = "Device";
            // 
            // panel3
            // 
            this.panel3.BackColor = SystemColors.ControlDark;
            this.panel3.Location = new System.Drawing.Point(184, 23);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(216, 1);
            this.panel3.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this.label1.ForeColor = SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(191, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Summary";
            // 
            // panel2
            // 
            this.panel2.BackColor = SystemColors.ActiveBorder;
            this.panel2.Dock = DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(654, 1);
            this.panel2.TabIndex = 1;
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Left));
            this.pictureBox.Image = Properties.Resources.LoadingSnapshot_90x90;
            this.pictureBox.Location = new System.Drawing.Point(0, 1);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(160, 120);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 0;
            this.pictureBox.TabStop = false;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor =
                ((AnchorStyles)
                 ((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                   | AnchorStyles.Right)));
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.channelDataGridView, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 55);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(654, 390);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // channelDataGridView
            // 
            this.channelDataGridView.AllowUserToAddRows = false;
            this.channelDataGridView.AllowUserToDeleteRows = false;
            this.channelDataGridView.AllowUserToResizeColumns = false;
            this.channelDataGridView.AllowUserToResizeRows = false;
            this.channelDataGridView.AutoGenerateColumns = false;
            this.channelDataGridView.BackgroundColor = SystemColors.ControlLightLight;
            this.channelDataGridView.BorderStyle = BorderStyle.None;
            this.channelDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.channelDataGridView.Columns.AddRange(new DataGridViewColumn[]
            {
                this.StatusIcon,
                this.ChannelName,
                this.Status,
                this.Format,
                this.ForceHttpsColumn,
                this.AudioIcon,
                this.PtzColumn,
                this.IsNew
            });
            this.channelDataGridView.DataSource = this.channelBindingSource;
            this.channelDataGridView.Dock = DockStyle.Fill;
            this.channelDataGridView.Location = new System.Drawing.Point(0, 0);
            this.channelDataGridView.Margin = new Padding(0);
            this.channelDataGridView.MultiSelect = false;
            this.channelDataGridView.Name = "channelDataGridView";
            this.channelDataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.channelDataGridView.RowHeadersVisible = false;
            this.channelDataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.channelDataGridView.RowTemplate.Height = 44;
            this.channelDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.channelDataGridView.Size = new System.Drawing.Size(654, 390);
            this.channelDataGridView.StandardTab = true;
            this.channelDataGridView.TabIndex = 10;
            this.channelDataGridView.CellEndEdit += new DataGridViewCellEventHandler(this.ChannelDataGridView_CellEndEdit);
            this.channelDataGridView.CellFormatting +=
                new DataGridViewCellFormattingEventHandler(this.ChannelDataGridViewCell_Formatting);
            this.channelDataGridView.CellMouseDoubleClick +=
                new DataGridViewCellMouseEventHandler(this.ChannelDataGridView_CellMouseDoubleClick);
            this.channelDataGridView.CellToolTipTextNeeded +=
                new DataGridViewCellToolTipTextNeededEventHandler(this.ChannelDataGridView_CellToolTipTextNeeded);
            this.channelDataGridView.CellValidating +=
                new DataGridViewCellValidatingEventHandler(this.ChannelDataGridView_CellValidating);
            this.channelDataGridView.RowContextMenuStripNeeded +=
                new DataGridViewRowContextMenuStripNeededEventHandler(this.ChannelDataGridView_RowContextMenuStripNeeded);
            this.channelDataGridView.RowsAdded += new DataGridViewRowsAddedEventHandler(this.ChannelDataGridView_RowsAdded);
            this.channelDataGridView.SelectionChanged += new System.EventHandler(this.ChannelDataGridView_SelectionChanged);
            this.channelDataGridView.KeyUp += new KeyEventHandler(this.ChannelDataGridView_KeyUp);
            this.channelDataGridView.CellMouseUp += new DataGridViewCellMouseEventHandler(this.ChannelDataGridView_CellMouseUp);
            // 
            // ForceHttpsColumn
            // 
            this.ForceHttpsColumn.DataPropertyName = "ForceHttps";
            this.ForceHttpsColumn.HeaderText = "HTTPS";
            this.ForceHttpsColumn.Name = "ForceHttpsColumn";
            this.ForceHttpsColumn.ReadOnly = true;
            this.ForceHttpsColumn.ToolTipText = "Encrypted communication";
            this.ForceHttpsColumn.Width = 50;
            // 
            // IsNew
            // 
            this.IsNew.DataPropertyName = "IsNew";
            this.IsNew.HeaderText = "IsNew";
            this.IsNew.Name = "IsNew";
            this.IsNew.ReadOnly = true;
            this.IsNew.Visible = false;
            // 
            // filterInstanceDataGridViewTextBoxColumn
            // 
            this.filterInstanceDataGridViewTextBoxColumn.DataPropertyName = "FilterInstance";
            this.filterInstanceDataGridViewTextBoxColumn.HeaderText = "FilterInstance";
            this.filterInstanceDataGridViewTextBoxColumn.Name = "filterInstanceDataGridViewTextBoxColumn";
            this.filterInstanceDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // audioDataGridViewTextBoxColumn
            // 
            this.audioDataGridViewTextBoxColumn.DataPropertyName = "Audio";
            this.audioDataGridViewTextBoxColumn.HeaderText = "Audio";
            this.audioDataGridViewTextBoxColumn.Name = "audioDataGridViewTextBoxColumn";
            this.audioDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn1.DataPropertyName = "Audio";
            this.dataGridViewImageColumn1.HeaderText = "Audio";
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            // 
            // dataGridViewImageColumn2
            // 
            this.dataGridViewImageColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn2.DataPropertyName = "Audio";
            this.dataGridViewImageColumn2.HeaderText = "Audio";
            this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
            this.dataGridViewImageColumn2.ReadOnly = true;
            // 
            // dataGridViewImageColumn3
            // 
            this.dataGridViewImageColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn3.DataPropertyName = "Audio";
            this.dataGridViewImageColumn3.HeaderText = "Audio";
            this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
            this.dataGridViewImageColumn3.ReadOnly = true;
            // 
            // dataGridViewImageColumn4
            // 
            this.dataGridViewImageColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn4.DataPropertyName = "Audio";
            this.dataGridViewImageColumn4.HeaderText = "Audio";
            this.dataGridViewImageColumn4.Name = "dataGridViewImageColumn4";
            this.dataGridViewImageColumn4.ReadOnly = true;
            // 
            // dataGridViewImageColumn5
            // 
            this.dataGridViewImageColumn5.DataPropertyName = "Status";
            this.dataGridViewImageColumn5.HeaderText = "";
            this.dataGridViewImageColumn5.Name = "dataGridViewImageColumn5";
            this.dataGridViewImageColumn5.ReadOnly = true;
            this.dataGridViewImageColumn5.Width = 48;
            // 
            // dataGridViewImageColumn6
            // 
            this.dataGridViewImageColumn6.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn6.DataPropertyName = "Audio";
            this.dataGridViewImageColumn6.HeaderText = "Audio";
            this.dataGridViewImageColumn6.Name = "dataGridViewImageColumn6";
            this.dataGridViewImageColumn6.ReadOnly = true;
            // 
            // rowContextMenuStrip
            // 
            this.rowContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                this.updateToolStripMenuItem, this.editNameToolStripMenuItem, this.removeToolStripMenuItem,
                this.setDefaultToolStripMenuItem, this.toolStripSeparator4, this.audioToolStripMenuItem,
                this.ptzToolStripMenuItem, this.toolStripSeparator5, this.previewToolStripMenuItem,
                this.toolStripSeparator2, this.propertiesToolStripMenuItem
            });
            this.rowContextMenuStrip.Name = "rowContextMenuStrip";
            this.rowContextMenuStrip.Size = new System.Drawing.Size(193, 198);
            // 
            // updateToolStripMenuItem
            // 
            this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
            this.updateToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.updateToolStripMenuItem.Text = "Refresh";
            this.updateToolStripMenuItem.Click += new System.EventHandler(this.UpdateButton_Click);
            // 
            // editNameToolStripMenuItem
            // 
            this.editNameToolStripMenuItem.Image = Properties.Resources.Edit_16x16;
            this.editNameToolStripMenuItem.Name = "editNameToolStripMenuItem";
            this.editNameToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.editNameToolStripMenuItem.Text = "Edit Name";
            this.editNameToolStripMenuItem.Click += new System.EventHandler(this.EditNameToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripMenuItem_Click);
            // 
            // setDefaultToolStripMenuItem
            // 
            this.setDefaultToolStripMenuItem.Name = "setDefaultToolStripMenuItem";
            this.setDefaultToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.setDefaultToolStripMenuItem.Text = "Set as Default Channel";
            this.setDefaultToolStripMenuItem.Click += new System.EventHandler(this.SetDefaultToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(189, 6);
            // 
            // audioToolStripMenuItem
            // 
            this.audioToolStripMenuItem.Name = "audioToolStripMenuItem";
            this.audioToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.audioToolStripMenuItem.Text = "Audio";
            this.audioToolStripMenuItem.Click += new System.EventHandler(this.AudioToolStripMenuItem_Click);
            // 
            // ptzToolStripMenuItem
            // 
            this.ptzToolStripMenuItem.Name = "ptzToolStripMenuItem";
            this.ptzToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.ptzToolStripMenuItem.Text = "Joystick Support";
            this.ptzToolStripMenuItem.Click += new System.EventHandler(this.PtzToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(189, 6);
            // 
            // previewToolStripMenuItem
            // 
            this.previewToolStripMenuItem.Name = "previewToolStripMenuItem";
            this.previewToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.previewToolStripMenuItem.Text = "Preview";
            this.previewToolStripMenuItem.Click += new System.EventHandler(this.PreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(189, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.propertiesToolStripMenuItem.Text = "Properties";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.ConfigureButton_Click);
            // 
            // dataGridViewImageColumn7
            // 
            this.dataGridViewImageColumn7.DataPropertyName = "Status";
            this.dataGridViewImageColumn7.HeaderText = "";
            this.dataGridViewImageColumn7.ImageLayout = DataGridViewImageCellLayout.Stretch;
            this.dataGridViewImageColumn7.Name = "dataGridViewImageColumn7";
            this.dataGridViewImageColumn7.ReadOnly = true;
            this.dataGridViewImageColumn7.Width = 48;
            // 
            // dataGridViewImageColumn8
            // 
            this.dataGridViewImageColumn8.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn8.DataPropertyName = "Audio";
            this.dataGridViewImageColumn8.HeaderText = "Audio";
            this.dataGridViewImageColumn8.Name = "dataGridViewImageColumn8";
            this.dataGridViewImageColumn8.ReadOnly = true;
            // 
            // dataGridViewImageColumn9
            // 
            this.dataGridViewImageColumn9.DataPropertyName = "Status";
            this.dataGridViewImageColumn9.HeaderText = "";
            this.dataGridViewImageColumn9.Name = "dataGridViewImageColumn9";
            this.dataGridViewImageColumn9.ReadOnly = true;
            this.dataGridViewImageColumn9.Width = 48;
            // 
            // dataGridViewImageColumn10
            // 
            this.dataGridViewImageColumn10.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn10.DataPropertyName = "Audio";
            this.dataGridViewImageColumn10.HeaderText = "Audio";
            this.dataGridViewImageColumn10.Name = "dataGridViewImageColumn10";
            this.dataGridViewImageColumn10.ReadOnly = true;
            // 
            // dataGridViewImageColumn11
            // 
            this.dataGridViewImageColumn11.DataPropertyName = "Status";
            this.dataGridViewImageColumn11.HeaderText = "";
            this.dataGridViewImageColumn11.Name = "dataGridViewImageColumn11";
            this.dataGridViewImageColumn11.ReadOnly = true;
            this.dataGridViewImageColumn11.Width = 56;
            // 
            // dataGridViewImageColumn12
            // 
            this.dataGridViewImageColumn12.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn12.DataPropertyName = "Audio";
            this.dataGridViewImageColumn12.HeaderText = "Audio";
            this.dataGridViewImageColumn12.Name = "dataGridViewImageColumn12";
            this.dataGridViewImageColumn12.ReadOnly = true;
            // 
            // dataGridViewImageColumn13
            // 
            this.dataGridViewImageColumn13.DataPropertyName = "Status";
            this.dataGridViewImageColumn13.HeaderText = "";
            this.dataGridViewImageColumn13.Name = "dataGridViewImageColumn13";
            this.dataGridViewImageColumn13.ReadOnly = true;
            this.dataGridViewImageColumn13.Width = 56;
            // 
            // dataGridViewImageColumn14
            // 
            this.dataGridViewImageColumn14.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn14.DataPropertyName = "Ptz";
            this.dataGridViewImageColumn14.HeaderText = "PTZ";
            this.dataGridViewImageColumn14.Name = "dataGridViewImageColumn14";
            this.dataGridViewImageColumn14.ReadOnly = true;
            // 
            // dataGridViewImageColumn15
            // 
            this.dataGridViewImageColumn15.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewImageColumn15.DataPropertyName = "Audio";
            this.dataGridViewImageColumn15.HeaderText = "Audio";
            this.dataGridViewImageColumn15.Name = "dataGridViewImageColumn15";
            this.dataGridViewImageColumn15.ReadOnly = true;
            // 
            // dataGridViewImageColumn16
            // 
            this.dataGridViewImageColumn16.DataPropertyName = "Status";
            this.dataGridViewImageColumn16.HeaderText = "";
            this.dataGridViewImageColumn16.Name = "dataGridViewImageColumn16";
            this.dataGridViewImageColumn16.ReadOnly = true;
            this.dataGridViewImageColumn16.Width = 56;
            // 
            // dataGridViewImageColumn17
            // 
            this.dataGridViewImageColumn17.DataPropertyName = "Ptz";
            this.dataGridViewImageColumn17.HeaderText = "PTZ";
            this.dataGridViewImageColumn17.Name = "dataGridViewImageColumn17";
            this.dataGridViewImageColumn17.ReadOnly = true;
            this.dataGridViewImageColumn17.Width = 48;
            // 
            // dataGridViewImageColumn18
            // 
            this.dataGridViewImageColumn18.DataPropertyName = "Audio";
            this.dataGridViewImageColumn18.HeaderText = "Audio";
            this.dataGridViewImageColumn18.Name = "dataGridViewImageColumn18";
            this.dataGridViewImageColumn18.ReadOnly = true;
            this.dataGridViewImageColumn18.Width = 48;
            // 
            // dataGridViewImageColumn19
            // 
            this.dataGridViewImageColumn19.DataPropertyName = "Status";
            this.dataGridViewImageColumn19.HeaderText = "";
            this.dataGridViewImageColumn19.Name = "dataGridViewImageColumn19";
            this.dataGridViewImageColumn19.ReadOnly = true;
            this.dataGridViewImageColumn19.Width = 56;
            // 
            // dataGridViewImageColumn20
            // 
            this.dataGridViewImageColumn20.DataPropertyName = "Audio";
            this.dataGridViewImageColumn20.HeaderText = "Audio";
            this.dataGridViewImageColumn20.Name = "dataGridViewImageColumn20";
            this.dataGridViewImageColumn20.ReadOnly = true;
            this.dataGridViewImageColumn20.Width = 48;
            // 
            // dataGridViewImageColumn21
            // 
            this.dataGridViewImageColumn21.DataPropertyName = "Ptz";
            this.dataGridViewImageColumn21.HeaderText = "PTZ";
            this.dataGridViewImageColumn21.Name = "dataGridViewImageColumn21";
            this.dataGridViewImageColumn21.ReadOnly = true;
            this.dataGridViewImageColumn21.Width = 48;
            // 
            // dataGridViewImageColumn22
            // 
            this.dataGridViewImageColumn22.DataPropertyName = "Status";
            this.dataGridViewImageColumn22.HeaderText = "";
            this.dataGridViewImageColumn22.Name = "dataGridViewImageColumn22";
            this.dataGridViewImageColumn22.ReadOnly = true;
            this.dataGridViewImageColumn22.Width = 56;
            // 
            // dataGridViewImageColumn23
            // 
            this.dataGridViewImageColumn23.DataPropertyName = "Audio";
            this.dataGridViewImageColumn23.HeaderText = "Audio";
            this.dataGridViewImageColumn23.Name = "dataGridViewImageColumn23";
            this.dataGridViewImageColumn23.ReadOnly = true;
            this.dataGridViewImageColumn23.Width = 50;
            // 
            // dataGridViewImageColumn24
            // 
            this.dataGridViewImageColumn24.DataPropertyName = "Ptz";
            this.dataGridViewImageColumn24.HeaderText = "PTZ";
            this.dataGridViewImageColumn24.Name = "dataGridViewImageColumn24";
            this.dataGridViewImageColumn24.ReadOnly = true;
            this.dataGridViewImageColumn24.Width = 50;
            // 
            // StatusIcon
            // 
            this.StatusIcon.DataPropertyName = "Status";
            this.StatusIcon.HeaderText = "";
            this.StatusIcon.Name = "StatusIcon";
            this.StatusIcon.ReadOnly = true;
            this.StatusIcon.Width = 56;
            // 
            // ChannelName
            // 
            this.ChannelName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ChannelName.DataPropertyName = "ChannelName";
            this.ChannelName.HeaderText = "Channel";
            this.ChannelName.Name = "ChannelName";
            // 
            // Status
            // 
            this.Status.DataPropertyName = "Status";
            this.Status.HeaderText = "Status";
            this.Status.Name = "Status";
            this.Status.ReadOnly = true;
            this.Status.Width = 120;
            // 
            // Format
            // 
            this.Format.DataPropertyName = "Format";
            this.Format.HeaderText = "Format";
            this.Format.Name = "Format";
            this.Format.ReadOnly = true;
            // 
            // AudioIcon
            // 
            this.AudioIcon.DataPropertyName = "Audio";
            this.AudioIcon.HeaderText = "Audio";
            this.AudioIcon.Name = "AudioIcon";
            this.AudioIcon.ReadOnly = true;
            this.AudioIcon.Width = 50;
            // 
            // PtzColumn
            // 
            this.PtzColumn.DataPropertyName = "Ptz";
            this.PtzColumn.HeaderText = "PTZ";
            this.PtzColumn.Name = "PtzColumn";
            this.PtzColumn.ReadOnly = true;
            this.PtzColumn.Width = 50;
            // 
            // channelBindingSource
            // 
            this.channelBindingSource.DataSource = typeof (Capture.Channel);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(654, 567);
            this.Controls.Add(this.borderPanel);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.toolStrip);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(670, 215);
            this.Name = "MainForm";
            this.Text = "TELVONEX Streaming Assistant";
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.borderPanel.ResumeLayout(false);
            this.borderPanel.PerformLayout();
            ((ISupportInitialize) (this.pictureBox)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize) (this.channelDataGridView)).EndInit();
            this.rowContextMenuStrip.ResumeLayout(false);
            ((ISupportInitialize) (this.channelBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private ToolStrip toolStrip;
        private ToolStripButton removeButton;
        private ToolStripButton addButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton configureButton;
        private Panel borderPanel;
        private PictureBox pictureBox;
        private TableLayoutPanel tableLayoutPanel;
        private DataGridView channelDataGridView;
        private Panel panel2;
        private Panel panel3;
        private Label label1;
        private Label videoPortLabel;
        private Label label16;
        private Label firmwareLabel;
        private Label audioLabel;
        private Label label9;
        private Label label7;
        private Label modelLabel;
        private Label formatLabel;
        private Label label11;
        private Label label3;
        private Label hostLabel;
        private Label nameLabel;
        private Label label13;
        private Label label5;
        private Panel panel4;
        private Label label14;
        private BindingSource channelBindingSource;
        private DataGridViewTextBoxColumn filterInstanceDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn audioDataGridViewTextBoxColumn;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewImageColumn dataGridViewImageColumn2;
        private DataGridViewImageColumn dataGridViewImageColumn3;
        private ToolStripButton updateButton;
        private DataGridViewImageColumn dataGridViewImageColumn4;
        private DataGridViewImageColumn dataGridViewImageColumn5;
        private DataGridViewImageColumn dataGridViewImageColumn6;
        private ContextMenuStrip rowContextMenuStrip;
        private ToolStripMenuItem updateToolStripMenuItem;
        private ToolStripMenuItem editNameToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private DataGridViewImageColumn dataGridViewImageColumn7;
        private DataGridViewImageColumn dataGridViewImageColumn8;
        private DataGridViewImageColumn dataGridViewImageColumn9;
        private DataGridViewImageColumn dataGridViewImageColumn10;
        private DataGridViewImageColumn dataGridViewImageColumn11;
        private DataGridViewImageColumn dataGridViewImageColumn12;
        private ToolStripDropDownButton helpDropDownButton;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem troubleshootingToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem previewToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private DataGridViewImageColumn dataGridViewImageColumn13;
        private DataGridViewImageColumn dataGridViewImageColumn14;
        private DataGridViewImageColumn dataGridViewImageColumn15;
        private DataGridViewImageColumn dataGridViewImageColumn16;
        private DataGridViewImageColumn dataGridViewImageColumn17;
        private DataGridViewImageColumn dataGridViewImageColumn18;
        private DataGridViewImageColumn dataGridViewImageColumn19;
        private DataGridViewImageColumn dataGridViewImageColumn20;
        private DataGridViewImageColumn dataGridViewImageColumn21;
        private Label ptzLabel;
        private Label label4;
        private DataGridViewImageColumn dataGridViewImageColumn22;
        private DataGridViewImageColumn dataGridViewImageColumn23;
        private DataGridViewImageColumn dataGridViewImageColumn24;
        private ToolStripMenuItem setDefaultToolStripMenuItem;
        private DataGridViewImageColumn StatusIcon;
        private DataGridViewTextBoxColumn ChannelName;
        private DataGridViewTextBoxColumn Status;
        private DataGridViewTextBoxColumn Format;
        private DataGridViewImageColumn ForceHttpsColumn;
        private DataGridViewImageColumn AudioIcon;
        private DataGridViewImageColumn PtzColumn;
        private DataGridViewCheckBoxColumn IsNew;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem audioToolStripMenuItem;
        private ToolStripMenuItem ptzToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
    }
}
