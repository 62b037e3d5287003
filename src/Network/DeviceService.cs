using System;
using System.Collections.Generic;
using System.Net;

namespace StreamingAssistant.Network
{
    /// <summary>
    /// Asks a device over its HTTP interface: the parameter list and the snapshot URL. Errors of
    /// the requests (no answer, refused credentials) reach the caller as WebException.
    /// </summary>
    class DeviceService : IDeviceService
    {
        private const string DigestAuthenticationType = "DIGEST";
        private const string BasicAuthenticationType = "BASIC";

        public Device UpdateCredentials(Device device, string userName, string password)
        {
            return new Device(device.Host, device.SerialNumber, device.Model, device.HttpPort, device.HttpsPort, userName, password,
                device.NumVideoSources, device.NumAudioSources, device.NumViews, device.SecurityOptions);
        }

        public Device UpdateSecurityOptions(Device device, SecurityFlags securityOptions)
        {
            return new Device(device.Host, device.SerialNumber, device.Model, device.HttpPort, device.HttpsPort, device.UserName, device.Password,
                device.NumVideoSources, device.NumAudioSources, device.NumViews, securityOptions);
        }

        public Device RequestDeviceInfo(Device device)
        {
            var parameters = DownloadParameters(device);

            // A device without audio has no audio source; one that has audio counts as one.
            return new Device(device.Host, GetValue(parameters, "root.Properties.System.SerialNumber"),
                GetValue(parameters, "root.Brand.ProdNbr"), device.HttpPort, device.HttpsPort, device.UserName, device.Password,
                GetNumber(parameters, "root.ImageSource.NbrOfSources"),
                GetValue(parameters, "root.Properties.Audio.Audio") == "yes" ? 1 : 0,
                GetNumber(parameters, "root.Image.NbrOfViews"), device.SecurityOptions);
        }

        public ICredentials GetCredentialsToUse(Device device)
        {
            var creds = new CredentialCache();
            var netCredentials = new NetworkCredential(device.UserName, device.Password);
            var uriBuilder = new UriBuilder();
            uriBuilder.Host = device.Host;

            uriBuilder.Scheme = "https://";
            uriBuilder.Port = device.HttpsPort;
            creds.Add(uriBuilder.Uri, BasicAuthenticationType, netCredentials);
            creds.Add(uriBuilder.Uri, DigestAuthenticationType, netCredentials);

            // As for channels: with HTTPS forced, credentials are never matched to a plain-HTTP URI.
            if (!device.SecurityOptions.HasFlag(SecurityFlags.forceHttps))
            {
                uriBuilder.Scheme = "http://";
                uriBuilder.Port = device.HttpPort;
                creds.Add(uriBuilder.Uri, DigestAuthenticationType, netCredentials);
            }

            return creds;
        }

        public Uri GetThumbnailUrl(Device device, string videoPort)
        {
            var uriBuilder = CreateUriBuilder(device, "/axis-cgi/jpg/image.cgi");
            uriBuilder.Query = string.Format("clock=0&date=0&overlayimage=0&text=0&camera={0}", videoPort);
            return uriBuilder.Uri;
        }

        public IList<DeviceView> DownloadDeviceViews(Device device)
        {
            var parameters = DownloadParameters(device);
            var views = new List<DeviceView>();

            // The views follow the video sources in the image list, and image k is video port k + 1.
            int first = GetNumber(parameters, "root.ImageSource.NbrOfSources");
            int end = first + GetNumber(parameters, "root.Image.NbrOfViews");
            for (int k = first; k < end; k++)
            {
                views.Add(new DeviceView(GetValue(parameters, string.Format("root.Image.I{0}.Name", k)), (k + 1).ToString()));
            }

            return views;
        }

        /// <summary>
        /// HTTPS on the HTTPS port when the device's options force it, else HTTP on the HTTP port.
        /// </summary>
        private UriBuilder CreateUriBuilder(Device device, string path)
        {
            bool https = device.SecurityOptions.HasFlag(SecurityFlags.forceHttps);
            return new UriBuilder(https ? "https" : "http", device.Host, https ? device.HttpsPort : device.HttpPort, path);
        }

        /// <summary>
        /// The device's parameter list, as name=value lines.
        /// </summary>
        private Dictionary<string, string> DownloadParameters(Device device)
        {
            var uriBuilder = CreateUriBuilder(device, "/axis-cgi/param.cgi");
            uriBuilder.Query = "action=list";

            string list;
            using (var client = new WebClient() { Credentials = GetCredentialsToUse(device) })
            {
                list = client.DownloadString(uriBuilder.Uri);
            }

            var parameters = new Dictionary<string, string>();
            foreach (var line in list.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    parameters[line.Substring(0, separator)] = line.Substring(separator + 1).Trim();
                }
            }
            return parameters;
        }

        private static string GetValue(Dictionary<string, string> parameters, string name)
        {
            return parameters.TryGetValue(name, out var value) ? value : "";
        }

        private static int GetNumber(Dictionary<string, string> parameters, string name)
        {
            return int.TryParse(GetValue(parameters, name), out int number) ? number : 0;
        }
    }
}
