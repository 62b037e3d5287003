// Stand-in for a network camera (HTTP/HTTPS with Digest/Basic, parameters, snapshots, SSDP) and for the vendor's web site.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Hosts
{
    static class Program
    {
        const string Usage =
            "usage: Hosts.exe camera [--ip A] [--http-port N] [--https-port N] [--https-only] [--model T] [--serial T]\n" +
            "         [--firmware T] [--vapix 2|3] [--ports N] [--views N] [--audio CODEC|none] [--ptz] [--format T]\n" +
            "         [--standard PAL|NTSC|none] [--user NAME:PASSWORD[:viewer]]... [--auth digest|basic|both]\n" +
            "         [--alive-interval S] [--state-dir DIR]\n" +
            "       Hosts.exe vendor [--ip A] [--port N] [--version a.b.c.d] [--release-date yyyy-mm-dd] [--link URL] [--cabs a,b]";

        static int Main(string[] args)
        {
            try
            {
                if (args.Length > 0 && args[0] == "camera")
                    new Camera(Options(args, "--https-only", "--ptz")).Run();
                else if (args.Length > 0 && args[0] == "vendor")
                    Vendor(Options(args));
                else
                    throw new ArgumentException("first argument must be camera or vendor");
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message + "\n" + Usage);
                return 2;
            }
        }

        // --name value pairs (repeatable, all values kept) and the given flags.
        static Dictionary<string, List<string>> Options(string[] args, params string[] flags)
        {
            var part = Regex.Match(Usage, "Hosts.exe " + args[0] + "(.(?!Hosts.exe))*", RegexOptions.Singleline).Value;
            var known = Regex.Matches(part, @"--[a-z-]+").Cast<Match>().Select(m => m.Value).ToList();
            var o = new Dictionary<string, List<string>>();
            for (int i = 1; i < args.Length; i++)
            {
                string name = args[i];
                if (!known.Contains(name)) throw new ArgumentException("unknown option " + name);
                string value = flags.Contains(name) ? "yes" : ++i < args.Length ? args[i] : throw new ArgumentException(name + " needs a value");
                if (!o.ContainsKey(name)) o[name] = new List<string>();
                o[name].Add(value);
            }
            return o;
        }

        public static string Get(this Dictionary<string, List<string>> o, string name, string def) =>
            o.TryGetValue(name, out var v) ? v[v.Count - 1] : def;

        public static int Int(this Dictionary<string, List<string>> o, string name, int def) =>
            int.TryParse(o.Get(name, def.ToString()), out int n) ? n : throw new ArgumentException(name + " needs a number");

        static void Vendor(Dictionary<string, List<string>> o)
        {
            string version = o.Get("--version", "1.0.0.0"), date = o.Get("--release-date", "2026-12-01");
            string link = o.Get("--link", "http://www.vendor.example/download/setup.exe");
            var cabs = o.Get("--cabs", "h264,mpeg4,aac").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            HttpServer.Start(IPAddress.Parse(o.Get("--ip", "0.0.0.0")), o.Int("--port", 80), null, q =>
            {
                if (q.Path == "/r" && q.Q("keyword") == "prodversion")
                    return new Response(200, "text/xml",
                        "<?xml version=\"1.0\" encoding=\"utf-8\"?><ProductVersions><ProductVersion Version=\"" + Esc(version) +
                        "\" ReleaseDate=\"" + Esc(date) + "\" Link=\"" + Esc(link) + "\" /></ProductVersions>");
                var cab = Regex.Match(q.Path, @"^/decoders/([^/]+)\.cab$");
                if (cab.Success && cabs.Contains(cab.Groups[1].Value))
                    return new Response(200, "application/octet-stream", "MSCF" + cab.Groups[1].Value);
                if (q.Path.StartsWith("/download/") && q.Path.Length > "/download/".Length)
                    return new Response(200, "application/octet-stream", "MZ stand-in download\n");
                return new Response(404);
            });
        }

        public static string Esc(string s) => System.Security.SecurityElement.Escape(s);
    }

    class Camera
    {
        readonly string model, serial, firmware, vapix, format, standard, audio, auth, uuid, realm, stateDir;
        readonly int httpPort, httpsPort, ports, views, aliveInterval;
        readonly bool httpsOnly, ptz;
        readonly IPAddress ip;
        readonly Dictionary<string, (string Password, bool Viewer)> users = new Dictionary<string, (string, bool)>();
        readonly HashSet<string> nonces = new HashSet<string>();
        static readonly Color[] colours = { Color.SteelBlue, Color.DarkOliveGreen, Color.Firebrick, Color.DarkSlateGray, Color.Indigo, Color.DarkGoldenrod };

        public Camera(Dictionary<string, List<string>> o)
        {
            ip = IPAddress.Parse(o.Get("--ip", "0.0.0.0"));
            httpPort = o.Int("--http-port", 80);
            httpsPort = o.Int("--https-port", 443);
            httpsOnly = o.ContainsKey("--https-only");
            ptz = o.ContainsKey("--ptz");
            model = o.Get("--model", "M1000");
            serial = o.Get("--serial", "ACCC00000001");
            firmware = o.Get("--firmware", "9.80.1");
            vapix = o.Get("--vapix", "3");
            ports = o.Int("--ports", 1);
            views = o.Int("--views", 0);
            audio = o.Get("--audio", "none");
            format = o.Get("--format", "4:3");
            standard = o.Get("--standard", "none");
            auth = o.Get("--auth", "both");
            aliveInterval = o.Int("--alive-interval", 30);
            stateDir = o.Get("--state-dir", "/tmp/hosts-stand-in");
            if (!new[] { "digest", "basic", "both" }.Contains(auth)) throw new ArgumentException("--auth must be digest, basic or both");
            foreach (var u in o.TryGetValue("--user", out var list) ? list : new List<string>())
            {
                var p = u.Split(':');
                if (p.Length < 2 || p.Length > 3 || (p.Length == 3 && p[2] != "viewer")) throw new ArgumentException("bad --user " + u);
                users[p[0]] = (p[1], p.Length == 3);
            }
            uuid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(serial))).ToString();
            realm = "Camera_" + serial;
        }

        public void Run()
        {
            if (!httpsOnly) HttpServer.Start(ip, httpPort, null, Handle);
            HttpServer.Start(ip, httpsPort, HttpServer.Certificate(stateDir), Handle);
            if (!httpsOnly) Ssdp();
        }

        Response Handle(Request q)
        {
            if (q.Path == "/rootdesc.xml") return new Response(200, "text/xml", RootDesc());
            if (!q.Path.StartsWith("/axis-cgi/")) return new Response(404);
            bool viewer = false;
            if (users.Count > 0)
            {
                var user = Authenticate(q);
                if (user == null) return Challenge();
                viewer = users[user].Viewer;
            }
            if (q.Path == "/axis-cgi/param.cgi" && q.Q("action") == "list")
                return viewer ? new Response(403) : new Response(200, "text/plain", Params(q.Q("group")));
            if (q.Path == "/axis-cgi/jpg/image.cgi")
            {
                string cam = q.Q("camera") ?? "1";
                if (!int.TryParse(cam, out int n) || cam != n.ToString() || n < 1 || n > ports + views) return new Response(404);
                return new Response(200, "image/jpeg") { Body = Snapshot(n) };
            }
            return new Response(404);
        }

        // The user name of valid Digest or Basic credentials, or null.
        string Authenticate(Request q)
        {
            string h = q.H("Authorization") ?? "";
            if (h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) && auth != "digest")
            {
                string pair;
                try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(h.Substring(6).Trim())); }
                catch (FormatException) { return null; }
                int c = pair.IndexOf(':');
                string name = c < 0 ? pair : pair.Substring(0, c);
                return c > 0 && users.TryGetValue(name, out var u) && u.Password == pair.Substring(c + 1) ? name : null;
            }
            if (h.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase) && auth != "basic")
            {
                var d = Regex.Matches(h.Substring(7), @"(\w+)\s*=\s*(?:""([^""]*)""|([^,\s]*))").Cast<Match>()
                    .ToDictionary(m => m.Groups[1].Value.ToLowerInvariant(), m => m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
                string V(string k) => d.TryGetValue(k, out var v) ? v : "";
                lock (nonces) if (!nonces.Contains(V("nonce"))) return null;
                if (!users.TryGetValue(V("username"), out var u) || V("realm") != realm) return null;
                string ha1 = Md5($"{V("username")}:{realm}:{u.Password}"), ha2 = Md5($"{q.Method}:{V("uri")}");
                string expected = V("qop") == "auth"
                    ? Md5($"{ha1}:{V("nonce")}:{V("nc")}:{V("cnonce")}:auth:{ha2}")
                    : Md5($"{ha1}:{V("nonce")}:{ha2}");
                return V("qop") is "auth" or "" && string.Equals(expected, V("response"), StringComparison.OrdinalIgnoreCase) ? V("username") : null;
            }
            return null;
        }

        Response Challenge()
        {
            var r = new Response(401);
            if (auth != "basic")
            {
                string nonce = Guid.NewGuid().ToString("N");
                lock (nonces) nonces.Add(nonce);
                r.Headers.Add($"WWW-Authenticate: Digest realm=\"{realm}\", nonce=\"{nonce}\", algorithm=MD5, qop=\"auth\"");
            }
            if (auth != "digest") r.Headers.Add($"WWW-Authenticate: Basic realm=\"{realm}\"");
            return r;
        }

        static string Md5(string s) =>
            string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));

        string Params(string group)
        {
            var p = new List<string>
            {
                "Brand.ProdNbr=" + model, "Brand.ProdFullName=" + model + " Network Camera",
                "Properties.System.SerialNumber=" + serial, "Properties.Firmware.Version=" + firmware,
                "Properties.API.HTTP.Version=" + vapix, "ImageSource.NbrOfSources=" + ports, "Image.NbrOfViews=" + views,
            };
            for (int k = 0; k < ports + views; k++)
                p.Add($"Image.I{k}.Name=" + (k < ports ? $"Camera {k + 1}" : $"View {k - ports + 1}"));
            for (int k = 0; k < ports + views; k++)
                p.Add($"Image.I{k}.Appearance.Resolution=640x480");
            p.Add("ImageSource.I0.Sensor.AspectRatio=" + format);
            if (standard != "none") p.Add("ImageSource.I0.VideoStandard=" + standard);
            p.Add("Properties.Audio.Audio=" + (audio != "none" ? "yes" : "no"));
            if (audio != "none") p.AddRange(new[] { "Properties.Audio.SampleRate=16000", "Properties.Audio.Encoding=" + audio, "Properties.Audio.Channels=1" });
            p.Add("Properties.PTZ.PTZ=" + (ptz ? "yes" : "no"));
            p.AddRange(new[] { "HTTPS.Enabled=yes", "HTTPS.Port=" + httpsPort, "Network.HTTP.Port=" + httpPort });
            var prefixes = (group ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(g => "root." + g.Trim()).ToList();
            return string.Concat(p.Select(l => "root." + l).Where(l => prefixes.Count == 0 || prefixes.Any(l.StartsWith)).Select(l => l + "\n"));
        }

        // libgdiplus draws text through pango, which corrupts memory when two threads draw at once.
        byte[] Snapshot(int n)
        {
            lock (colours)
            using (var bmp = new Bitmap(640, 480))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 28))
            using (var ms = new MemoryStream())
            {
                g.Clear(colours[(n - 1) % colours.Length]);
                g.DrawString($"{model}\nport {n}\n{DateTime.Now:yyyy-MM-dd HH:mm:ss}", font, Brushes.White, 40, 140);
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        string Location => $"http://{ip}:{httpPort}/rootdesc.xml";

        string RootDesc() =>
            "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><specVersion><major>1</major><minor>0</minor></specVersion>" +
            "<device><deviceType>urn:schemas-upnp-org:device:Basic:1</deviceType>" +
            $"<friendlyName>{Program.Esc(model + " - " + serial)}</friendlyName><manufacturer>Camera maker</manufacturer>" +
            $"<modelName>{Program.Esc(model)}</modelName><modelNumber>{Program.Esc(model)}</modelNumber>" +
            $"<serialNumber>{Program.Esc(serial)}</serialNumber><UDN>uuid:{uuid}</UDN>" +
            $"<presentationURL>http://{ip}:{httpPort}/</presentationURL></device></root>";

        // Answers M-SEARCH on 239.255.255.250:1900 and announces itself every aliveInterval seconds.
        void Ssdp()
        {
            var group = IPAddress.Parse("239.255.255.250");
            var groupEnd = new IPEndPoint(group, 1900);
            var rx = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            rx.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            rx.Bind(new IPEndPoint(IPAddress.Any, 1900));
            rx.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(group, ip));
            var tx = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            tx.Bind(new IPEndPoint(ip, 0));
            tx.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, ip.GetAddressBytes());
            string server = "SERVER: Linux/4.9 UPnP/1.0 Camera/1.0\r\n", usn = $"USN: uuid:{uuid}::upnp:rootdevice\r\n";
            new Thread(() =>
            {
                // Only the upnp:rootdevice announcement is sent. A UPnP device sends ssdp:alive
                // for its root device, for its uuid and for its device type, and sends ssdp:byebye
                // when it leaves, which this loop never does.
                var notify = Encoding.ASCII.GetBytes("NOTIFY * HTTP/1.1\r\nHOST: 239.255.255.250:1900\r\nCACHE-CONTROL: max-age=1800\r\n" +
                    $"LOCATION: {Location}\r\nNT: upnp:rootdevice\r\nNTS: ssdp:alive\r\n{server}{usn}\r\n");
                while (true)
                {
                    try { tx.SendTo(notify, groupEnd); HttpServer.Log("ssdp NOTIFY ssdp:alive sent"); }
                    catch (SocketException e) { HttpServer.Log("ssdp NOTIFY failed: " + e.Message); }
                    Thread.Sleep(aliveInterval * 1000);
                }
            }) { IsBackground = true }.Start();
            HttpServer.Log("ssdp listening on 0.0.0.0:1900, group joined on " + ip);
            var buffer = new byte[8192];
            var sts = new[] { "ssdp:all", "upnp:rootdevice", "urn:schemas-upnp-org:device:Basic:1" };
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int len = rx.ReceiveFrom(buffer, ref from);
                var lines = Encoding.ASCII.GetString(buffer, 0, len).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                if (lines[0].Trim() != "M-SEARCH * HTTP/1.1") continue;
                var h = lines.Skip(1).Where(l => l.Contains(':')).GroupBy(l => l.Substring(0, l.IndexOf(':')).Trim().ToUpperInvariant())
                    .ToDictionary(g => g.Key, g => g.First().Substring(g.First().IndexOf(':') + 1).Trim());
                string st = h.TryGetValue("ST", out var s) ? s : "";
                // The MX header is never read and the reply goes out at once. UPnP devices instead
                // wait a random delay of up to MX seconds before answering.
                if (!(h.TryGetValue("MAN", out var man) && man.Trim('"') == "ssdp:discover") || !sts.Contains(st)) continue;
                // Even for ssdp:all, a single reply is sent, and it reports upnp:rootdevice. A
                // UPnP device answers ssdp:all with separate responses for the root device, its
                // uuid and its device type.
                var reply = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nCACHE-CONTROL: max-age=1800\r\nEXT:\r\nLOCATION: {Location}\r\n{server}" +
                    $"ST: {(st == "ssdp:all" ? "upnp:rootdevice" : st)}\r\n{usn}\r\n");
                try { tx.SendTo(reply, from); HttpServer.Log($"ssdp M-SEARCH from {from} ST {st} answered"); }
                catch (SocketException e) { HttpServer.Log($"ssdp reply to {from} failed: " + e.Message); }
            }
        }
    }
}
