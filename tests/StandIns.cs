using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace StreamingAssistant.Tests
{
    /// <summary>Starts the stand-ins that the tests talk to, through the namespace script.</summary>
    internal sealed class StandIn : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandIn).Assembly.Location), ".."));
        private readonly Process process;

        private StandIn(string arguments, string host, int port)
        {
            process = Process.Start(new ProcessStartInfo(Path.Combine(Root, "stubs/netns"), arguments)
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            process.OutputDataReceived += (sender, e) => Output += e.Data + "\n";
            process.BeginOutputReadLine();
            for (int i = 0; i < 100 && !Accepts(host, port); i++) Thread.Sleep(100);
        }

        public string Output { get; private set; } = "";

        /// <summary>A camera on the LAN side, at 10.77.0.N, with the options of Hosts.exe camera.</summary>
        public static StandIn Camera(string ip, string options = "", int port = 80) =>
            new StandIn($"camera --ip {ip} {options}", ip, port);

        public static StandIn Vendor(string options = "") => new StandIn("vendor " + options, "10.77.0.250", 80);

        /// <summary>Registers the capture filter stand-in, as its installer would.</summary>
        public static void RegisterCaptureFilter() => Run("mono", Path.Combine(Root, "build/RtpCaptureFilter.exe") + " /register");

        public static void Run(string file, string arguments)
        {
            using var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
            process.WaitForExit();
        }

        private static bool Accepts(string host, int port)
        {
            try
            {
                using var client = new TcpClient(host, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // The script execs mono, so the process is the stand-in itself.
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>
    /// Runs test code that uses windows on one thread with a message loop: Mono posts the
    /// continuations of every window to the thread that made its first synchronization context.
    /// </summary>
    internal static class Ui
    {
        private static readonly Control Invoker = Start();

        private static Control Start()
        {
            Control invoker = null;
            using var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                invoker = new Control();
                invoker.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            return invoker;
        }

        public static void Run(Action action)
        {
            Exception error = null;
            Invoker.Invoke((Action)(() =>
            {
                try { action(); }
                catch (Exception e) { error = e; }
            }));
            if (error is not null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Lets this thread's windows run until the condition holds, for up to 20 s: a run was seen
        /// where every request of the process waited 8 s.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
