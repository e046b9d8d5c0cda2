using System;

namespace Norremex
{
    /// <summary>
    /// The kind of a log line, shown in front of its text.
    /// </summary>
    public enum LogMsgType
    {
        Normal,
        Incoming,
        Outgoing,
        Warning,
        Error
    }

    /// <summary>
    /// Writes log lines to the console while LogState is on; it is on at start.
    /// </summary>
    public class Log
    {
        public static bool LogState = true;

        public static void ToConsole(LogMsgType msgtype, string msg)
        {
            if (!LogState)
                return;
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " [" + msgtype + "] " + msg);
        }
    }
}
