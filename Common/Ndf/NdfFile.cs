/*
 * Reads and writes a whole test as a chunked binary file held fully in memory. OpenFile clears the
 * record lists inherited from RecordFile, checks the magic and walks tag/length chunks. ReadChunk
 * fills the main records, logs, device and test blocks, step XML and parameter tables from those
 * chunks. SaveFile writes the same layout, building each chunk in memory through WriteChunk so its
 * length can precede the payload. AuxValue answers parameter lookups against the sequence id of
 * the record under the cursor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Common.Nda;
using Common.Ndc;

namespace Common.Ndf
{
    /// <summary>
    /// A test exported as one .ndf file, read as a record cursor like an .nda. Layout
    /// (little-endian): uint magic "NDF1", int layout version (1), then chunks as in .nda (int tag,
    /// int byte length, payload):
    ///   1 NdfDevInfo: uint dev_uid, byte unit_id, int chl_id, uint test_id, uint RangVol, int n and
    ///     n floats RangInfo, strings zwj_ver, zwj_guid, zwj_sn, xwj_ver, xwj_guid, xwj_sn, int n
    ///     and n strings aux_ver (strings as BinaryWriter writes them, UTF-8)
    ///   2 NdfTestInfo: uint test_id, strings test_name, step_name, batch_no, barcode, creator,
    ///     info, start_time, end_time, float battery_mass
    ///   3 step plan, Step.xml text (XmlStep)
    ///   4 records NdaFile.NdaData29[] (main data)
    ///   5 device parameter values: per parameter its key (string), int n, then n pairs of
    ///     uint sequence id and float value (in the parameter's own unit)
    ///   6 logs NdaFile.NdaLog9[]
    /// </summary>
    public class NdfFile : RecordFile
    {
        /// <summary>
        /// Compared with the first four bytes read as a little-endian uint; SaveFile writes it with
        /// BinaryWriter, which gives the same byte order.
        /// </summary>
        public const uint Magic = 0x3146444E;

        /// <summary>
        /// Chunk tags; ReadChunk's switch has no default, so a chunk with any other tag is skipped
        /// whole.
        /// </summary>
        private const int TagDevInfo = 1;
        private const int TagTestInfo = 2;
        private const int TagStep = 3;
        private const int TagMain = 4;
        private const int TagParam = 5;
        private const int TagLog = 6;

        private string _path = string.Empty;
        private NdfDevInfo _devInfo;
        private NdfTestInfo _testInfo;
        private string _stepXml;
        /// <summary>
        /// Parameter key to (sequence id to value in the parameter's own unit); OpenFile assigns a
        /// fresh dictionary instead of clearing it, so clones made earlier keep the table they
        /// share.
        /// </summary>
        private Dictionary<string, Dictionary<uint, float>> _params = new Dictionary<string, Dictionary<uint, float>>();

        public string ErrCode { get; set; } = string.Empty;

        public override string FullFilePathMain
        {
            get { return _path; }
        }

        public override NdcDefine.NdcVer RealNdcVersion
        {
            // Fixed for every .ndf file, whatever the layout version or contents.
            get { return NdcDefine.NdcVer.Version_320; }
        }

        protected override RecordFile CreateClone()
        {
            // The device, test and parameter objects are shared by reference, so changing them
            // through one instance shows in the other.
            return new NdfFile { _path = _path, _devInfo = _devInfo, _testInfo = _testInfo, _stepXml = _stepXml, _params = _params };
        }

        /// <summary>Reads the whole file; false with ErrCode set when it is missing or not an
        /// ndf file. A file cut short keeps its complete records.</summary>
        public bool OpenFile(string path)
        {
            // Everything is reset before any check, so a failed open leaves an empty file rather
            // than the previous file's data.
            _main.Clear();
            _aux.Clear();
            _log.Clear();
            _params = new Dictionary<string, Dictionary<uint, float>>();
            _devInfo = null;
            _testInfo = null;
            _stepXml = null;
            // A null path becomes empty, which File.Exists reports as missing, giving
            // dataNotExist.
            _path = path ?? string.Empty;
            try
            {
                if (!File.Exists(_path))
                {
                    ErrCode = Resource.Resource.dataNotExist;
                    return false;
                }
                byte[] all = File.ReadAllBytes(_path);
                // Eight bytes are needed for magic and layout version; the error shows the stored
                // version, or 0 when the file is too short, and the version is not checked when
                // the magic matches.
                if (all.Length < 8 || BitConverter.ToUInt32(all, 0) != Magic)
                {
                    ErrCode = string.Format(Resource.Resource1.invalidFileVer, all.Length < 8 ? 0 : BitConverter.ToInt32(all, 4));
                    return false;
                }
                int pos = 8;
                // A tail shorter than a full 8-byte header is ignored.
                while (pos + 8 <= all.Length)
                {
                    int tag = BitConverter.ToInt32(all, pos);
                    // The stored length is clamped to the bytes left, so a cut-short last chunk is
                    // read with what remains: with 120 bytes, pos 92 and length 50, len is min(50,
                    // 20) = 20; a negative length gives an empty payload and pos moves on by 8.
                    int len = Math.Min(BitConverter.ToInt32(all, pos + 4), all.Length - pos - 8);
                    byte[] data = new byte[Math.Max(0, len)];
                    Buffer.BlockCopy(all, pos + 8, data, 0, data.Length);
                    // A chunk too short for its fields throws EndOfStreamException, caught below,
                    // so the open fails but chunks already read stay loaded.
                    ReadChunk(tag, data);
                    pos += 8 + data.Length;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        private void ReadChunk(int tag, byte[] data)
        {
            // UTF-8 matches the writer's encoding for the length-prefixed strings.
            BinaryReader br = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            switch (tag)
            {
                case TagDevInfo:
                    NdfDevInfo dev = new NdfDevInfo
                    {
                        dev_uid = br.ReadUInt32(),
                        unit_id = br.ReadByte(),
                        chl_id = br.ReadInt32(),
                        test_id = br.ReadUInt32(),
                        RangVol = br.ReadUInt32()
                    };
                    // A count of zero or less adds nothing.
                    for (int n = br.ReadInt32(); n > 0; n--)
                    {
                        dev.RangInfo.Add(br.ReadSingle());
                    }
                    dev.zwj_ver = br.ReadString();
                    dev.zwj_guid = br.ReadString();
                    dev.zwj_sn = br.ReadString();
                    dev.xwj_ver = br.ReadString();
                    dev.xwj_guid = br.ReadString();
                    dev.xwj_sn = br.ReadString();
                    for (int n = br.ReadInt32(); n > 0; n--)
                    {
                        dev.AuxInfo.Add(new NdfDevInfo.AuxUnit { aux_ver = br.ReadString() });
                    }
                    _devInfo = dev;
                    break;
                case TagTestInfo:
                    _testInfo = new NdfTestInfo
                    {
                        test_id = br.ReadUInt32(),
                        test_name = br.ReadString(),
                        step_name = br.ReadString(),
                        batch_no = br.ReadString(),
                        barcode = br.ReadString(),
                        creator = br.ReadString(),
                        info = br.ReadString(),
                        start_time = br.ReadString(),
                        end_time = br.ReadString(),
                        battery_mass = br.ReadSingle()
                    };
                    break;
                case TagStep:
                    // Read from the raw bytes because SaveFile writes the XML as a plain byte
                    // array with no length prefix.
                    _stepXml = Encoding.UTF8.GetString(data);
                    break;
                case TagMain:
                    // Appended, so several main chunks concatenate in file order.
                    _main.AddRange(StructChange.BytesToStruct<NdaFile.NdaData29>(data, int.MaxValue));
                    break;
                case TagParam:
                    // Entries run until the payload is used up; a repeated key replaces the
                    // earlier table and a repeated sequence id keeps its last value.
                    while (br.BaseStream.Position < data.Length)
                    {
                        string key = br.ReadString();
                        Dictionary<uint, float> values = new Dictionary<uint, float>();
                        for (int n = br.ReadInt32(); n > 0; n--)
                        {
                            values[br.ReadUInt32()] = br.ReadSingle();
                        }
                        _params[key] = values;
                    }
                    break;
                case TagLog:
                    _log.AddRange(StructChange.BytesToStruct<NdaFile.NdaLog9>(data, int.MaxValue));
                    break;
            }
        }

        /// <summary>Writes a test as an .ndf file (the layout above).</summary>
        public static void SaveFile(string path, NdfDevInfo devInfo, NdfTestInfo testInfo, Step step,
            IList<NdaFile.NdaData29> records, IDictionary<string, Dictionary<uint, float>> parameters, IList<NdaFile.NdaLog9> logs)
        {
            // FileMode.Create replaces any existing file at path.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                BinaryWriter bw = new BinaryWriter(fs, Encoding.UTF8);
                bw.Write(Magic);
                // Layout version 1.
                bw.Write(1);
                if (devInfo != null)
                {
                    WriteChunk(bw, TagDevInfo, w =>
                    {
                        w.Write(devInfo.dev_uid);
                        w.Write(devInfo.unit_id);
                        w.Write(devInfo.chl_id);
                        w.Write(devInfo.test_id);
                        w.Write(devInfo.RangVol);
                        w.Write(devInfo.RangInfo.Count);
                        devInfo.RangInfo.ForEach(w.Write);
                        // Null strings are written as empty so the field order read back by
                        // ReadChunk stays aligned; this order must match ReadChunk exactly.
                        foreach (string s in new[] { devInfo.zwj_ver, devInfo.zwj_guid, devInfo.zwj_sn, devInfo.xwj_ver, devInfo.xwj_guid, devInfo.xwj_sn })
                        {
                            w.Write(s ?? string.Empty);
                        }
                        w.Write(devInfo.AuxInfo.Count);
                        devInfo.AuxInfo.ForEach(a => w.Write(a.aux_ver ?? string.Empty));
                    });
                }
                if (testInfo != null)
                {
                    WriteChunk(bw, TagTestInfo, w =>
                    {
                        w.Write(testInfo.test_id);
                        foreach (string s in new[] { testInfo.test_name, testInfo.step_name, testInfo.batch_no, testInfo.barcode,
                            testInfo.creator, testInfo.info, testInfo.start_time, testInfo.end_time })
                        {
                            w.Write(s ?? string.Empty);
                        }
                        w.Write(testInfo.battery_mass);
                    });
                }
                if (step != null)
                {
                    // Written as raw bytes, the form ReadChunk decodes with
                    // Encoding.UTF8.GetString.
                    WriteChunk(bw, TagStep, w => w.Write(Encoding.UTF8.GetBytes(XmlHelper.Serialize(step))));
                }
                // The main chunk is always written, empty when records is null; the other chunks
                // are left out when their argument is null.
                WriteChunk(bw, TagMain, w => w.Write(StructsToBytes(records ?? new NdaFile.NdaData29[0])));
                if (parameters != null)
                {
                    WriteChunk(bw, TagParam, w =>
                    {
                        foreach (KeyValuePair<string, Dictionary<uint, float>> p in parameters)
                        {
                            w.Write(p.Key);
                            w.Write(p.Value.Count);
                            foreach (KeyValuePair<uint, float> v in p.Value)
                            {
                                w.Write(v.Key);
                                w.Write(v.Value);
                            }
                        }
                    });
                }
                if (logs != null)
                {
                    WriteChunk(bw, TagLog, w => w.Write(StructsToBytes(logs)));
                }
            }
        }

        /// <summary>
        /// The payload is built in a MemoryStream first because the header needs its byte length
        /// before the payload is written.
        /// </summary>
        private static void WriteChunk(BinaryWriter bw, int tag, Action<BinaryWriter> write)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8);
                write(w);
                w.Flush();
                bw.Write(tag);
                bw.Write((int)ms.Length);
                bw.Write(ms.ToArray());
            }
        }

        /// <summary>The device block; null when the file has none.</summary>
        public NdfDevInfo GetDevInfo()
        {
            return _devInfo;
        }

        /// <summary>The test block; null when the file has none.</summary>
        public NdfTestInfo GetTestInfo()
        {
            return _testInfo;
        }

        /// <summary>The step plan; null when the file has none or it cannot be read.</summary>
        public Step GetStepInfo()
        {
            // Parsed on every call, so each call returns a new Step.
            return string.IsNullOrEmpty(_stepXml) ? null : XmlStep.FromString(_stepXml);
        }

        /// <summary>Value of device parameter key at the record under the cursor: the value
        /// recorded at the last sequence id up to it (NaN when there is none).</summary>
        public float AuxValue(string key)
        {
            Dictionary<uint, float> values;
            // A null or unknown key gives NaN.
            if (key == null || !_params.TryGetValue(key, out values))
            {
                return float.NaN;
            }
            float v;
            // An exact match at the current sequence id needs no scan.
            if (values.TryGetValue(SeqID(), out v))
            {
                return v;
            }
            // Otherwise the largest sequence id not above the current one wins: with values {10:
            // 1.5, 20: 2.5}, SeqID 15 gives 1.5 and SeqID 5 gives NaN; best starts at 0 and the
            // test is >=, so a value at id 0 still counts.
            uint best = 0;
            float value = float.NaN;
            foreach (KeyValuePair<uint, float> p in values)
            {
                if (p.Key <= SeqID() && p.Key >= best)
                {
                    best = p.Key;
                    value = p.Value;
                }
            }
            return value;
        }
    }
}
