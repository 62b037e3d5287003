using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace StreamingAssistant.Service
{
    /// <summary>
    /// The Windows service that streams the default channel. It is started and restarted in the
    /// background; OnStarted or OnFailedStart tells how it went.
    /// </summary>
    class StreamingService
    {
        private const string ServiceName = "StreamingAssistantService";
        private static readonly TimeSpan StatusTimeout = TimeSpan.FromSeconds(30);

        public event EventHandler OnStarted;
        public event EventHandler OnFailedStart;

        /// <summary>
        /// Read from the service's registry key, since the service list is not available everywhere.
        /// </summary>
        public bool IsInstalled
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName))
                {
                    return key != null;
                }
            }
        }

        /// <summary>
        /// Whether this operating system runs the service.
        /// </summary>
        public bool IsServiceEnabledPlatform => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public void StartService()
        {
            this.Run(controller => { });
        }

        public void RestartService()
        {
            this.Run(controller =>
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    controller.Stop();
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, StatusTimeout);
                }
            });
        }

        private void Run(Action<ServiceController> beforeStart)
        {
            if (!this.IsInstalled)
            {
                return;
            }

            Task.Run(() =>
            {
                try
                {
                    using (var controller = new ServiceController(ServiceName))
                    {
                        beforeStart(controller);
                        if (controller.Status != ServiceControllerStatus.Running)
                        {
                            controller.Start();
                            controller.WaitForStatus(ServiceControllerStatus.Running, StatusTimeout);
                        }
                    }
                    OnStarted?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                    OnFailedStart?.Invoke(this, EventArgs.Empty);
                }
            });
        }
    }
}
