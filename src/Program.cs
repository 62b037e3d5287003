/*
 * Starts the program: sets visual styles, routes server certificate checks to the shared service,
 * then runs the main form's message loop.
 */
using System;
using System.Net;
using System.Windows.Forms;
using StreamingAssistant.MainWindow;
using StreamingAssistant.Network;

namespace StreamingAssistant
{
    static class Program
    {
        /// <summary>
        /// The one certificate validation service; ChannelService adds each channel's host to it.
        /// </summary>
        internal static readonly CertificateValidationService CertificateService = new CertificateValidationService();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Set before the form opens, so its first request is already checked.
            ServicePointManager.ServerCertificateValidationCallback = CertificateService.Callback;
            Application.Run(new MainForm());
        }
    }
}
