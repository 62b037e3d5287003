using System.IO;
using Microsoft.Win32;

namespace StreamingAssistant.Service
{
    /// <summary>
    /// Tells whether the components the program needs are installed.
    /// </summary>
    class ComponentService
    {
        private const string CaptureFilterServerKey = @"CLSID\{D9BF4085-E5A6-4320-A626-5318CB7D57D0}\InprocServer32";

        /// <summary>
        /// True when the RTP capture filter's class is registered with a file that exists.
        /// </summary>
        public bool IsCaptureFilterInstalled()
        {
            using (var key = Registry.ClassesRoot.OpenSubKey(CaptureFilterServerKey))
            {
                var file = key?.GetValue(null) as string;
                return !string.IsNullOrEmpty(file) && File.Exists(file);
            }
        }
    }
}
