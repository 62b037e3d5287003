/*
 * Holds the settings and state of one capture channel, identified by a CaptureDeviceId, for UI
 * code that listens through INotifyPropertyChanged. The constructor sets every string property to
 * an empty string rather than null and gives each number, flag and enum a starting value. Only
 * ChannelName and Status raise PropertyChanged; the other properties are plain auto-properties
 * whose changes are not announced.
 */
namespace StreamingAssistant.Capture
{
	using System.ComponentModel;
	using StreamingAssistant.Capture.Device;

	using SystemImage = System.Drawing.Image;

	internal class Channel : INotifyPropertyChanged
	{
		private string         channelName;
		private ChannelStatus  status = new ChannelStatus();

		public Channel(CaptureDeviceId instanceId, bool isNew)
		{
			this.CaptureDeviceId = instanceId;
			this.IsNew = isNew;
			// A channel created as new starts as not installed, and an existing one starts as
			// installed; IsNew is fixed after construction, but IsInstalled can change.
			this.IsInstalled = !isNew;
			this.IsRepaired = false;
			this.channelName = "";
			this.Format = "";
			this.Audio = AudioState.Unsupported;
			this.Ptz = PtzSupport.Unsupported;
			this.AudioCodec = "";
			this.UserName = "";
			this.Password = "";
			this.VideoPortName = "";
			this.SerialNumber = "";
			this.Host = "";
			this.HttpPort = 0;
			this.HttpsPort = 0;
			this.ForceHttps = false;
			this.AllowUntrustedCertificate = false;
			this.Model = "";
			this.FirmwareVersion = "";
			this.VapixVersion = 3;
			this.DriverSupport = false;
		}

		public CaptureDeviceId CaptureDeviceId { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public string ChannelName
		{
			get
			{
				return this.channelName;
			}

			set 
			{
				// Assigning the same name again raises no event, so bound views are not refreshed
				// for nothing.
				if (value != this.channelName)
				{
					this.channelName = value;
					this.NotifyPropertyChanged("ChannelName");
				}
			}
		}

		public ChannelStatus Status
		{
			get
			{
				return this.status;
			}

			set 
			{
				// PropertyChanged fires only when != reports a different Status; changes made
				// inside the current ChannelStatus object raise nothing here.
				if (value != this.status)
				{
					this.status = value;
					this.NotifyPropertyChanged("Status");
				}
			}
		}

		public bool IsNew { get; private set; }
		public bool IsInstalled { get; set; }
		public bool IsRepaired { get; set; }
		public SystemImage Thumbnail { get; set; }
		public string Format { get; set; }
		public AudioState Audio { get; set; }
		public string AudioCodec { get; set; }
		public PtzSupport Ptz { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string VideoPortName { get; set; }
		public string SerialNumber { get; set; }
		public string Host { get; set; }
		public int HttpPort { get; set; }
		public int HttpsPort { get; set; }
		public bool ForceHttps { get; set; }
		public bool AllowUntrustedCertificate { get; set; }
		public string Model { get; set; }
		public string FirmwareVersion { get; set; }
		public int VapixVersion { get; set; }
		public bool DriverSupport { get; set; }

		private void NotifyPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, and invoking it would throw
			// NullReferenceException.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
