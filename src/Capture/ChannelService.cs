/*
 * Manages streaming channels as DirectShow capture device registrations: one video device per
 * channel and, optionally, an audio device registered under the same instance id. Channel objects
 * are filled by reading named properties from the video device service. The setters write the
 * property first, mirror it onto the audio device when that one is registered, and then update the
 * in-memory Channel. Both device services are static, so every ChannelService instance shares
 * them, and Dispose on any instance disposes them. Synchronization runs the device sync calls in
 * parallel with a thumbnail download that uses credentials stored encrypted in device properties.
 */
using Axis.LoggerRegistryConfig;
using StreamingAssistant.Capture.Device;
using StreamingAssistant.Network;
using StreamingAssistant.Properties;
using StreamingAssistant.Util;
using DirectShowLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace StreamingAssistant.Capture
{
    class ChannelService : IChannelService, IDisposable
    {
        /// <summary>
        /// Static, so all instances share these services; Dispose on one instance disposes them for
        /// every other instance too.
        /// </summary>
        static ICaptureDeviceService captureDeviceService = new CaptureDeviceService(FilterCategory.VideoInputDevice);
        static ICaptureDeviceService audioCaptureDeviceService = new CaptureDeviceService(FilterCategory.AudioInputDevice);
        /// <summary>
        /// InitCaptureDeviceFromMediaSource writes this value and RefreshProperties requires it; a
        /// missing property reads as 0 and so marks the channel as an error.
        /// </summary>
        private const int SupportedConfigVersion = 1;
        private const string DigestAuthenticationType = "DIGEST";
        private const string BasicAuthenticationType = "BASIC";
        /// <summary>
        /// Turns the username and password into byte arrays stored as UserEnc/PassEnc, and turns
        /// them back into strings in RefreshProperties.
        /// </summary>
        private StringProtector stringProtector;

        public ChannelService()
        {
            stringProtector = new StringProtector();
        }

        /// <summary>
        /// Builds one Channel per registered video device; a channel whose properties fail to load
        /// is still returned, carrying an error status.
        /// </summary>
        public IEnumerable<Channel> GetChannels()
        {
            var channels = new List<Channel>();

            foreach (var captureDeviceId in captureDeviceService.GetDevices())
            {
                var channel = new Channel(captureDeviceId, false);
                RefreshProperties( channel );
                channels.Add(channel);
            }

            audioCaptureDeviceService.GetDevices();

            return channels;
        }

        /// <summary>
        /// Registers a new video device under a fresh GUID in braces format ("B"), writes the media
        /// source settings to it, then reads them back through RefreshProperties.
        /// </summary>
        public Channel CreateChannel( MediaSource mediaSource, string channelName)
        {
            string channelId = Guid.NewGuid().ToString("B");
            CaptureDeviceId captureDeviceId = captureDeviceService.Register(channelId, channelName);

            InitCaptureDeviceFromMediaSource(captureDeviceService, captureDeviceId, mediaSource);

            Channel channel = new Channel(captureDeviceId, true);
            RefreshProperties(channel);

            // A source with no video inputs is audio-only. Audio is set to Enabled before calling
            // SetAudio because SetAudio returns at once on Unsupported, which RefreshProperties
            // may have chosen since no sample rate is written at creation.
            if (mediaSource.Device.NumVideoSources == 0)
            {
                channel.Audio = AudioState.Enabled;
                SetAudio(channel, true);
            }

            return channel;
        }

        /// <summary>
        /// The audio device shares the channel's id, so the same id unregisters it, but only when
        /// it was registered.
        /// </summary>
        public void RemoveChannel(Channel channel)
        {
            captureDeviceService.Unregister(channel.CaptureDeviceId);

            if (audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                audioCaptureDeviceService.Unregister(channel.CaptureDeviceId);
            }
        }

        public void RefreshProperties(Channel channel)
        {
            var deviceId = channel.CaptureDeviceId;
            channel.ChannelName = (string)captureDeviceService.GetPropertyValue(deviceId, "FriendlyName", "");

            //  Configuration have been moved to registry, but still adding property `ConfigurationVersion` to track future configuration changes.
            var configVersion = (int)captureDeviceService.GetPropertyValue(deviceId, "ConfigurationVersion", 0);
            if (configVersion != SupportedConfigVersion)
            {
                Log.Error("Unsupported configuration version ({0}) for channel: \"{1}\"", configVersion, channel.ChannelName);
                channel.Status = new ChannelStatus(SyncResult.Error);
                return;
            }

            channel.Host = (string)captureDeviceService.GetPropertyValue(deviceId, "Host", "0.0.0.0");
            channel.HttpPort = (int)captureDeviceService.GetPropertyValue(deviceId, "HttpPort", 0);
            channel.HttpsPort = (int)captureDeviceService.GetPropertyValue(deviceId, "HttpsPort", 0);
            // Flags are stored as integers; any nonzero value reads as true.
            channel.ForceHttps = (int)captureDeviceService.GetPropertyValue(deviceId, "ForceHttps", 0) != 0;
            channel.SerialNumber = (string)captureDeviceService.GetPropertyValue(deviceId, "SerialNumber", "");
            channel.FirmwareVersion = (string)captureDeviceService.GetPropertyValue(deviceId, "FirmwareVersion", "");
            channel.VapixVersion = (int)captureDeviceService.GetPropertyValue(deviceId, "VapixVersion", 3);
            channel.Model = (string)captureDeviceService.GetPropertyValue(deviceId, "Model", "");
            channel.VideoPortName = (string)captureDeviceService.GetPropertyValue(deviceId, "CameraPort", "1");
            channel.AudioCodec = (string)captureDeviceService.GetPropertyValue(deviceId, "AudioCodec", "");
            channel.AllowUntrustedCertificate = (int)captureDeviceService.GetPropertyValue(deviceId, "AllowUntrustedCertificates", 0) != 0;
            channel.DriverSupport = (int)captureDeviceService.GetPropertyValue(deviceId, "DriverSupport", 0) != 0;
            channel.Format = ReadFormat(deviceId);
            channel.Audio = ReadAudioState(deviceId);
            channel.Ptz = ReadPtzState(deviceId);

            // Credentials are optional: a missing UserEnc or PassEnc leaves the current UserName
            // or Password unchanged. A failed cast or decryption is logged and marks the channel
            // as an error.
            object encryptedValue;
            try
            {
                if (captureDeviceService.TryGetPropertyValue(deviceId, "UserEnc", out encryptedValue))
                {
                    channel.UserName = stringProtector.Unprotect((byte[])encryptedValue);
                }
                if (captureDeviceService.TryGetPropertyValue(deviceId, "PassEnc", out encryptedValue))
                {
                    channel.Password = stringProtector.Unprotect((byte[])encryptedValue);
                }
            }
            catch (Exception e)
            {
                Log.Error("Error reading credentials for channel \"{0}\" (host: {1}). {2}",
                    channel.ChannelName, channel.Host, e);
                channel.Status = new ChannelStatus(SyncResult.Error);
                return;
            }
        }

        /// <summary>
        /// The video device is always renamed; the audio device only when it is registered.
        /// </summary>
        public void SetName(Channel channel, string newName)
        {
            // Also update the name of the audio source if it exists. If audio is enabled in the
            // future, it will now use the same name as the video source does now.
            captureDeviceService.SetPropertyValue(channel.CaptureDeviceId, "FriendlyName", newName);

            if (audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                audioCaptureDeviceService.SetPropertyValue(channel.CaptureDeviceId, "FriendlyName", newName);
            }

            channel.ChannelName = newName;
        }

        /// <summary>
        /// Does nothing for channels without audio support. Otherwise the property is written on
        /// every call, while the audio device is registered or unregistered only when its presence
        /// differs from the requested state.
        /// </summary>
        public void SetAudio(Channel channel, bool enable)
        {
            if (channel.Audio == AudioState.Unsupported)
            {
                return;
            }

            // Always set the states property
            captureDeviceService.SetPropertyValue(channel.CaptureDeviceId, "AudioEnabled", enable ? 1 : 0);
            channel.Audio = enable ? AudioState.Enabled : AudioState.Disabled;

            // Toggle the state of the audio device for the currently selected channel
            if (enable && !audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                RegisterAndInitAudioCaptureDevice( channel );
            }
            else if (!enable && audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                audioCaptureDeviceService.Unregister(channel.CaptureDeviceId);
            }
        }

        /// <summary>
        /// Only the video device's PtzJoystickEnabled is written; nothing is mirrored to the audio
        /// device.
        /// </summary>
        public void SetPtz(Channel channel, bool enable)
        {
            if (channel.Ptz == PtzSupport.Unsupported) 
            {
                return;
            }

            captureDeviceService.SetPropertyValue(channel.CaptureDeviceId, "PtzJoystickEnabled", enable ? 1 : 0);
            channel.Ptz = enable ? PtzSupport.Enabled : PtzSupport.Disabled;
        }

        /// <summary>
        /// Writes the property only when the value actually changes.
        /// </summary>
        public void SetDriverSupport(Channel channel, bool enable)
        {
            if (enable != channel.DriverSupport)
            {
                captureDeviceService.SetPropertyValue(channel.CaptureDeviceId, "DriverSupport", enable ? 1 : 0);
                channel.DriverSupport = enable;
            }
        }

        /// <summary>
        /// Writes the address to the video device and, when present, the audio device, before
        /// updating the Channel.
        /// </summary>
        public void SetHostAndPorts(Channel channel, string host, int httpPort, int httpsPort)
        {
            var captureDeviceId = channel.CaptureDeviceId;
            captureDeviceService.SetPropertyValue(captureDeviceId, "Host", host);
            captureDeviceService.SetPropertyValue(captureDeviceId, "HttpPort", httpPort);
            captureDeviceService.SetPropertyValue(captureDeviceId, "HttpsPort", httpsPort);

            if (audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                audioCaptureDeviceService.SetPropertyValue(captureDeviceId, "Host", host);
                audioCaptureDeviceService.SetPropertyValue(captureDeviceId, "HttpPort", httpPort);
                audioCaptureDeviceService.SetPropertyValue(captureDeviceId, "HttpsPort", httpsPort);
            }

            // The filter is reloaded so it picks up the new host and ports.
            captureDeviceService.ReloadFilter(captureDeviceId);

            channel.Host = host;
            channel.HttpPort = httpPort;
            channel.HttpsPort = httpsPort;
        }

        /// <summary>
        /// The thumbnail download starts first so it runs alongside the device syncs. Its outcome
        /// does not affect the returned result, and a failed download sets Thumbnail to null.
        /// </summary>
        public async Task<SyncResult> SynchronizeAsync(Channel channel)
        {
            var asyncTasks = new List<Task<SyncResult>>();
            var thumbnailTask = GetThumbnailImageAsync(channel);

            asyncTasks.Add(Task.Run(() =>
            {
                return captureDeviceService.Synchronize(channel.CaptureDeviceId);
            }));

            if (audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                asyncTasks.Add(Task.Run(() =>
                {
                    return audioCaptureDeviceService.Synchronize(channel.CaptureDeviceId);
                }));
            }

            // An exception from either sync propagates here, before Thumbnail is assigned.
            var syncResult = await Task.WhenAll(asyncTasks);
            channel.Thumbnail = await thumbnailTask;
            // Returns the highest SyncResult value among the device syncs; with one device it is
            // simply that device's result.
            return syncResult.Max( );
        }

        /// <summary>
        /// Aborts any running sync on the video device and, when registered, the audio device.
        /// </summary>
        public void AbortSynchronizeOperation(Channel channel)
        {
            captureDeviceService.Abort(channel.CaptureDeviceId);

            if (audioCaptureDeviceService.Exists(channel.CaptureDeviceId))
            {
                audioCaptureDeviceService.Abort(channel.CaptureDeviceId);
            }
        }

        public void ShowPropertySheet(Channel channel, IntPtr parentWindow)
        {
            captureDeviceService.ShowPropertySheet(channel.CaptureDeviceId, parentWindow);
        }

        /// <summary>
        /// The offset is 150 with audio enabled, 50 with only PTZ enabled, and 100 otherwise; audio
        /// wins when both are enabled.
        /// </summary>
        public void ShowVideoPreview(Channel channel)
        {
            int rightOffset = 100;
            if (channel.Audio == AudioState.Enabled)
            {
                rightOffset = 150;
            }
            else if (channel.Ptz == PtzSupport.Enabled)
            {
                rightOffset = 50;
            }

            captureDeviceService.ShowVideoPreview(channel.CaptureDeviceId, rightOffset );
        }

        /// <summary>
        /// Disposes the shared static services, so no instance can use them afterwards.
        /// </summary>
        public void Dispose()
        {
            captureDeviceService.Dispose();
            audioCaptureDeviceService.Dispose();
        }

        /// <summary>
        /// Builds a credential cache keyed by URI and authentication type. With ForceHttps off,
        /// HttpsPort 443 and HttpPort 80, it holds three entries: HTTPS port 443 Basic, HTTPS port
        /// 443 Digest and HTTP port 80 Digest. Plain HTTP is never given Basic.
        /// </summary>
        public ICredentials GetCredentialsToUse( Channel channel )
        {
            var creds = new CredentialCache();
            var netCredentials = new NetworkCredential(channel.UserName, channel.Password);
            var uriBuilder = new UriBuilder();
            uriBuilder.Host = channel.Host;

            // Per Vapix doc 3.1.1 the preferred method should be DIGEST, but some units require HTTP in front of this method
            uriBuilder.Scheme = "https://";
            uriBuilder.Port = channel.HttpsPort;
            // CredentialCache picks an entry by URI prefix and the scheme the server's challenge
            // asks for, so both types are registered for HTTPS.
            creds.Add(uriBuilder.Uri, BasicAuthenticationType, netCredentials);
            creds.Add(uriBuilder.Uri, DigestAuthenticationType, netCredentials);

            if ( !channel.ForceHttps )
            {
                uriBuilder.Scheme = "http://";
                uriBuilder.Port = channel.HttpPort;
                creds.Add(uriBuilder.Uri, DigestAuthenticationType, netCredentials);
            }

            return creds;
        }

        /// <summary>
        /// Writes to the service passed in, which hides the static field of the same name.
        /// ConfigurationVersion must be written here, or RefreshProperties rejects the device.
        /// </summary>
        private void InitCaptureDeviceFromMediaSource(ICaptureDeviceService captureDeviceService, CaptureDeviceId id, MediaSource mediaSource)
        {
            bool forceHttps = mediaSource.Device.SecurityOptions.HasFlag(SecurityFlags.forceHttps);

            // Serial number isn't available in all versions of the device metadata stream
            if( !string.IsNullOrEmpty(mediaSource.Device.SerialNumber))
            {
                captureDeviceService.SetPropertyValue(id, "SerialNumber", mediaSource.Device.SerialNumber);
            }

            captureDeviceService.SetPropertyValue(id, "ConfigurationVersion", SupportedConfigVersion);
            captureDeviceService.SetPropertyValue(id, "Host", mediaSource.Device.Host);
            captureDeviceService.SetPropertyValue(id, "HttpPort", mediaSource.Device.HttpPort);
            captureDeviceService.SetPropertyValue(id, "HttpsPort", mediaSource.Device.HttpsPort);
            captureDeviceService.SetPropertyValue(id, "ForceHttps", forceHttps ? 1 : 0);
            captureDeviceService.SetPropertyValue(id, "CameraPort", mediaSource.VideoPort);
            captureDeviceService.SetPropertyValue(id, "AllowUntrustedCertificates", mediaSource.IsUntrustedCertificationException ? 1 : 0);
      
            // Credentials are stored only when a username is given; the password is never stored
            // without it.
            if (!string.IsNullOrEmpty(mediaSource.Device.UserName))
            {
                var encryptedUsername = stringProtector.Protect(mediaSource.Device.UserName);
                var encryptedPassword = stringProtector.Protect(mediaSource.Device.Password);
                captureDeviceService.SetPropertyValue(id, "UserEnc", encryptedUsername);
                captureDeviceService.SetPropertyValue(id, "PassEnc", encryptedPassword);
            }

            // Reloads once, after all values are set, so the filter sees the complete
            // configuration.
            captureDeviceService.ReloadFilter(id);
        }

        private void RegisterAndInitAudioCaptureDevice(Channel channel)
        {
            // Shares instanceId with the video device, but has another friendly name and CLSID
            var audioDeviceId = audioCaptureDeviceService.Register(channel.CaptureDeviceId.InstanceId, 
                channel.ChannelName);

            // Properties absent on the video device are skipped by CopyProperty. Properties not
            // listed here, such as CameraPort, DriverSupport and PtzJoystickEnabled, are not
            // copied.
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "ConfigurationVersion");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "Host");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "SerialNumber");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "FirmwareVersion");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "VapixVersion");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "Model");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "ForceHttps");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "AllowUntrustedCertificates");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "HttpPort");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "HttpsPort");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "UserEnc");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "PassEnc");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "StreamingProtocol");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "StreamingPort");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "PathAndQuery");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "AudioEnabled");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "AudioSampleRate");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "AudioCodec");
            CopyProperty(captureDeviceService, audioCaptureDeviceService, audioDeviceId, "AudioChannels");

            // Only use one program to display/preview the video instead of two with one that only plays the audio (invisible)
            audioCaptureDeviceService.SetPropertyValue(audioDeviceId, "VideoEnabled", 0);

            // Reloads once, after all copied values and the VideoEnabled override are in place.
            audioCaptureDeviceService.ReloadFilter(audioDeviceId);
        }

        // Copy a property to another device and don't treat a missing property as an error
        private void CopyProperty( ICaptureDeviceService srcCaptureDeviceService, ICaptureDeviceService destCaptureDeviceService,
            CaptureDeviceId id, string propertyName)
        {
            object propValue;
            // The same id is used both to read from the source service and to write to the
            // destination service.
            if( srcCaptureDeviceService.TryGetPropertyValue(id, propertyName, out propValue))
            {
                destCaptureDeviceService.SetPropertyValue(id, propertyName, propValue);
            }
        }

        /// <summary>
        /// Returns "PAL" or "NTSC" unchanged. Otherwise a VideoStandard value falls through to the
        /// aspect ratio: "16:9" becomes "16:9 (" plus the localized widescreen label plus ")". An
        /// unlisted ratio such as "21:9" is returned bare, and with neither property present the
        /// localized auto label is returned.
        /// </summary>
        private string ReadFormat(CaptureDeviceId deviceId)
        {
            string format = (string)captureDeviceService.GetPropertyValue(deviceId, "VideoStandard", "");
            string ar = (string)captureDeviceService.GetPropertyValue(deviceId, "AspectRatio", "");

            if (!string.IsNullOrEmpty(format))
            {
                if (format == "PAL" || format == "NTSC") // Only valid for analog camera (Q71 Video Server Series)
                {
                    return format;
                }
            }

            if (!string.IsNullOrEmpty(ar))
            {
                switch (ar)
                {
                    case "16:9":
                        ar += string.Format(" ({0})", Resources.FormatWidescreen);
                        break;
                    case "4:3":
                        ar += string.Format(" ({0})", Resources.FormatStandard);
                        break;
                    case "16:10":
                        ar += string.Format(" ({0})", Resources.FormatScreen);
                        break;
                }
                return ar;
            }

            return Resources.FormatAuto;
        }

        /// <summary>
        /// Audio counts as supported only when AudioSampleRate exists and is above 0. A missing
        /// AudioEnabled then means Disabled, and a non-int stored value throws on the cast.
        /// </summary>
        private AudioState ReadAudioState(CaptureDeviceId deviceId)
        {
            object sampleRate;
            if (captureDeviceService.TryGetPropertyValue(deviceId, "AudioSampleRate", out sampleRate) && (int)sampleRate > 0)
            {
                object queryResult;
                if (captureDeviceService.TryGetPropertyValue(deviceId, "AudioEnabled", out queryResult) && (int)queryResult > 0)
                {
                    return AudioState.Enabled;
                }
                else
                {
                    return AudioState.Disabled;
                }
            }

            return AudioState.Unsupported;
        }

        /// <summary>
        /// PTZ follows the same pattern: PtzSupport above 0 means supported, and PtzJoystickEnabled
        /// above 0 means enabled.
        /// </summary>
        private PtzSupport ReadPtzState(CaptureDeviceId deviceId)
        {
            object queryResult;
            if (captureDeviceService.TryGetPropertyValue(deviceId, "PtzSupport", out queryResult) && (int)queryResult > 0)
            {
                if (captureDeviceService.TryGetPropertyValue(deviceId, "PtzJoystickEnabled", out queryResult) && (int)queryResult > 0)
                {
                    return PtzSupport.Enabled;
                }
                else
                {
                    return PtzSupport.Disabled;
                }
            }

            return PtzSupport.Unsupported;
        }

        private Uri GetThumbnailUrl( Channel channel, bool forceHttps )
        {
            var uriBuilder = new UriBuilder();
            if (!string.IsNullOrEmpty(channel.Host))
            {
                uriBuilder.Host = channel.Host;
                uriBuilder.Path = "/axis-cgi/jpg/image.cgi";
                // The camera parameter takes the channel's VideoPortName.
                uriBuilder.Query = string.Format("clock=0&date=0&overlayimage=0&text=0&camera={0}",
                    channel.VideoPortName);

                if (channel.ForceHttps || forceHttps)
                {
                    uriBuilder.Scheme = "https://";
                    uriBuilder.Port = channel.HttpsPort;
                }
                else
                {
                    uriBuilder.Scheme = "http://";
                    uriBuilder.Port = channel.HttpPort;
                }
            }

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Tries the scheme chosen by ForceHttps first. If that yields no image and HTTPS was not
        /// forced, the HTTP attempt failed, so it retries over HTTPS.
        /// </summary>
        private Task<Image> GetThumbnailImageAsync(Channel channel)
        {
            // Use a dedicated thread so it doesn't get starved by any currently synchronizing channels
            return Task<Image>.Factory.StartNew( () =>
            {
                // Registers the host's certificate setting before any request, so the HTTPS
                // attempt honours AllowUntrustedCertificate.
                Program.CertificateService.AddException( channel.Host, channel.AllowUntrustedCertificate );

                var credentials = GetCredentialsToUse(channel);

                var thumbnailUri = GetThumbnailUrl(channel, false);
                var thumbnail = GetThumbnailImage(thumbnailUri, credentials);
                if (thumbnail == null && !channel.ForceHttps)
                {
                    thumbnailUri = GetThumbnailUrl(channel, true);
                    return GetThumbnailImage(thumbnailUri, credentials);
                }
                return thumbnail;
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Downloads and decodes the image, then scales it to exactly 160x120 whatever its aspect
        /// ratio; the abort callback always returns false. Any failure, from network to decoding,
        /// is logged and gives null, which the caller treats as a cue to retry.
        /// </summary>
        private Image GetThumbnailImage(Uri uri, ICredentials credentials)
        {
            try
            {
                using var client = new WebClient() { Credentials = credentials };
                using var stream = new MemoryStream(client.DownloadData(uri));
                using var image = new Bitmap(stream);

                // GetThumbnailImage returns a new Image, so disposing the source bitmap and stream
                // afterwards leaves the result usable.
                return image.GetThumbnailImage(160, 120, delegate() { return false; }, IntPtr.Zero);
            }
            catch(Exception ex)
            {
                Log.Warn("Failed to download thumbnail image.", ex);
            }
            return null;
        }
    }
}
