using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Common.Ndc;

namespace Common.Nda
{
    /// <summary>
    /// A test saved as one .nda file (download, save as, data filter) and read back as a record cursor.
    /// Layout (little-endian, structs Pack=1 so native code can read and write the same bytes):
    ///   NdaHead (64 bytes): magic "NDA1", _Version (FileVer), _NdcVer (NdcDefine.NdcVer of the
    ///   source), _SetCapG (battery mass, mg), aux voltage and temperature range, record size.
    ///   Then chunks, each an int tag, an int byte length (-1 while still being written: runs to
    ///   the next chunk or the end of the file) and the payload:
    ///   1 NdaDevInfo, 2 NdaAuxInfo[], 3 NdaTestInfo29[], 4 main data NdaData29[],
    ///   5 aux data NdaData29[] (all channels, one after another), 6 NdaAuxDataPos[] (where each
    ///   aux channel starts, absolute file positions), 7 NdaLog9[], 8 guid files, 9 sim files
    ///   (each: int type, int step id, int name length, UTF-8 name, int data length, data).
    /// Every FileVer value is read with this one layout: the version only records where the data
    /// came from (callers branch on it for the step information they read beside the records).
    /// </summary>
    public partial class NdaFile : RecordFile
    {
        // Stored as an int in the file head (HeadInfo._Version); values only need to be distinct.
        public enum FileVer
        {
            ID_NDA_VERSION = 1, ID_NDA_VERSION_2, ID_NDA_VERSION_7, ID_NDA_VERSION_8, ID_NDA_VERSION_9,
            ID_NDA_VERSION_10, ID_XNDA_VERSION_0, ID_NDC_VERSION, ID_NDC_VERSION_2, ID_NDC_VERSION_4,
            ID_NDC_VERSION_5, ID_NDC_VERSION_6, ID_NDC_VERSION_7, ID_NDC_VERSION_8, ID_NDC_VERSION_11,
            ID_NDC_VERSION_12, ID_NDC_VERSION_17, ID_NDC_VERSION_19, ID_HDR_VERSION, ID_MRF_VERSION,
            ID_MRF_VERSION_2, ID_MRF_VERSION_3, ID_MRF_VERSION_4, ID_MRF_VERSION_5, ID_MRF_VERSION_6,
            ID_MRF_VERSION_7, ID_MRF_VERSION_8, ID_MRF_VERSION_9, ID_MRF_VERSION_10, ID_MRF_VERSION_11,
            ID_MRF_VERSION_12, ID_MRF_VERSION_13, ID_MRF_VERSION_14, ID_MRF_VERSION_15,
            ID_MRF_VERSION_16, ID_MRF_VERSION_17, ID_MRF_VERSION_18, ID_MRF_VERSION_19,
            ID_MRF_VERSION_20, ID_MRF_VERSION_21, ID_MRF_VERSION_22, ID_MRF_VERSION_23,
            ID_MRF_VERSION_24, ID_MRF_VERSION_25, ID_MRF_VERSION_26, ID_MRF_VERSION_27,
            ID_MRF_VERSION_28, ID_MRF_VERSION_29, ComputerSaveData, ver_29, ver_29_scriptndc
        }

        public const uint Magic = 0x3141444E;

        private const int TagDevInfo = 1;
        private const int TagAuxInfo = 2;
        private const int TagTestInfo = 3;
        private const int TagMain = 4;
        private const int TagAux = 5;
        private const int TagAuxPos = 6;
        private const int TagLog = 7;
        private const int TagGuid = 8;
        private const int TagSim = 9;

        #region file structures

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaHead
        {
            public uint _Magic;
            public int _Version;
            public int _NdcVer;
            public uint _SetCapG;
            public uint _AuxVoltRange;
            public uint _AuxTempRange;
            public uint _RecordSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
            public byte[] _Reserved;
        }

        /// <summary>
        /// One record (sampling point) of the main data or of an aux channel; also the record of
        /// the .ndc files. Units: see RecordFile.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaData29
        {
            public uint nSeq;
            public uint nCycleID;
            public uint nStepIndex;
            public byte btStepID;
            public byte btStepType;
            public byte btStepChgCount;
            public byte btAuxChlID;
            public byte btFlag;
            public byte btPlaceholder;
            public ushort wATimeYear;
            public byte btATimeMon;
            public byte btATimeDay;
            public byte btATimeHour;
            public byte btATimeMin;
            public byte btATimeSec;
            public ulong dwTime;
            public ulong dwTotalTime;
            public int iVol;
            public int iCur;
            public long nCCap;
            public long nDCCap;
            public long nCEng;
            public long nDCEng;
            public short iTemp;
            public uint nIR;
            public uint dwCurStepRange;
            /// <summary>Aux key of an aux record (0: the channel is btAuxChlID).</summary>
            public long nAuxKey;
            public double dAuxValue;
            public uint dwCRC32;
        }

        /// <summary>One log record (event of the test).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaLog9
        {
            public uint nSeq;
            public uint nLogCode;
            public uint nRealID;
            public uint nLogIndex;
            /// <summary>Seconds since 1970-01-01 (local time).</summary>
            public long nTime;
            public float fValue1;
            public float fValue2;
            public float fValue3;
            public float fValue4;
            public float fValue5;
            public int iVol;
            public int iCur;
            public long nCCap;
            public long nDCCap;
            public long nCEng;
            public long nDCEng;
            public byte btWorkType;
            public byte btDevType;
        }

        /// <summary>Voltage (mV) and current (mA) ranges of the channel.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaRange
        {
            public uint nVol;
            public uint nVol_d;
            public uint nCur;
            public uint nCur_d;
        }

        /// <summary>
        /// When a 9-series unit was last calibrated.
        /// </summary>
        public class NdaCaliTime9
        {
            public ushort wYear;
            public byte btMonth;
            public byte btDay;
            public byte btHour;
            public byte btMinute;
            public byte btSecond;

            public string ToDateTimeStr()
            {
                return string.Format("{0:D4}-{1:D2}-{2:D2} {3:D2}:{4:D2}:{5:D2}", wYear, btMonth, btDay, btHour, btMinute, btSecond);
            }
        }

        /// <summary>
        /// The ranges of a 9-series unit: charge and discharge current ranges (A) and voltage ranges (V).
        /// </summary>
        public class NdaRange9
        {
            public List<float> ListCCurrRange = new List<float>();
            public List<float> ListDCurrRange = new List<float>();
            public List<float> ListVoltRange = new List<float>();
        }

        /// <summary>
        /// A 9-series unit's versions, calibration time and ranges, as the server keeps them in the
        /// reserved bytes of a test's start record: firmware and hardware version (ushort each),
        /// calibration time (ushort year, then month, day, hour, minute, second), then three
        /// counted lists (a byte count, then that many floats) of charge current, discharge
        /// current and voltage ranges.
        /// </summary>
        public class NdaUnitInfo9
        {
            public ushort m_wUnitFirmWareVer;
            public ushort m_wUnitHardWareVer;
            public NdaCaliTime9 m_CaliTime = new NdaCaliTime9();
            public NdaRange9 m_Range = new NdaRange9();

            /// <summary>
            /// Reads the unit info from data at pos, which it moves past the bytes read.
            /// </summary>
            public void Decode(IList<byte> data, ref int pos, bool isLittleEndian)
            {
                byte[] buf = new byte[data.Count];
                data.CopyTo(buf, 0);
                using (var reader = new BinaryReader(new MemoryStream(buf, pos, buf.Length - pos)))
                {
                    try
                    {
                        m_wUnitFirmWareVer = reader.ReadUInt16();
                        m_wUnitHardWareVer = reader.ReadUInt16();
                        m_CaliTime = new NdaCaliTime9
                        {
                            wYear = reader.ReadUInt16(),
                            btMonth = reader.ReadByte(),
                            btDay = reader.ReadByte(),
                            btHour = reader.ReadByte(),
                            btMinute = reader.ReadByte(),
                            btSecond = reader.ReadByte()
                        };
                        m_Range = new NdaRange9();
                        foreach (List<float> list in new[] { m_Range.ListCCurrRange, m_Range.ListDCurrRange, m_Range.ListVoltRange })
                        {
                            int nCount = reader.ReadByte();
                            for (int i = 0; i < nCount; i++)
                            {
                                list.Add(reader.ReadSingle());
                            }
                        }
                    }
                    catch (EndOfStreamException)
                    {
                        // Shorter reserved data leaves the rest at its defaults.
                    }
                    pos += (int)reader.BaseStream.Position;
                }
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaDevInfo
        {
            public ushort wColID;
            public ushort wTankID;
            public byte btDevType;
            public byte btDevVer;
            public int nScale;
            public NdaRange stRange;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaAuxInfo
        {
            public uint btAuxChannelID;
            public uint btAuxChannelType;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaAuxDataPos
        {
            public byte btAuxChannelID;
            public uint nPos;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NdaTestInfo29
        {
            public byte btDevID;
            public byte btSubDevID;
            public byte btChlID;
            public uint nTestID;
            public ushort sStepID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] chStartTimes;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] chEndTimes;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public byte[] chCreators;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90)]
            public byte[] chBatchs;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] chInfos;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] btParalChl;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] chBarcode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public byte[] chTestName;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            public byte[] chStepName;
        }

        /// <summary>A file a step refers to by GUID (computation, temperature or simulation file).</summary>
        public class GuidFile
        {
            public enum Type
            {
                cmpt,
                sim,
                temp
            }

            public GuidFile()
            {
            }

            public GuidFile(System.Guid guid, Type t)
            {
                Guid = guid;
                T = t;
            }

            public System.Guid Guid { get; set; }

            public Type T { get; set; }

            /// <summary>Step the file belongs to.</summary>
            public int StepID { get; set; }

            /// <summary>File content.</summary>
            public byte[] Data { get; set; }

            /// <summary>Simulation parameters of a sim file (null for the other types).</summary>
            public SimStepParam SimParam { get; set; }
        }

        #endregion

        private FileStream _fs;
        private NdaHead _head;
        private long _mainChunk = -1;
        private long _auxChunk = -1;
        private long _readPos;
        private readonly List<NdaAuxDataPos> _auxPos = new List<NdaAuxDataPos>();
        private readonly List<GuidFile> _guidFiles = new List<GuidFile>();
        private readonly Dictionary<int, byte[]> _infoChunks = new Dictionary<int, byte[]>();

        public NdaFile()
        {
            _head = NewHead();
        }

        public string FilePath { get; set; }

        public string ErrCode { get; set; } = string.Empty;

        public NdaHead HeadInfo
        {
            get { return _head; }
        }

        public FileVer NdaVer
        {
            get { return (FileVer)_head._Version; }
        }

        /// <summary>Battery mass, mg.</summary>
        public uint BatteryMass
        {
            get { return _head._SetCapG; }
        }

        public bool IsOpened
        {
            get { return _fs != null; }
        }

        /// <summary>Bytes written so far (the file length while writing).</summary>
        public ulong FileSize { get; private set; }

        public long RealFileSize
        {
            get { return _fs != null ? _fs.Length : (File.Exists(FilePath) ? new FileInfo(FilePath).Length : 0); }
        }

        /// <summary>Position of the main data area and its length in bytes.</summary>
        public ulong MainDataBeginPos { get; private set; }

        public ulong MainDataLen { get; private set; }

        /// <summary>Position of the aux data area, its length, and its end (where the next aux
        /// record goes).</summary>
        public uint AuxDataBeginPos { get; private set; }

        public uint AuxDataLen { get; private set; }

        public uint AuxDataPos
        {
            get { return AuxDataBeginPos + AuxDataLen; }
        }

        /// <summary>Keys of the data in the file (0 = main data, then the aux keys) with
        /// {first sequence id, record count}.</summary>
        public List<KeyValuePair<long, uint[]>> DicDataPos { get; } = new List<KeyValuePair<long, uint[]>>();

        /// <summary>Guid and sim files saved in the file.</summary>
        public List<GuidFile> GuidFiles
        {
            get { return _guidFiles; }
        }

        public override string FullFilePathMain
        {
            get { return FilePath; }
        }

        public override NdcDefine.NdcVer RealNdcVersion
        {
            get { return (NdcDefine.NdcVer)_head._NdcVer; }
        }

        public override bool Is9sNda()
        {
            return NdcDefine.Is9s(RealNdcVersion);
        }

        protected override RecordFile CreateClone()
        {
            NdaFile f = new NdaFile();
            f.FilePath = FilePath;
            f._head = _head;
            return f;
        }

        private static NdaHead NewHead()
        {
            NdaHead h = new NdaHead();
            h._Magic = Magic;
            h._Version = (int)FileVer.ver_29;
            h._NdcVer = (int)NdcDefine.NdcVer.NDC_V11;
            h._RecordSize = (uint)Marshal.SizeOf(typeof(NdaData29));
            h._Reserved = new byte[36];
            return h;
        }

        #region open, head, close

        /// <summary>Opens FilePath: read-only for reading an existing file, otherwise for writing
        /// (the file is created when missing, data are appended).</summary>
        public bool OpenFile(bool readOnly)
        {
            try
            {
                CloseStream();
                if (readOnly)
                {
                    _fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                else
                {
                    _fs = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                }
                FileSize = (ulong)_fs.Length;
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                _fs = null;
                return false;
            }
        }

        /// <summary>Opens the file read-only and reads head and records.</summary>
        public bool OpenFile(string path)
        {
            FilePath = path;
            return OpenFile(true) && ReadHead();
        }

        public void SetAuxRange(int voltRange, int tempRange)
        {
            _head._AuxVoltRange = (uint)voltRange;
            _head._AuxTempRange = (uint)tempRange;
        }

        public void SetBatteryMass(uint mass)
        {
            _head._SetCapG = mass;
        }

        /// <summary>Writes the head at the start of a new file (the file is emptied).</summary>
        public void WriteHead()
        {
            _fs.SetLength(0);
            _fs.Position = 0;
            byte[] b = StructChange.StructToBytes(_head);
            _fs.Write(b, 0, b.Length);
            _fs.Flush();
            FileSize = (ulong)_fs.Length;
            _mainChunk = -1;
            _auxChunk = -1;
            _auxPos.Clear();
        }

        /// <summary>Reads the head and the chunks: info blocks, records and logs. False (ErrCode
        /// set) when the file is not an nda file; a file cut short keeps the complete records.</summary>
        public bool ReadHead()
        {
            try
            {
                _main.Clear();
                _aux.Clear();
                _log.Clear();
                _auxPos.Clear();
                _guidFiles.Clear();
                _infoChunks.Clear();
                DicDataPos.Clear();
                MainDataLen = 0;
                AuxDataLen = 0;
                int headSize = Marshal.SizeOf(typeof(NdaHead));
                if (_fs.Length < headSize)
                {
                    ErrCode = string.Format(Resource.Resource1.invalidFileVer, 0);
                    return false;
                }
                byte[] hb = new byte[headSize];
                _fs.Position = 0;
                _fs.Read(hb, 0, headSize);
                NdaHead head = (NdaHead)StructChange.BytesToStruct(hb, typeof(NdaHead));
                if (head._Magic != Magic || !Enum.IsDefined(typeof(FileVer), head._Version))
                {
                    ErrCode = string.Format(Resource.Resource1.invalidFileVer, head._Version);
                    return false;
                }
                _head = head;
                ReadChunks(headSize);
                BuildDataPos();
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        private void ReadChunks(long pos)
        {
            BinaryReader br = new BinaryReader(_fs);
            while (pos + 8 <= _fs.Length)
            {
                _fs.Position = pos;
                int tag = br.ReadInt32();
                long len = br.ReadInt32();
                long start = pos + 8;
                if (len < 0 || start + len > _fs.Length)
                {
                    // Unfinished or cut chunk: it runs to the end of the file.
                    len = _fs.Length - start;
                }
                byte[] data = br.ReadBytes((int)len);
                switch (tag)
                {
                    case TagMain:
                        MainDataBeginPos = (ulong)start;
                        MainDataLen = (ulong)len;
                        AddRecords(data, true);
                        break;
                    case TagAux:
                        AuxDataBeginPos = (uint)start;
                        AuxDataLen = (uint)len;
                        AddRecords(data, false);
                        break;
                    case TagAuxPos:
                        _auxPos.AddRange(StructChange.BytesToStruct<NdaAuxDataPos>(data, int.MaxValue));
                        break;
                    case TagLog:
                        _log.AddRange(StructChange.BytesToStruct<NdaLog9>(data, int.MaxValue));
                        break;
                    case TagGuid:
                    case TagSim:
                        _guidFiles.AddRange(DecodeGuidFiles(data));
                        break;
                    default:
                        _infoChunks[tag] = data;
                        break;
                }
                pos = start + len;
            }
        }

        private void AddRecords(byte[] data, bool main)
        {
            foreach (NdaData29 d in StructChange.BytesToStruct<NdaData29>(data, int.MaxValue))
            {
                if (main)
                {
                    _main.Add(d);
                    continue;
                }
                long key = d.nAuxKey != 0 ? d.nAuxKey : d.btAuxChlID;
                List<NdaData29> list;
                if (!_aux.TryGetValue(key, out list))
                {
                    list = new List<NdaData29>();
                    _aux[key] = list;
                }
                list.Add(d);
            }
        }

        private void BuildDataPos()
        {
            if (_main.Count > 0)
            {
                DicDataPos.Add(new KeyValuePair<long, uint[]>(0, new uint[] { _main[0].nSeq, (uint)_main.Count }));
            }
            foreach (KeyValuePair<long, List<NdaData29>> pair in _aux)
            {
                DicDataPos.Add(new KeyValuePair<long, uint[]>(pair.Key, new uint[] { pair.Value[0].nSeq, (uint)pair.Value.Count }));
            }
        }

        /// <summary>Finishes a file being written (chunk lengths, aux positions) and closes it.</summary>
        public override void CloseFile()
        {
            base.CloseFile();
            try
            {
                if (_fs != null && _fs.CanWrite && (_mainChunk >= 0 || _auxChunk >= 0))
                {
                    EndDataChunk(ref _mainChunk);
                    EndDataChunk(ref _auxChunk);
                    if (_auxPos.Count > 0)
                    {
                        WriteChunk(TagAuxPos, RecordFile.StructsToBytes(_auxPos));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
            }
            CloseStream();
        }

        private void CloseStream()
        {
            if (_fs != null)
            {
                _fs.Dispose();
                _fs = null;
            }
        }

        #endregion

        #region write

        private void WriteChunk(int tag, byte[] data)
        {
            _fs.Seek(0, SeekOrigin.End);
            BinaryWriter bw = new BinaryWriter(_fs);
            bw.Write(tag);
            bw.Write(data.Length);
            bw.Write(data);
            bw.Flush();
            FileSize = (ulong)_fs.Length;
        }

        /// <summary>Starts an open-ended data chunk at the end of the file; returns the position
        /// of its length field.</summary>
        private long BeginDataChunk(int tag)
        {
            _fs.Seek(0, SeekOrigin.End);
            BinaryWriter bw = new BinaryWriter(_fs);
            bw.Write(tag);
            long lenPos = _fs.Position;
            bw.Write(-1);
            bw.Flush();
            return lenPos;
        }

        private void EndDataChunk(ref long lenPos)
        {
            if (lenPos < 0)
            {
                return;
            }
            long len = _fs.Length - (lenPos + 4);
            _fs.Position = lenPos;
            new BinaryWriter(_fs).Write((int)len);
            _fs.Flush();
            lenPos = -1;
        }

        public void SaveDevInfo(NdaDevInfo info)
        {
            WriteChunk(TagDevInfo, StructChange.StructToBytes(info));
        }

        public void SaveAuxChlInfo(List<NdaAuxInfo> list)
        {
            WriteChunk(TagAuxInfo, RecordFile.StructsToBytes(list));
        }

        public void SaveTestInfo(List<NdaTestInfo29> list)
        {
            WriteChunk(TagTestInfo, RecordFile.StructsToBytes(list));
        }

        public void SaveLogData(List<NdaLog9> list)
        {
            WriteChunk(TagLog, RecordFile.StructsToBytes(list));
        }

        public void SaveGuidFile(List<GuidFile> list)
        {
            WriteChunk(TagGuid, EncodeGuidFiles(list));
        }

        public void SaveSimFile(List<GuidFile> list)
        {
            WriteChunk(TagSim, EncodeGuidFiles(list));
        }

        /// <summary>Appends main records (the main data area must be written before the aux area).</summary>
        public bool SaveMainData(NdaData29[] data, int count)
        {
            return SaveMainData(RecordFile.StructsToBytes(data, count));
        }

        /// <summary>Appends raw main records (whole NdaData29 records).</summary>
        public bool SaveMainData(byte[] data)
        {
            try
            {
                if (_mainChunk < 0)
                {
                    _mainChunk = BeginDataChunk(TagMain);
                    MainDataBeginPos = (ulong)_fs.Position;
                }
                _fs.Seek(0, SeekOrigin.End);
                _fs.Write(data, 0, data.Length);
                _fs.Flush();
                MainDataLen += (ulong)data.Length;
                FileSize = (ulong)_fs.Length;
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Starts the data of an aux channel: the records saved next belong to it.</summary>
        public void SaveAuxDataPos(byte auxChlID)
        {
            EndDataChunk(ref _mainChunk);
            if (_auxChunk < 0)
            {
                _auxChunk = BeginDataChunk(TagAux);
                AuxDataBeginPos = (uint)_fs.Position;
                AuxDataLen = 0;
            }
            _auxPos.Add(new NdaAuxDataPos { btAuxChannelID = auxChlID, nPos = (uint)_fs.Length });
        }

        public bool SaveAuxData(NdaData29[] data, int count)
        {
            return SaveAuxData(RecordFile.StructsToBytes(data, count));
        }

        public bool SaveAuxData(byte[] data)
        {
            try
            {
                if (_auxChunk < 0)
                {
                    SaveAuxDataPos(0);
                }
                _fs.Seek(0, SeekOrigin.End);
                _fs.Write(data, 0, data.Length);
                _fs.Flush();
                AuxDataLen += (uint)data.Length;
                FileSize = (ulong)_fs.Length;
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        #endregion

        #region read back (resume of a download)

        /// <summary>Sets the read position to a byte offset in the main data area.</summary>
        public void SeekMainRead(ulong pos)
        {
            _readPos = (long)(MainDataBeginPos + pos);
        }

        /// <summary>Sets the read position to a byte offset in the aux data area.</summary>
        public void SeekAuxRead(ulong pos)
        {
            _readPos = AuxDataBeginPos + (long)pos;
        }

        /// <summary>Reads up to count whole records from the read position.</summary>
        public byte[] ReadNdaBuf(int count)
        {
            int size = Marshal.SizeOf(typeof(NdaData29));
            long avail = Math.Max(0, _fs.Length - _readPos) / size;
            int n = (int)Math.Min(count, avail);
            byte[] b = new byte[n * size];
            _fs.Position = _readPos;
            int read = _fs.Read(b, 0, b.Length);
            _readPos += read;
            return b;
        }

        public List<NdaAuxDataPos> ReadAuxDataPos()
        {
            return new List<NdaAuxDataPos>(_auxPos);
        }

        public NdaDevInfo? ReadDevInfo()
        {
            byte[] b;
            if (!_infoChunks.TryGetValue(TagDevInfo, out b))
            {
                return null;
            }
            return (NdaDevInfo)StructChange.BytesToStruct(b, typeof(NdaDevInfo));
        }

        public List<NdaAuxInfo> ReadAuxChlInfo()
        {
            byte[] b;
            return _infoChunks.TryGetValue(TagAuxInfo, out b)
                ? StructChange.BytesToStruct<NdaAuxInfo>(b, int.MaxValue) : new List<NdaAuxInfo>();
        }

        /// <summary>Test information blocks; null (ErrCode set) when the file has none.</summary>
        public List<NdaTestInfo29> ReadTestInfo()
        {
            byte[] b;
            if (!_infoChunks.TryGetValue(TagTestInfo, out b))
            {
                ErrCode = Resource.Resource.dataNotExist;
                return null;
            }
            return StructChange.BytesToStruct<NdaTestInfo29>(b, int.MaxValue);
        }

        #endregion

        #region guid files

        private static byte[] EncodeGuidFiles(List<GuidFile> list)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                foreach (GuidFile g in list)
                {
                    byte[] name = System.Text.Encoding.UTF8.GetBytes(g.Guid.ToString());
                    byte[] data = g.Data;
                    if (data == null && g.SimParam != null)
                    {
                        // A sim file is saved as the rows SimFile.LoadSimFile put in its parameters.
                        data = System.Text.Encoding.UTF8.GetBytes(string.Join("\r\n", g.SimParam.ListSimData));
                    }
                    data = data ?? new byte[0];
                    bw.Write((int)g.T);
                    bw.Write(g.StepID);
                    bw.Write(name.Length);
                    bw.Write(name);
                    bw.Write(data.Length);
                    bw.Write(data);
                }
                bw.Flush();
                return ms.ToArray();
            }
        }

        private static List<GuidFile> DecodeGuidFiles(byte[] b)
        {
            List<GuidFile> list = new List<GuidFile>();
            BinaryReader br = new BinaryReader(new MemoryStream(b));
            try
            {
                while (br.BaseStream.Position < b.Length)
                {
                    GuidFile g = new GuidFile();
                    g.T = (GuidFile.Type)br.ReadInt32();
                    g.StepID = br.ReadInt32();
                    System.Guid guid;
                    System.Guid.TryParse(System.Text.Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32())), out guid);
                    g.Guid = guid;
                    g.Data = br.ReadBytes(br.ReadInt32());
                    list.Add(g);
                }
            }
            catch (EndOfStreamException)
            {
                // A cut block keeps the complete entries.
            }
            return list;
        }

        #endregion
    }
}
