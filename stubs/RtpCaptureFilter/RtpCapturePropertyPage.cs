// Stand-in for the RTP capture filter's property page: a plain dialog over the filter's settings, read
// and written through the filter's IAxPropertySet (which keeps them in the device's property bag).
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectShowLib.Host;

namespace RtpCaptureFilter
{
    [ComVisible(true), Guid("6C1A8E53-2E1B-4C0F-9A55-0F7D3B0C9E11")]
    public class RtpCapturePropertyPage : IPropertyPage
    {
        private static readonly string[] TextSettings = { "Host", "HttpPort", "HttpsPort", "CameraPort" };
        private static readonly string[] FlagSettings = { "ForceHttps", "AllowUntrustedCertificates" };
        private IAxPropertySet filter;

        public void SetObjects(object[] objects) { filter = (IAxPropertySet)objects[0]; }

        public void Show(string caption)
        {
            using var form = new Form { Text = caption + " Properties", FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false,
                MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new System.Drawing.Size(320, 250) };
            int top = 12;
            foreach (var name in TextSettings)
            {
                form.Controls.Add(new Label { Text = name, Left = 12, Top = top + 3, Width = 110 });
                filter.GetProperty(name, out object value);
                form.Controls.Add(new TextBox { Name = name, Text = Convert.ToString(value), Left = 130, Top = top, Width = 175 });
                top += 30;
            }
            foreach (var name in FlagSettings)
            {
                filter.GetProperty(name, out object value);
                form.Controls.Add(new CheckBox { Name = name, Text = name, Checked = value is int flag && flag != 0, Left = 12, Top = top, Width = 290 });
                top += 30;
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 150, Top = top + 6 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 232, Top = top + 6 };
            form.Controls.AddRange(new Control[] { ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            if (form.ShowDialog() != DialogResult.OK) return;

            foreach (var name in TextSettings)
            {
                var text = form.Controls[name].Text.Trim();
                filter.SetProperty(name, name.EndsWith("Port") && name != "CameraPort" ? (object)int.Parse(text) : text);
            }
            foreach (var name in FlagSettings)
            {
                filter.SetProperty(name, ((CheckBox)form.Controls[name]).Checked ? 1 : 0);
            }
        }
    }
}
