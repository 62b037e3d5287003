// Stand-in for the web servers of a network camera and of the vendor's site: a minimal HTTP/1.1 (and HTTPS) server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Hosts
{
    class Request
    {
        public string Method = "", Target = "", Path = "";
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Q(string name) => Query.TryGetValue(name, out var v) ? v : null;
        public string H(string name) => Headers.TryGetValue(name, out var v) ? v : null;
    }

    class Response
    {
        public int Status = 200;
        public string Type = "text/plain";
        public byte[] Body = new byte[0];
        public List<string> Headers = new List<string>();

        public Response(int status, string type = "text/plain", string body = null)
        {
            Status = status; Type = type;
            Body = Encoding.UTF8.GetBytes(body ?? (status == 200 ? "" : status + " " + Reason(status) + "\n"));
        }

        /// <summary>
        /// Codes other than the five listed, 500 included, get the reason Error rather than their
        /// standard phrase, such as Internal Server Error.
        /// </summary>
        public static string Reason(int s) => s switch
        {
            200 => "OK", 400 => "Bad Request", 401 => "Unauthorized", 403 => "Forbidden", 404 => "Not Found", _ => "Error"
        };
    }

    static class HttpServer
    {
        static readonly object logLock = new object();

        public static void Log(string line)
        {
            lock (logLock) { Console.Out.WriteLine(line); Console.Out.Flush(); }
        }

        // Listens on ip:port; with a certificate every connection is TLS first.
        public static void Start(IPAddress ip, int port, X509Certificate2 cert, Func<Request, Response> handler)
        {
            var listener = new TcpListener(ip, port);
            listener.Start();
            string tag = (cert == null ? "http:" : "https:") + port;
            Log($"listening {tag} on {ip}");
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, cert, handler, tag)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client, X509Certificate2 cert, Func<Request, Response> handler, string tag)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    if (cert != null)
                    {
                        var ssl = new SslStream(stream, false);
                        ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12, false);
                        stream = ssl;
                    }
                    var io = new BufferedStream(stream);
                    while (true)
                    {
                        var req = ReadRequest(io);
                        if (req == null) return;
                        Response res;
                        try { res = handler(req); }
                        catch (Exception e) { Log("handler error: " + e); res = new Response(500); }
                        // A connection stays open unless the client sends Connection: close, and
                        // this holds for HTTP/1.0 clients too, whose connections close by default
                        // under HTTP.
                        bool close = string.Equals(req.H("Connection"), "close", StringComparison.OrdinalIgnoreCase);
                        var head = new StringBuilder();
                        head.Append($"HTTP/1.1 {res.Status} {Response.Reason(res.Status)}\r\n");
                        head.Append($"Content-Type: {res.Type}\r\nContent-Length: {res.Body.Length}\r\n");
                        foreach (var h in res.Headers) head.Append(h).Append("\r\n");
                        head.Append(close ? "Connection: close\r\n\r\n" : "Connection: keep-alive\r\n\r\n");
                        var bytes = Encoding.ASCII.GetBytes(head.ToString());
                        io.Write(bytes, 0, bytes.Length);
                        if (req.Method != "HEAD") io.Write(res.Body, 0, res.Body.Length);
                        io.Flush();
                        Log($"{tag} {req.Method} {req.Target} {res.Status}");
                        if (close) return;
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is AuthenticationException || e is ObjectDisposedException)
                {
                    // The client went away or refused the handshake.
                }
            }
        }

        static Request ReadRequest(Stream s)
        {
            string line;
            do { line = ReadLine(s); if (line == null) return null; } while (line == "");
            var parts = line.Split(' ');
            if (parts.Length < 2) return null;
            var req = new Request { Method = parts[0], Target = parts[1] };
            while (!string.IsNullOrEmpty(line = ReadLine(s)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) req.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (line == null) return null;
            // The request body is read and dropped, so a handler never sees it, and a body sent
            // with chunked transfer coding instead of Content-Length is not read at all.
            if (int.TryParse(req.H("Content-Length"), out int length))
                for (int i = 0; i < length && s.ReadByte() >= 0; i++) { }
            int q = req.Target.IndexOf('?');
            req.Path = Uri.UnescapeDataString(q < 0 ? req.Target : req.Target.Substring(0, q));
            if (q >= 0)
                foreach (var pair in req.Target.Substring(q + 1).Split('&').Where(p => p.Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
                    req.Query[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v.Replace('+', ' '));
                }
            return req;
        }

        static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                if (b == '\n') return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }

        // A self-signed certificate made once with the openssl CLI and kept in stateDir.
        public static X509Certificate2 Certificate(string stateDir)
        {
            string pfx = Path.Combine(stateDir, "hosts.pfx");
            if (!File.Exists(pfx))
            {
                Directory.CreateDirectory(stateDir);
                string tmp = Path.Combine(stateDir, "tmp" + Process.GetCurrentProcess().Id);
                OpenSsl($"req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=camera -keyout \"{tmp}.key\" -out \"{tmp}.crt\"");
                OpenSsl($"pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:hosts " +
                        $"-inkey \"{tmp}.key\" -in \"{tmp}.crt\" -out \"{tmp}.pfx\"");
                try { File.Move(tmp + ".pfx", pfx); } catch (IOException) { } // another process was first
                foreach (var ext in new[] { ".key", ".crt", ".pfx" }) File.Delete(tmp + ext);
            }
            return new X509Certificate2(pfx, "hosts", X509KeyStorageFlags.Exportable);
        }

        static void OpenSsl(string args)
        {
            var psi = new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("openssl " + args + " failed: " + err);
            }
        }
    }
}
