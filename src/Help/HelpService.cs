using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace StreamingAssistant.Help
{
    /// <summary>
    /// Used by Help to show context sensitive help for the supported UI elements.
    /// </summary>
    class HelpService : IHelpService
    {
        private const string HelpFileName = "StreamingAssistant.chm";

        private const string HtmlPath = "html";

        private string helpFilePath;

        private Dictionary<Control, HelpId> controls = new Dictionary<Control, HelpId>();

        /// <summary>
        /// Sets the path of the chm help file next to the application.
        /// </summary>
        public HelpService()
        {
            helpFilePath = Application.StartupPath + "\\" + HelpFileName;
        }

        /// <summary>
        /// Assigns a help id to a control. 
        /// The Id can later be used to get a corresponding help file.
        /// </summary>
        public void AssignControlHelpId(Control control, HelpId helpId)
        {
            // A form only sees key events from its focused child controls when KeyPreview is on,
            // so F1 reaches a registered form from anywhere inside it.
            if (control is Form)
            {
                ((Form) control).KeyPreview = true;
            }
            control.KeyUp += Control_KeyUp;
            // Each control can be registered only once, because a second Add for the same control
            // throws.
            controls.Add(control, helpId);
        }

        /// <summary>
        /// Show the home screen from the chm help.
        /// </summary>
        public void ShowHelp()
        {
            System.Windows.Forms.Help.ShowHelp(null, helpFilePath);
        }

        /// <summary>
        /// Show a specific help topic in the chm help.
        /// </summary>
        /// <param name="helpId">The help id to show. If the supplied id is not supported, the home screen will be displayed instead.</param>
        public void ShowHelp(HelpId helpId)
        {
            string filename = null;
            if (!HelpIdFileNames.HelpListFiles.TryGetValue(helpId, out filename))
            {
                Axis.LoggerRegistryConfig.Log.Error("Unable to find the corresponding help file for {0}.", helpId);
                ShowHelp();
                return;
            }
            // The topic path is relative to the inside of the chm, so "intro.htm" becomes
            // "html\intro.htm".
            filename = Path.Combine(HtmlPath, filename);
            System.Windows.Forms.Help.ShowHelp(null, helpFilePath, HelpNavigator.Topic, filename);
        }

        void Control_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                // The handler is attached only in AssignControlHelpId, so the sender is always a
                // key in the dictionary.
                var helpId = this.controls[(Control)sender];
                ShowHelp(helpId);
            }
        }
    }
}
