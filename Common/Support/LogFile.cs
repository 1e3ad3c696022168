using System;
using System.IO;
using System.Text;

namespace Common
{
    public static class Log
    {
        /// <summary>
        /// Level of a log line; it is written in front of the line's text.
        /// </summary>
        public enum Leaver
        {
            Debug,
            Hit,
            Error
        }
    }

    /// <summary>
    /// The program's log: one text file a day, Log/yyyy-MM-dd.log under the program's folder.
    /// </summary>
    public class LogFile
    {
        private static readonly LogFile _instance = new LogFile();
        private readonly object _lock = new object();

        public static LogFile GetInstance()
        {
            return _instance;
        }

        public static void LogErr(string strMsg)
        {
            _instance.WriteLine(Log.Leaver.Error, strMsg);
        }

        public static void LogHit(string strMsg)
        {
            _instance.WriteLine(Log.Leaver.Hit, strMsg);
        }

        public static void LogDebug(string strMsg)
        {
            _instance.WriteLine(Log.Leaver.Debug, strMsg);
        }

        public void WriteLine(Log.Leaver leaver, string strMsg)
        {
            DateTime now = DateTime.Now;
            string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            string strLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", now, leaver, strMsg, Environment.NewLine);
            lock (_lock)
            {
                try
                {
                    Directory.CreateDirectory(strDir);
                    File.AppendAllText(Path.Combine(strDir, now.ToString("yyyy-MM-dd") + ".log"), strLine, Encoding.UTF8);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the caller.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    /// <summary>
    /// Times a using-block and logs it when it took at least the given milliseconds.
    /// </summary>
    public class FuncTime : IDisposable
    {
        private readonly string _name;
        private readonly double _limitMs;
        private readonly bool _isDebug;
        private readonly System.Diagnostics.Stopwatch _watch = System.Diagnostics.Stopwatch.StartNew();

        /// <param name="isDebug">true logs as debug, false as a hint</param>
        public FuncTime(string name, double limitMs = 0, bool isDebug = false)
        {
            _name = name;
            _limitMs = limitMs;
            _isDebug = isDebug;
        }

        public void Dispose()
        {
            _watch.Stop();
            if (_watch.ElapsedMilliseconds >= _limitMs)
            {
                string strMsg = string.Format("{0} took {1} ms", _name, _watch.ElapsedMilliseconds);
                if (_isDebug)
                {
                    LogFile.LogDebug(strMsg);
                }
                else
                {
                    LogFile.LogHit(strMsg);
                }
            }
        }
    }
}
