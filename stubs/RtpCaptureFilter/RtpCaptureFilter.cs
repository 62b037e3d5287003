// Stand-in for the RTP capture filter (CLSID D9BF4085-E5A6-4320-A626-5318CB7D57D0), a driver: the device
// moniker creates it once it is registered and hands it its device's property bag. Synchronize asks the
// camera for its parameters with the channel's settings and credentials, writes what it learnt back into
// the bag and returns the HRESULT for the outcome. It does not stream: its pins only tell the stand-in
// filter graph their video size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using DirectShowLib;
using DirectShowLib.Host;
using Microsoft.Win32;

namespace RtpCaptureFilter
{
    [ComVisible(true), Guid("4a98cca7-288e-4ef7-927a-8b7383e97a30"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxCapChannel
    {
        [PreserveSig] int Synchronize();
        [PreserveSig] int Abort();
    }

    [ComVisible(true), Guid("DE69F62B-FCEC-4902-BCDD-1E6E44331275"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxPropertySet
    {
        [PreserveSig] int GetProperty(string propName, out object propValue);
        [PreserveSig] int SetProperty(string propName, object propValue);
    }

    /// <summary>
    /// Only EnumPins and QueryFilterInfo are declared under the IID of DirectShow's IBaseFilter.
    /// The DirectShow interface also has the IPersist and IMediaFilter methods ahead of EnumPins,
    /// and FindPin, JoinFilterGraph and QueryVendorInfo after it.
    /// </summary>
    [ComVisible(true), Guid("56a86895-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBaseFilterStandIn
    {
        [PreserveSig] int EnumPins(out IntPtr enumPins);
        [PreserveSig] int QueryFilterInfo(IntPtr filterInfo);
    }

    [ComVisible(true), Guid("B196B28B-BAB4-101A-B69C-00AA00341D07"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISpecifyPropertyPagesStandIn
    {
        [PreserveSig] int GetPages(IntPtr pages);
    }

    /// <summary>
    /// Only Next is declared under the IEnumPins IID, while the DirectShow interface also has Skip,
    /// Reset and Clone.
    /// </summary>
    [ComVisible(true), Guid("56a86892-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumPinsStandIn
    {
        [PreserveSig] int Next(int count, IntPtr pins, IntPtr fetched);
    }

    /// <summary>
    /// The interface is empty under the IPin IID, while DirectShow's IPin declares connection,
    /// media type and flushing methods. Pins here only report their video size through
    /// GetVideoSize.
    /// </summary>
    [ComVisible(true), Guid("56a86891-0ad4-11ce-b03a-0020af0ba770"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPinStandIn { }

    [ComVisible(true)]
    public class Pin : IPinStandIn, IRenderedPin
    {
        private readonly int width, height;

        public Pin(int width, int height) { this.width = width; this.height = height; }

        public int GetVideoSize(out int width, out int height)
        {
            width = this.width;
            height = this.height;
            return width > 0 ? HResult.OK : HResult.False;
        }
    }

    [ComVisible(true)]
    public class PinEnumerator : IEnumPinsStandIn
    {
        private readonly Queue<Pin> pins;

        public PinEnumerator(IEnumerable<Pin> pins) { this.pins = new Queue<Pin>(pins); }

        public int Next(int count, IntPtr pins, IntPtr fetched)
        {
            int i = 0;
            for (; i < count && this.pins.Count > 0; i++) Marshal.WriteIntPtr(pins, i * IntPtr.Size, Activation.Wrap(this.pins.Dequeue()));
            if (fetched != IntPtr.Zero) Marshal.WriteInt32(fetched, i);
            return i == count ? HResult.OK : HResult.False;
        }
    }

    [ComVisible(true), Guid("D9BF4085-E5A6-4320-A626-5318CB7D57D0")]
    public class RtpCaptureFilter : IBaseFilterStandIn, IAxCapChannel, IAxPropertySet, ISpecifyPropertyPagesStandIn, IPersistPropertyBag
    {
        public const int Unreachable = unchecked((int)0x80040200), RefusedCredentials = unchecked((int)0x80040241),
            AccessDenied = unchecked((int)0x80040909), Aborted = unchecked((int)0x80004004);

        private readonly Dictionary<string, object> controlProperties = new Dictionary<string, object>();
        private IPropertyBag bag;
        private volatile bool aborted;
        private volatile HttpWebRequest request;

        public void Load(IPropertyBag propertyBag, IErrorLog errorLog) { bag = propertyBag; }

        private object Read(string name, object defaultValue)
        {
            return bag.Read(name, out object value, null) == HResult.OK ? value : defaultValue;
        }

        /// <summary>Writes a value that differs from the stored one; true when it did.</summary>
        private bool Write(string name, object value)
        {
            if (Equals(Read(name, null), value)) return false;
            Marshal.ThrowExceptionForHR(bag.Write(name, ref value));
            return true;
        }

        private static string Decrypt(object value)
        {
            return value is byte[] data ? Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser)) : "";
        }

        public int Synchronize()
        {
            aborted = false;
            try
            {
                var parameters = RequestParameters();
                if (aborted) return Aborted;
                string P(string name, string defaultValue = "") => parameters.TryGetValue(name, out var v) ? v : defaultValue;
                int.TryParse(P("root.Properties.Audio.SampleRate", "0"), out int sampleRate);
                int.TryParse(P("root.Properties.API.HTTP.Version", "3"), out int vapix);
                int port = int.TryParse((string)Read("CameraPort", "1"), out int p) ? p : 1;
                var values = new Dictionary<string, object>
                {
                    ["Model"] = P("root.Brand.ProdNbr"),
                    ["SerialNumber"] = P("root.Properties.System.SerialNumber"),
                    ["FirmwareVersion"] = P("root.Properties.Firmware.Version"),
                    ["VapixVersion"] = vapix,
                    ["AspectRatio"] = P("root.ImageSource.I0.Sensor.AspectRatio"),
                    ["VideoStandard"] = P("root.ImageSource.I0.VideoStandard"),
                    ["Resolution"] = P($"root.Image.I{port - 1}.Appearance.Resolution"),
                    ["AudioSampleRate"] = P("root.Properties.Audio.Audio") == "yes" ? sampleRate : 0,
                    ["AudioCodec"] = P("root.Properties.Audio.Encoding"),
                    ["AudioChannels"] = int.TryParse(P("root.Properties.Audio.Channels", "0"), out int channels) ? channels : 0,
                    ["PtzSupport"] = P("root.Properties.PTZ.PTZ") == "yes" ? 1 : 0,
                };
                // Every value is written, so the bag holds all of them; any change makes this an update.
                bool changed = values.Aggregate(false, (any, value) => Write(value.Key, value.Value) | any);
                return changed ? HResult.OK : HResult.False;
            }
            catch (WebException e)
            {
                if (aborted) return Aborted;
                var status = (e.Response as HttpWebResponse)?.StatusCode;
                return status == HttpStatusCode.Unauthorized ? RefusedCredentials
                    : status == HttpStatusCode.Forbidden ? AccessDenied
                    : status is null ? Unreachable : HResult.Fail;
            }
            catch (Exception)
            {
                return HResult.Fail;
            }
        }

        private Dictionary<string, string> RequestParameters()
        {
            bool https = (int)Read("ForceHttps", 0) != 0;
            bool allowUntrusted = (int)Read("AllowUntrustedCertificates", 0) != 0;
            var uri = new UriBuilder(https ? "https" : "http", (string)Read("Host", ""),
                (int)Read(https ? "HttpsPort" : "HttpPort", https ? 443 : 80), "/axis-cgi/param.cgi", "?action=list").Uri;
            request = (HttpWebRequest)WebRequest.Create(uri);
            request.Timeout = 10000;
            request.Credentials = new NetworkCredential(Decrypt(Read("UserEnc", null)), Decrypt(Read("PassEnc", null)));
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || allowUntrusted;
            if (aborted) throw new WebException("Aborted", WebExceptionStatus.RequestCanceled);
            using var response = request.GetResponse();
            using var reader = new StreamReader(response.GetResponseStream());
            return reader.ReadToEnd().Split('\n').Select(line => line.Trim().Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2).GroupBy(pair => pair[0]).ToDictionary(g => g.Key, g => g.Last()[1]);
        }

        public int Abort()
        {
            aborted = true;
            request?.Abort();
            return HResult.OK;
        }

        public int GetProperty(string propName, out object propValue)
        {
            if (!controlProperties.TryGetValue(propName, out propValue)) propValue = Read(propName, null);
            return propValue is null ? HResult.FileNotFound : HResult.OK;
        }

        /// <summary>rtp_delay and rtp_delay_audio hold for this instance; every other name is a setting in the bag.</summary>
        public int SetProperty(string propName, object propValue)
        {
            if (propName.StartsWith("rtp_delay")) controlProperties[propName] = propValue;
            else Write(propName, propValue);
            return HResult.OK;
        }

        public int EnumPins(out IntPtr enumPins)
        {
            var pins = new List<Pin>();
            var resolution = ((string)Read("Resolution", "")).Split('x');
            if ((int)Read("VideoEnabled", 1) != 0 && resolution.Length == 2)
                pins.Add(new Pin(int.Parse(resolution[0]), int.Parse(resolution[1])));
            if ((int)Read("AudioEnabled", 0) != 0 && (int)Read("AudioSampleRate", 0) > 0)
                pins.Add(new Pin(0, 0));
            enumPins = Activation.Wrap(new PinEnumerator(pins));
            return HResult.OK;
        }

        public int QueryFilterInfo(IntPtr filterInfo)
        {
            var name = ((string)Read("FriendlyName", "RTP Capture Channel")).PadRight(128, '\0').Substring(0, 127) + '\0';
            Marshal.Copy(name.ToCharArray(), 0, filterInfo, 128);
            // The graph pointer in FILTER_INFO is always written as null, so callers see the
            // filter as belonging to no graph. A DirectShow filter that has joined a graph returns
            // that graph with a reference added.
            Marshal.WriteIntPtr(filterInfo, 256, IntPtr.Zero);
            return HResult.OK;
        }

        public int GetPages(IntPtr pages)
        {
            var page = Marshal.AllocCoTaskMem(16);
            Marshal.Copy(typeof(RtpCapturePropertyPage).GUID.ToByteArray(), 0, page, 16);
            Marshal.WriteInt32(pages, 1);
            Marshal.WriteIntPtr(pages, IntPtr.Size, page);
            return HResult.OK;
        }
    }

    static class Program
    {
        /// <summary>/register or /unregister the filter and its property page, as the installer does.</summary>
        static int Main(string[] args)
        {
            var classes = new[] { typeof(RtpCaptureFilter), typeof(RtpCapturePropertyPage) };
            foreach (var type in classes)
            {
                var key = $@"CLSID\{type.GUID.ToString("B").ToUpperInvariant()}";
                if (args.FirstOrDefault() == "/register")
                {
                    using var server = Registry.ClassesRoot.CreateSubKey(key + @"\InprocServer32");
                    server.SetValue(null, typeof(Program).Assembly.Location);
                    server.SetValue("ThreadingModel", "Both");
                }
                else if (args.FirstOrDefault() == "/unregister")
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(key, false);
                }
                else
                {
                    Console.Error.WriteLine("usage: RtpCaptureFilter.exe /register | /unregister");
                    return 2;
                }
            }
            Console.WriteLine("{0} {1}", args[0].Substring(1) + "ed", typeof(Program).Assembly.Location);
            return 0;
        }
    }
}
