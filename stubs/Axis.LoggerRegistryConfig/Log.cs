// Stand-in for the maker's logging library Axis.LoggerRegistryConfig (not to be had): the Log calls
// the program makes, written to the console.
using System;

namespace Axis.LoggerRegistryConfig
{
    public static class Log
    {
        public static void Info(string format, params object[] args) => Write("INFO", format, args, null);

        public static void Warn(string message, Exception exception = null) => Write("WARN", message, null, exception);

        public static void Error(string format, params object[] args) => Write("ERROR", format, args, null);

        private static void Write(string level, string format, object[] args, Exception exception)
        {
            var text = args is null || args.Length == 0 ? format : string.Format(format, args);
            Console.Error.WriteLine("{0:HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, text,
                exception is null ? "" : " " + exception.Message);
        }
    }
}
