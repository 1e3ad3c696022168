using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Common.Nda;

namespace Common.Ndc
{
    /// <summary>
    /// A test kept as a set of .ndc files beside each other (as the devices write them and as an
    /// .ndax holds them), read as a record cursor and written by the 9-series download.
    /// Every file starts with an NdcHead (64 bytes: magic "NDC1", NdcVer, kind, record size,
    /// record count, aux key) followed by fixed-size records:
    ///   &lt;base&gt;.ndc            main data, NdaFile.NdaData29 records (the same record as .nda)
    ///   &lt;base&gt;_&lt;n&gt;.ndc        one aux channel (NdcVer VerHP and later), NdaData29 with nAuxKey
    ///   &lt;base&gt;_AUX_&lt;id&gt;_&lt;type&gt;_&lt;typeID&gt;.ndc  one aux channel of plus files (IsPlus)
    ///   &lt;base&gt;_AuxIndex.ndc   all aux channels of older versions (before VerHP), in one file
    ///   &lt;base&gt;_DBC&lt;n&gt;.ndc     one DBC/SMBus signal; &lt;base&gt;_Free&lt;n&gt;.ndc one free-data channel
    ///   &lt;base&gt;_Log.ndc        NdaFile.NdaLog9 records
    ///   &lt;base&gt;_Es.ndc         running-state block of a test that continues (first int: step index)
    ///   &lt;base&gt;_Step.ndc, &lt;base&gt;_RunInfo.ndc  opaque blocks kept beside the data
    /// One physical layout serves every NdcVer; the version selects only where aux data live.
    /// </summary>
    public partial class NdcFile : RecordFile, IDisposable
    {
        public const uint Magic = 0x3143444E;

        /// <summary>File kinds recorded in the head.</summary>
        public enum FileKind
        {
            Main,
            Aux,
            Log,
            Free,
            Dbc
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdcHead
        {
            public uint _Magic;
            public int _NdcVer;
            public int _Kind;
            public uint _RecordSize;
            public uint _Count;
            public long _AuxKey;
            /// <summary>Time zone of the device that wrote the file, minutes east of UTC.</summary>
            public int _TimeZoneMin;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] _Reserved;
        }

        /// <summary>Receives the progress of a long load or export.</summary>
        public interface LoadDataProgress
        {
            void UpdateProgress(double dPos, double dTotal);
        }

        /// <summary>A range of server data rows downloaded as one task.</summary>
        public class DownloadDfTask
        {
            public uint Min { get; set; }

            public uint Max { get; set; }
        }

        /// <summary>Records decoded from one block of server data.</summary>
        public class BlockDfData
        {
            public List<NdaFile.NdaData29> ListMain { get; } = new List<NdaFile.NdaData29>();

            public List<NdaFile.NdaData29> ListAux { get; } = new List<NdaFile.NdaData29>();
        }

        private string _filePathMain = string.Empty;
        private NdcDefine.NdcVer _ver = NdcDefine.NdcVer.Version_320;

        public string ErrCode { get; set; } = string.Empty;

        /// <summary>Path of the main file (".ndc" is added when missing).</summary>
        public string FilePathMain
        {
            get { return _filePathMain; }
            set { _filePathMain = value ?? string.Empty; }
        }

        public override string FullFilePathMain
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_filePathMain))
                {
                    return string.Empty;
                }
                return _filePathMain.EndsWith(".ndc", StringComparison.OrdinalIgnoreCase) ? _filePathMain : _filePathMain + ".ndc";
            }
        }

        private string Sibling(string suffix)
        {
            string main = FullFilePathMain;
            if (main.Length == 0)
            {
                return string.Empty;
            }
            return Path.Combine(Path.GetDirectoryName(main), Path.GetFileNameWithoutExtension(main) + suffix);
        }

        public string FullFilePathAuxIndex
        {
            get { return Sibling("_AuxIndex.ndc"); }
        }

        /// <summary>Search pattern (file name only) of the DBC files.</summary>
        public string FullFilePathDBC
        {
            get { return Path.GetFileNameWithoutExtension(FullFilePathMain) + "_DBC*.ndc"; }
        }

        public string FullFilePathLog
        {
            get { return Sibling("_Log.ndc"); }
        }

        public string FullFilePathEs
        {
            get { return Sibling("_Es.ndc"); }
        }

        public string FullFilePathStep
        {
            get { return Sibling("_Step.ndc"); }
        }

        public string FullFilePathRunInfo
        {
            get { return Sibling("_RunInfo.ndc"); }
        }

        /// <summary>Aux channel files by aux key (one file per channel, VerHP and later).</summary>
        public Dictionary<long, string> DicFullPathAux { get; } = new Dictionary<long, string>();

        public Dictionary<long, string> DicPathAuxDBC { get; } = new Dictionary<long, string>();

        public Dictionary<long, string> DicPathFree { get; } = new Dictionary<long, string>();

        /// <summary>Earlier parts of a test that was moved between channels, oldest first: the
        /// file, how many of its records belong to the test (its sequence ids 1..n), and the
        /// channel it ran on. OpenFile opens them and walks their records before this file's.</summary>
        public List<Tuple<NdcFile, uint, Channel>> ListMoveNdcFile { get; } = new List<Tuple<NdcFile, uint, Channel>>();

        /// <summary>Version used for writing (and read from the main file on open).</summary>
        public NdcDefine.NdcVer NdcVersion
        {
            get { return _ver; }
            set { _ver = value; }
        }

        public override NdcDefine.NdcVer RealNdcVersion
        {
            get { return _ver; }
        }

        public int TimeZoneAllMin { get; private set; }

        public event EventHandler Extraction;

        protected override RecordFile CreateClone()
        {
            NdcFile f = new NdcFile();
            f._filePathMain = _filePathMain;
            f._ver = _ver;
            f.TimeZoneAllMin = TimeZoneAllMin;
            return f;
        }

        /// <summary>A copy of the cursor placed on the current record.</summary>
        public NdcFile CloneCurrData()
        {
            return (NdcFile)Clone();
        }

        #region open

        public bool OpenFile()
        {
            return OpenFile(true, false);
        }

        /// <summary>Reads the main file, the log file and (with readAux) the aux, DBC and
        /// free-data files beside it. The files are read whole and not kept open, so there is
        /// nothing to lock: lockFiles only records the callers' intent. False with ErrCode set
        /// when the main file is missing or not an ndc file; a file cut short keeps its complete
        /// records.</summary>
        public bool OpenFile(bool readAux, bool lockFiles)
        {
            bool readLog = true;
            try
            {
                _main.Clear();
                _aux.Clear();
                _log.Clear();
                DicFullPathAux.Clear();
                DicPathAuxDBC.Clear();
                DicPathFree.Clear();
                string main = FullFilePathMain;
                if (main.Length == 0 || !File.Exists(main))
                {
                    ErrCode = Resource.Resource.dataNotExist;
                    return false;
                }
                NdcHead head;
                byte[] data;
                if (!ReadNdc(main, out head, out data))
                {
                    return false;
                }
                _ver = (NdcDefine.NdcVer)head._NdcVer;
                TimeZoneAllMin = head._TimeZoneMin;
                _main.AddRange(StructChange.BytesToStruct<NdaFile.NdaData29>(data, int.MaxValue));
                if (readAux)
                {
                    ReadAuxFiles();
                }
                if (readLog && File.Exists(FullFilePathLog) && ReadNdc(FullFilePathLog, out head, out data))
                {
                    _log.AddRange(StructChange.BytesToStruct<NdaFile.NdaLog9>(data, int.MaxValue));
                }
                byte[] es = ReadEs();
                EsStepIndex = es != null && es.Length >= 4 ? BitConverter.ToInt32(es, 0) : -1;
                foreach (Tuple<NdcFile, uint, Channel> move in ListMoveNdcFile)
                {
                    if (!string.IsNullOrWhiteSpace(move.Item1.FilePathMain))
                    {
                        move.Item1.OpenFile(readAux, lockFiles);
                    }
                }
                MergeMoved();
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Reads the head and the whole records of one file.</summary>
        private bool ReadNdc(string path, out NdcHead head, out byte[] data)
        {
            head = new NdcHead();
            data = null;
            byte[] all = File.ReadAllBytes(path);
            int headSize = Marshal.SizeOf(typeof(NdcHead));
            if (all.Length < headSize)
            {
                ErrCode = string.Format(Resource.Resource1.invalidFileVer, 0);
                return false;
            }
            head = (NdcHead)StructChange.BytesToStruct(all, typeof(NdcHead));
            if (head._Magic != Magic || !Enum.IsDefined(typeof(NdcDefine.NdcVer), head._NdcVer))
            {
                ErrCode = string.Format(Resource.Resource1.invalidFileVer, head._NdcVer);
                return false;
            }
            data = new byte[all.Length - headSize];
            Buffer.BlockCopy(all, headSize, data, 0, data.Length);
            return true;
        }

        private void ReadAuxFiles()
        {
            string main = FullFilePathMain;
            string dir = Path.GetDirectoryName(main);
            string baseName = Path.GetFileNameWithoutExtension(main);
            if (NdcDefine.IsPlus(_ver) || _ver >= NdcDefine.NdcVer.VerHP)
            {
                string pattern = NdcDefine.IsPlus(_ver) ? baseName + "_AUX_*.ndc" : baseName + "_*.ndc";
                foreach (string f in Directory.GetFiles(dir, pattern))
                {
                    string name = Path.GetFileNameWithoutExtension(f);
                    int n;
                    if (int.TryParse(name.Substring(name.LastIndexOf('_') + 1), out n))
                    {
                        long key = ReadAuxFile(f);
                        if (key != 0)
                        {
                            DicFullPathAux[key] = f;
                        }
                    }
                }
            }
            else if (File.Exists(FullFilePathAuxIndex))
            {
                ReadAuxFile(FullFilePathAuxIndex);
            }
            foreach (string f in Directory.GetFiles(dir, baseName + "_Free*.ndc"))
            {
                long key = ReadAuxFile(f);
                if (key != 0)
                {
                    DicPathFree[key] = f;
                }
            }
            foreach (string f in Directory.GetFiles(dir, FullFilePathDBC))
            {
                long key = ReadAuxFile(f);
                if (key != 0)
                {
                    DicPathAuxDBC[key] = f;
                }
            }
        }

        /// <summary>Adds the records of an aux, free or DBC file; returns the key of the file.</summary>
        private long ReadAuxFile(string path)
        {
            NdcHead head;
            byte[] data;
            if (!ReadNdc(path, out head, out data))
            {
                return 0;
            }
            foreach (NdaFile.NdaData29 d in StructChange.BytesToStruct<NdaFile.NdaData29>(data, int.MaxValue))
            {
                long key = d.nAuxKey != 0 ? d.nAuxKey : (head._AuxKey != 0 ? head._AuxKey : d.btAuxChlID);
                List<NdaFile.NdaData29> list;
                if (!_aux.TryGetValue(key, out list))
                {
                    list = new List<NdaFile.NdaData29>();
                    _aux[key] = list;
                }
                list.Add(d);
            }
            return head._AuxKey;
        }

        /// <summary>The running-state block of a continuing test, null when there is none.</summary>
        public byte[] ReadEs()
        {
            string path = FullFilePathEs;
            return path.Length > 0 && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Closes the files (callers open an NdcFile in a using block).
        /// </summary>
        public void Dispose()
        {
            CloseFile();
        }

        public override void CloseFile()
        {
            base.CloseFile();
            foreach (Tuple<NdcFile, uint, Channel> move in ListMoveNdcFile)
            {
                move.Item1.CloseFile();
            }
        }

        #endregion

        #region aux keys

        /// <summary>Number of aux channels (DBC and free data excluded).</summary>
        public int GetAuxCount()
        {
            return AuxKeys().Count;
        }

        /// <summary>Key of aux channel i (0-based, in key order).</summary>
        public long GetAuxKey(int i)
        {
            List<long> keys = AuxKeys();
            return i >= 0 && i < keys.Count ? keys[i] : 0;
        }

        private List<long> AuxKeys()
        {
            List<long> keys = new List<long>();
            foreach (long k in _aux.Keys)
            {
                if (AuxKey.IsAuxData(k))
                {
                    keys.Add(k);
                }
            }
            keys.Sort();
            return keys;
        }

        public int GetAuxDBCCount()
        {
            int n = 0;
            foreach (long k in _aux.Keys)
            {
                if (AuxKey.IsDbc(k))
                {
                    n++;
                }
            }
            return n;
        }

        public int GetAuxFreeCount()
        {
            int n = 0;
            foreach (long k in _aux.Keys)
            {
                if (AuxKey.IsFree(k))
                {
                    n++;
                }
            }
            return n;
        }

        #endregion

        #region raw values of the current record (download to nda)

        public new short Temp()
        {
            return Current.iTemp;
        }

        public byte DataFlag()
        {
            return Current.btFlag;
        }

        public uint CurStepRange()
        {
            return Current.dwCurStepRange;
        }

        public ushort ATimeYear()
        {
            return Current.wATimeYear;
        }

        public byte ATimeMonth()
        {
            return Current.btATimeMon;
        }

        public byte ATimeDay()
        {
            return Current.btATimeDay;
        }

        public byte ATimeHour()
        {
            return Current.btATimeHour;
        }

        public byte ATimeMin()
        {
            return Current.btATimeMin;
        }

        public byte ATimeSec()
        {
            return Current.btATimeSec;
        }

        /// <summary>Number of records of an aux key (0: main data).</summary>
        public uint DataCount(long auxKey)
        {
            return DataCount(auxKey, 0);
        }

        #endregion

        #region totals and statistics

        /// <summary>Sum over the steps of the capacity/energy at each step's last record (Ah, Wh).</summary>
        private double StepEndSum(Func<NdaFile.NdaData29, long> value)
        {
            double sum = 0;
            for (int i = 0; i < _main.Count; i++)
            {
                bool last = i == _main.Count - 1 || _main[i + 1].nStepIndex != _main[i].nStepIndex;
                if (last)
                {
                    sum += value(_main[i]);
                }
            }
            return sum / (10.0 * 3600.0 * 1000.0);
        }

        public double TotalCCapF()
        {
            return StepEndSum(d => d.nCCap);
        }

        public double TotalDCapF()
        {
            return StepEndSum(d => d.nDCCap);
        }

        public double TotalCEngF()
        {
            return StepEndSum(d => d.nCEng);
        }

        public double TotalDEngF()
        {
            return StepEndSum(d => d.nDCEng);
        }

        public List<Common.Nda.Curve.StepParam> StepStatisticsEx(CycleStatisticsCnd cnd)
        {
            return Common.Nda.Curve.StepParam.Statistics(this, cnd);
        }

        #endregion

        #region write

        private string PathOfKey(long key)
        {
            if (AuxKey.IsDbc(key))
            {
                return Sibling("_DBC" + AuxKey.GetAuxID(key) + ".ndc");
            }
            if (AuxKey.IsFree(key))
            {
                return Sibling("_Free" + AuxKey.GetAuxID(key) + ".ndc");
            }
            if (NdcDefine.IsPlus(_ver))
            {
                return Sibling(string.Format("_AUX_{0}_{1}_{2}.ndc", AuxKey.GetAuxID(key), AuxKey.GetAuxType(key), AuxKey.GetAuxTypeID(key)));
            }
            if (_ver >= NdcDefine.NdcVer.VerHP)
            {
                return Sibling("_" + AuxKey.GetAuxID(key) + ".ndc");
            }
            return FullFilePathAuxIndex;
        }

        private void WriteNdc(string path, FileKind kind, long auxKey, byte[] records, uint count, bool append)
        {
            NdcHead head = new NdcHead();
            head._Magic = Magic;
            head._NdcVer = (int)_ver;
            head._Kind = (int)kind;
            head._AuxKey = auxKey;
            head._TimeZoneMin = TimeZoneAllMin;
            head._Reserved = new byte[32];
            head._RecordSize = (uint)(kind == FileKind.Log ? Marshal.SizeOf(typeof(NdaFile.NdaLog9)) : Marshal.SizeOf(typeof(NdaFile.NdaData29)));
            int headSize = Marshal.SizeOf(typeof(NdcHead));
            using (FileStream fs = new FileStream(path, append ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.ReadWrite))
            {
                uint old = 0;
                if (append && fs.Length >= headSize)
                {
                    byte[] hb = new byte[headSize];
                    fs.Read(hb, 0, headSize);
                    old = ((NdcHead)StructChange.BytesToStruct(hb, typeof(NdcHead)))._Count;
                }
                head._Count = old + count;
                fs.Position = 0;
                byte[] h = StructChange.StructToBytes(head);
                fs.Write(h, 0, h.Length);
                fs.Seek(0, SeekOrigin.End);
                fs.Write(records, 0, records.Length);
            }
        }

        /// <summary>Creates the main file (no records) with NdcVersion, removing older data files
        /// of the same name.</summary>
        public bool CreateFile()
        {
            try
            {
                string main = FullFilePathMain;
                Directory.CreateDirectory(Path.GetDirectoryName(main));
                WriteNdc(main, FileKind.Main, 0, new byte[0], 0, false);
                foreach (string f in new[] { FullFilePathLog, FullFilePathAuxIndex, FullFilePathEs })
                {
                    if (File.Exists(f))
                    {
                        File.Delete(f);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Creates the main file of a 9-series download that starts at startSeqID.</summary>
        public bool CreateFile9(Step9 step, uint startSeqID)
        {
            return CreateFile();
        }

        /// <summary>Appends main records.</summary>
        public bool SaveMainData(IList<NdaFile.NdaData29> records)
        {
            try
            {
                WriteNdc(FullFilePathMain, FileKind.Main, 0, StructsToBytes(records), (uint)records.Count, true);
                _main.AddRange(records);
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Appends records of one aux, DBC or free-data key (nAuxKey is set to the key).</summary>
        public bool SaveAuxData(long auxKey, IList<NdaFile.NdaData29> records)
        {
            try
            {
                List<NdaFile.NdaData29> list = new List<NdaFile.NdaData29>(records.Count);
                foreach (NdaFile.NdaData29 r in records)
                {
                    NdaFile.NdaData29 d = r;
                    d.nAuxKey = auxKey;
                    list.Add(d);
                }
                FileKind kind = AuxKey.IsDbc(auxKey) ? FileKind.Dbc : AuxKey.IsFree(auxKey) ? FileKind.Free : FileKind.Aux;
                string path = PathOfKey(auxKey);
                WriteNdc(path, kind, path == FullFilePathAuxIndex ? 0 : auxKey, StructsToBytes(list), (uint)list.Count, true);
                List<NdaFile.NdaData29> mem;
                if (!_aux.TryGetValue(auxKey, out mem))
                {
                    mem = new List<NdaFile.NdaData29>();
                    _aux[auxKey] = mem;
                }
                mem.AddRange(list);
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Appends log records to the log file.</summary>
        public bool SaveLogData9(List<NdaFile.NdaLog9> logs)
        {
            try
            {
                WriteNdc(FullFilePathLog, FileKind.Log, 0, StructsToBytes(logs), (uint)logs.Count, true);
                _log.AddRange(logs);
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Appends downloaded blocks: main records to the main file, aux records to
        /// their channel files. maxRID is the last server row id of the task; with last, the
        /// download is complete.</summary>
        public bool SaveDfData9(List<BlockDfData> blocks, uint maxRID, bool last)
        {
            List<NdaFile.NdaData29> main = new List<NdaFile.NdaData29>();
            Dictionary<long, List<NdaFile.NdaData29>> aux = new Dictionary<long, List<NdaFile.NdaData29>>();
            foreach (BlockDfData b in blocks)
            {
                main.AddRange(b.ListMain);
                foreach (NdaFile.NdaData29 d in b.ListAux)
                {
                    long key = d.nAuxKey != 0 ? d.nAuxKey : d.btAuxChlID;
                    if (!aux.ContainsKey(key))
                    {
                        aux[key] = new List<NdaFile.NdaData29>();
                    }
                    aux[key].Add(d);
                }
            }
            if (!SaveMainData(main))
            {
                return false;
            }
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in aux)
            {
                if (!SaveAuxData(pair.Key, pair.Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Sequence id from which a continued 9-series download asks the server: one past
        /// the last main record.</summary>
        public uint GetSaveDfStartSeqID()
        {
            return _main.Count == 0 ? 0 : _main[_main.Count - 1].nSeq + 1;
        }

        #endregion
    }
}
