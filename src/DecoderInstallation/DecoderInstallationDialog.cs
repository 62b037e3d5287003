/*
 * Shows one row per decoder package and downloads the missing ones when Install is clicked. Each
 * package starts as Unavailable and becomes Installed or Available only through its Enable method.
 * Install then moves each Available or Error package through Installing to Installed or Error. The
 * State setter writes every change to the package's label, so the rows always show the current
 * state. The work runs on the UI thread, so the dialog blocks while it downloads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace StreamingAssistant.DecoderInstallation
{
    /// <summary>
    /// Lists the decoder packages with their state. Install downloads every enabled package that is
    /// not yet installed from the vendor site into the decoder folder, one after the other.
    /// </summary>
    class DecoderInstallationDialog : Form
    {
        // Per user, under the local application data folder.
        private static string Folder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Telvonex", "Streaming Assistant", "Decoders");

        /// <summary>
        /// The cab file name becomes Folder plus "h264.cab".
        /// </summary>
        private readonly Package h264 = new Package("H.264", "h264", Folder);
        private readonly Package mpeg4 = new Package("MPEG-4", "mpeg4", Folder);
        private readonly Package aac = new Package("AAC", "aac", Folder);

        public DecoderInstallationDialog()
        {
            this.Text = "Install decoders";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new System.Drawing.Size(300, 130);
            // The property builds a new array on each call, but it holds the same three Package
            // instances.
            var packages = this.Packages;
            for (int i = 0; i < packages.Length; i++)
            {
                this.Controls.Add(new Label { Text = packages[i].Name, Left = 12, Top = 12 + i * 26, Width = 100 });
                // The rows are 26 pixels apart, so the third row sits at top 64.
                packages[i].StateLabel.SetBounds(120, 12 + i * 26, 160, 22);
                this.Controls.Add(packages[i].StateLabel);
            }
            var installButton = new Button { Text = "Install", Left = 212, Top = 96, Width = 75, Height = 23 };
            installButton.Click += (sender, e) =>
            {
                // Error packages are tried again. Installed and Unavailable ones are skipped.
                foreach (var package in packages.Where(package => package.State == DecoderPackageState.Available || package.State == DecoderPackageState.Error))
                {
                    package.State = DecoderPackageState.Installing;
                    // Repaints now so that "Installing" shows while the blocking download below
                    // runs.
                    this.Refresh();
                    try
                    {
                        // Uses the cab's own credentials, which are null for these packages.
                        byte[] cab = new WebClient { Credentials = package.Cab.Credentials }.DownloadData(package.Cab.Location);
                        // Creates the decoder folder on the first install. CreateDirectory does
                        // nothing when the folder exists.
                        Directory.CreateDirectory(Path.GetDirectoryName(package.FileName));
                        File.WriteAllBytes(package.FileName, cab);
                        package.State = DecoderPackageState.Installed;
                    }
                    catch (WebException)
                    {
                        package.State = DecoderPackageState.Error;
                    }
                }
            };
            this.Controls.Add(installButton);
        }

        /// <summary>
        /// True when every enabled package is installed.
        /// </summary>
        public bool IsAllAvailableDecodersInstalled =>
            this.Packages.All(package => package.State == DecoderPackageState.Unavailable || package.State == DecoderPackageState.Installed);

        /// <summary>
        /// Rows and Install go through this array in the order H.264, MPEG-4, AAC.
        /// </summary>
        private Package[] Packages => new[] { this.h264, this.mpeg4, this.aac };

        public void EnableAddH264DecoderInstallation() => this.h264.Enable();

        public void EnableMpeg4DecoderInstallation() => this.mpeg4.Enable();

        public void EnableAacDecoderCabInstallation() => this.aac.Enable();

        private class Package
        {
            private DecoderPackageState state;

            public Package(string name, string cabName, string folder)
            {
                this.Name = name;
                this.FileName = Path.Combine(folder, cabName + ".cab");
                // The cab is created with null credentials.
                this.Cab = new DecoderCab(new Uri("http://www.vendor.example/decoders/" + cabName + ".cab"), null);
                // Goes through the property so the label shows the initial state.
                this.State = DecoderPackageState.Unavailable;
            }

            public string Name { get; }

            public string FileName { get; }

            public DecoderCab Cab { get; }

            public Label StateLabel { get; } = new Label();

            public DecoderPackageState State
            {
                get => this.state;
                set
                {
                    this.state = value;
                    this.StateLabel.Text = value.ToString();
                }
            }

            /// <summary>
            /// An enabled package counts as installed when its cab is in the decoder folder.
            /// </summary>
            public void Enable()
            {
                // Only an Unavailable package changes, so a repeat call keeps an Installed, Error
                // or Installing state.
                if (this.State == DecoderPackageState.Unavailable)
                {
                    this.State = File.Exists(this.FileName) ? DecoderPackageState.Installed : DecoderPackageState.Available;
                }
            }
        }
    }
}
