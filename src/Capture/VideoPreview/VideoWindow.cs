/*
 * Shows a live preview of a DirectShow source filter in a Windows Forms window. The constructor
 * builds a filter graph around the given filter and calls Render on each pin the filter
 * enumerates. It then takes the graph's video window, basic video and media control interfaces.
 * Load sizes the form to the native video size, moves the renderer's window into the form and
 * starts the graph. Resize keeps the video filling the client area, and FormClosed stops the graph
 * and releases it.
 */
namespace StreamingAssistant.Capture.VideoPreview
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DirectShowLib;

	public partial class VideoWindow : Form
	{
		private IGraphBuilder graphBuilder;
		private IVideoWindow  videoWindow;
		private IBasicVideo   basicVideo;
		private IMediaControl mediaControl;

		public VideoWindow(IBaseFilter sourceFilter)
		{
			this.InitializeComponent();

			this.graphBuilder = (IGraphBuilder)new FilterGraph();
			DsError.ThrowExceptionForHR(this.graphBuilder.AddFilter(sourceFilter, "Capture Channel"));

			this.RenderPins(sourceFilter);

			this.videoWindow = this.graphBuilder as IVideoWindow;
			this.basicVideo  = this.graphBuilder as IBasicVideo;
			this.mediaControl = this.graphBuilder as IMediaControl;
		}

		private void RenderPins(IBaseFilter sourceFilter)
		{
			IEnumPins enumPins;
			DsError.ThrowExceptionForHR(sourceFilter.EnumPins(out enumPins));

			try
			{
				IPin[] pins = new IPin[1];
				// Next returns 0 (S_OK) while it still yields a pin, and any other result, such as
				// S_FALSE at the end, ends the loop.
				while (0 == enumPins.Next(1, pins, IntPtr.Zero))
				{
					try
					{
						DsError.ThrowExceptionForHR(this.graphBuilder.Render(pins[0]));
					}
					finally
					{
						// Each pin is released in finally, even if Render throws, so this method
						// keeps no COM reference from Next.
						System.Runtime.InteropServices.Marshal.ReleaseComObject(pins[0]);
					}
				}
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(enumPins);
			}
		}

		private void VideoWindow_Load(object sender, EventArgs e)
		{
			if (this.basicVideo != null)
			{
				int height;
				int width;
				// If the video size cannot be read, the form keeps its designer size and the video
				// window is not given the form as its owner.
				if (0 == this.basicVideo.GetVideoSize(out width, out height))
				{
					this.ClientSize = new Size(width, height);

					if (this.videoWindow != null)
					{
						DsError.ThrowExceptionForHR(this.videoWindow.put_Owner(this.Handle));
						DsError.ThrowExceptionForHR(this.videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipChildren | WindowStyle.ClipSiblings));
					}
				}
			}

			DsError.ThrowExceptionForHR(mediaControl.Run());
		}

		private void VideoWindow_Resize(object sender, EventArgs e)
		{
			if (this.videoWindow != null)
			{
				DsError.ThrowExceptionForHR(this.videoWindow.SetWindowPosition(0, 0, this.ClientSize.Width, this.ClientSize.Height));
			}
		}

		private void VideoWindow_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (this.mediaControl != null)
			{
				this.mediaControl.Stop();
				this.mediaControl = null;
			}

			if (this.basicVideo != null)
			{
				this.basicVideo = null;
			}

			if (this.videoWindow != null)
			{
				this.videoWindow = null;
			}

			if (this.graphBuilder != null)
			{
				// Only the graph builder is released, because the other three fields are casts of
				// that same COM object, so clearing them is enough.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(this.graphBuilder);
				this.graphBuilder = null;
			}

			GC.Collect();
		}
	}
}
