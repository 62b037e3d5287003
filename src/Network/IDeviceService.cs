/*
 * Declares per-device network operations: setting credentials and security options, fetching
 * device info and views, and building thumbnail URLs.
 */
using System;
using System.Net;
using System.Collections.Generic;
using StreamingAssistant.Discovery;

namespace StreamingAssistant.Network
{
    /// <summary>
    /// Values combine bitwise, so forceDigest | forceHttps is 3, and None means neither is forced.
    /// </summary>
    [Flags]
    enum SecurityFlags
    {
        None        = 0,
        forceDigest = 1, 
        forceHttps  = 2 
    }
    
    interface IDeviceService
    {
        Device UpdateCredentials(Device device, string userName, string password);
        
        Device UpdateSecurityOptions(Device device, SecurityFlags securityOptions);

        Device RequestDeviceInfo(Device device);

        ICredentials GetCredentialsToUse(Device device);

        Uri GetThumbnailUrl(Device device, string videoPort);

        IList<DeviceView> DownloadDeviceViews(Device device);
    }
}
