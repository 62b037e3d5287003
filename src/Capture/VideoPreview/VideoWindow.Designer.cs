namespace StreamingAssistant.Capture.VideoPreview
{
	using System;
	using System.Windows.Forms;

	partial class VideoWindow
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoWindow));

			this.SuspendLayout();

			// 
			// VideoWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "VideoWindow";
			this.ShowInTaskbar = false;
			this.Text = "Video Preview";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VideoWindow_FormClosed);
			this.Load += new System.EventHandler(this.VideoWindow_Load);
			this.Resize += new System.EventHandler(this.VideoWindow_Resize);
			this.ResumeLayout(false);
		}
	}
}
