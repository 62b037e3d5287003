using System;
using System.Reflection;
using System.Windows.Forms;

namespace StreamingAssistant.MainWindow
{
    /// <summary>
    /// Shows the product name, version, copyright and description of the program's assembly.
    /// </summary>
    class AboutBox : Form
    {
        private static readonly Assembly assembly = typeof(AboutBox).Assembly;

        public AboutBox()
        {
            this.Text = "About " + AssemblyProduct;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new System.Drawing.Size(360, 170);
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            okButton.SetBounds(270, 135, 75, 23);
            this.AcceptButton = okButton;
            this.Controls.Add(okButton);
            var lines = new[] { AssemblyProduct, "Version " + AssemblyVersion, AssemblyCopyright, AssemblyDescription };
            for (int i = 0; i < lines.Length; i++)
            {
                // The fourth line, the description, is 44 pixels high so that it can wrap.
                this.Controls.Add(new Label { Text = lines[i], Left = 12, Top = 12 + i * 26, Width = 336, Height = i == 3 ? 44 : 22 });
            }
        }

        public string AssemblyProduct => Attribute<AssemblyProductAttribute>()?.Product ?? "";

        /// <summary>
        /// Taken from the assembly name, not from a file version attribute.
        /// </summary>
        public Version AssemblyVersion => assembly.GetName().Version;

        public string AssemblyCopyright => Attribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";

        public string AssemblyDescription => Attribute<AssemblyDescriptionAttribute>()?.Description ?? "";

        private static T Attribute<T>() where T : Attribute
        {
            return (T)System.Attribute.GetCustomAttribute(assembly, typeof(T));
        }
    }
}
