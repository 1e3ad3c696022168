// Stand-in for the base of the test server's network clients. The real clients talk to the
// test server process, which commands the test devices; this stand-in contacts no address. It
// "connects" to a folder on this machine named by the environment variable BTSDA_SERVER_DIR
// (default: the folder "server" beside the program) and answers from its files:
//   <dir>/<devType>-<devID>-<unitID>-<chlID>-<testID>/   a test of a channel (numbers in
//                                                        decimal, devType as its byte value)
//   <dir>/z<nuid>-<unitID>-<chlID>-<testID>/             a test of a 9-series channel
//       *.ndc      the test's record files (the shortest name is the main file)
//       version.txt  lines: server, middle unit, lower unit, aux unit version (optional)
//       sn.txt       lines: middle unit serial number, then lower unit serial numbers (optional)
//   <dir>/guid/<guid>.*                                  files a step plan refers to by guid
// Messages are raised in order on one background thread per client; the connect message is
// raised when the first handler is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;

namespace Network
{
    public delegate void NetMsg(NetEvent e);

    public abstract class ClientBase : IDisposable
    {
        public const string SettingName = "BTSDA_SERVER_DIR";

        private readonly Queue<NetEvent> _queue = new Queue<NetEvent>();

        private NetMsg _onLineMsg;

        private Thread _thread;

        private bool _disposed;

        private uint _cmdIndex;

        protected ClientBase(string strSvrIP, object parent)
        {
            SvrIP = strSvrIP;
            Parent = parent;
        }

        public string SvrIP { get; private set; }

        /// <summary>
        /// The object the client works for; replies to requests carry it in Msg2 unless the
        /// request names another.
        /// </summary>
        public object Parent { get; private set; }

        public bool Connected { get; private set; }

        public bool IsDisported
        {
            get { return _disposed; }
        }

        public static string ServerDir()
        {
            string setting = Environment.GetEnvironmentVariable(SettingName);
            return string.IsNullOrWhiteSpace(setting) ? Path.Combine(BTS.ExePath(), "server") : setting;
        }

        /// <summary>
        /// The folder of a test; null when it does not exist.
        /// </summary>
        public static string TestDir(string name)
        {
            string dir = Path.Combine(ServerDir(), name);
            return Directory.Exists(dir) ? dir : null;
        }

        public static string TestDir(byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestDir(string.Format("{0}-{1}-{2}-{3}-{4}", devType, devID, unitID, chlID, testID));
        }

        /// <summary>
        /// The ids of the tests of a channel in the folder ("prefix-testID" folders), highest first.
        /// </summary>
        protected static List<uint> TestIDs(string prefix)
        {
            if (!Directory.Exists(ServerDir()))
            {
                return new List<uint>();
            }
            var list = new List<uint>();
            foreach (string dir in Directory.GetDirectories(ServerDir(), prefix + "-*"))
            {
                uint id;
                if (uint.TryParse(Path.GetFileName(dir).Substring(prefix.Length + 1), out id))
                {
                    list.Add(id);
                }
            }
            return list.OrderByDescending(n => n).ToList();
        }

        /// <summary>
        /// The lines of a text file of a folder; empty when it is missing.
        /// </summary>
        protected static string[] Lines(string dir, string fileName)
        {
            string path = dir == null ? null : Path.Combine(dir, fileName);
            return path != null && File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>
        /// The message the client raises when it is connected.
        /// </summary>
        protected abstract NetEvent.type ConnectMsg { get; }

        protected abstract NetEvent.type CloseMsg { get; }

        public event NetMsg OnLineMsg
        {
            add
            {
                bool first = _onLineMsg == null;
                _onLineMsg += value;
                if (first && !_disposed && Directory.Exists(ServerDir()))
                {
                    Connected = true;
                    Post(ConnectMsg, 0, null, null, null);
                }
            }
            remove
            {
                _onLineMsg -= value;
            }
        }

        protected uint NextCmdIndex()
        {
            return ++_cmdIndex;
        }

        /// <summary>
        /// Queues a message for the handlers.
        /// </summary>
        protected void Post(NetEvent.type type, uint cmdIndex, object msg1, object msg2, object msg3, byte devType = 0, ushort devID = 0)
        {
            var e = new NetEvent
            {
                Client = this, SvrIP = SvrIP, MsgType = type, GlobalCmdIndex = cmdIndex,
                Msg1 = msg1, Msg2 = msg2, Msg3 = msg3, DevType = devType, DevID = devID
            };
            lock (_queue)
            {
                _queue.Enqueue(e);
                if (_thread == null)
                {
                    _thread = new Thread(Run) { IsBackground = true, Name = "stand-in server " + SvrIP };
                    _thread.Start();
                }
                Monitor.Pulse(_queue);
            }
        }

        private void Run()
        {
            while (true)
            {
                NetEvent e;
                lock (_queue)
                {
                    while (_queue.Count == 0)
                    {
                        if (_disposed)
                        {
                            return;
                        }
                        Monitor.Wait(_queue, 1000);
                    }
                    e = _queue.Dequeue();
                }
                try
                {
                    _onLineMsg?.Invoke(e);
                }
                catch (Exception ex)
                {
                    LogFile.LogErr(ex.ToString());
                }
            }
        }

        public void Disconnect()
        {
            if (Connected)
            {
                Connected = false;
                Post(CloseMsg, 0, null, null, null);
            }
        }

        public virtual void Dispose()
        {
            Connected = false;
            _disposed = true;
            lock (_queue)
            {
                Monitor.Pulse(_queue);
            }
        }
    }
}
