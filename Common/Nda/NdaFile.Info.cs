using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Common.Nda
{
    /// <summary>
    /// The information chunks of an .nda beside the records (tags continue the list in NdaFile):
    ///   10 step plans: int plan count, then per plan int key, NdaModifyStepHead, int step count,
    ///      that many NdaStep.nda_step_N29_9
    ///   11 NdaVersionInfo, 12 NdaZwjSn, 13 NdaXwjSn[]
    ///   14 9-series test info: ushort DevID, byte ChlRow, int ChlCol, uint TestID, long StartTime,
    ///      long StopTime (PackTestInfo)
    ///   15 9-series unit info (NdaUnitInfo9.Decode layout)
    ///   16 9-series step plan, UTF-8 Step9 XML (XmlStep9)
    ///   17 ScriptGlbInfo16, 18 script steps: int count, ulong script file size, then per step
    ///      int key and ScriptStepInfo16
    ///   19 ushort step-plan version
    /// </summary>
    public partial class NdaFile
    {
        private const int TagStepInfo = 10;
        private const int TagVerInfo = 11;
        private const int TagZwjSn = 12;
        private const int TagXwjSn = 13;
        private const int TagTestInfo9 = 14;
        private const int TagDevInfo9 = 15;
        private const int TagStep9 = 16;
        private const int TagScriptInfo = 17;
        private const int TagScriptStep = 18;
        private const int TagStepVersion = 19;

        /// <summary>Unit information of a 9-series test (firmware versions, calibration, ranges).</summary>
        public class NdaDevInfo9
        {
            public NdaUnitInfo9 UnitRng { get; set; }
        }

        /// <summary>
        /// One record as the 80-series server sends it (80 bytes); SaveDf80 turns it into an
        /// NdaData29. Units as NdaData29.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SvrDF80
        {
            public uint dwTestSn;
            public uint dwCycle;
            public byte wStepID;
            public byte btStepType;
            public byte btStepChgCount;
            /// <summary>0 or 0x55: a record; 170: a reserved record.</summary>
            public byte btDataFlag;
            public byte btAuxChlID;
            public ulong dwTestTime;
            public int dwVolt;
            public int dwCurr;
            public long nCCap;
            public long nDCCap;
            public long nCEng;
            public long nDCEng;
            public short wTempature;
            public uint wInterRes;
            public uint dwCurStepRange;
            public ushort wATimeYear;
            public byte btATimeMon;
            public byte btATimeDay;
            public byte btATimeHour;
            public byte btATimeMin;
            public byte btATimeSec;
            public ushort wReserved;
        }

        private bool TryInfo(int tag, out byte[] data)
        {
            return _infoChunks.TryGetValue(tag, out data) && data.Length > 0;
        }

        private static T ToStruct<T>(byte[] data, ref int pos) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            byte[] b = new byte[size];
            Buffer.BlockCopy(data, pos, b, 0, size);
            pos += size;
            return (T)StructChange.BytesToStruct(b, typeof(T));
        }

        #region step plans

        /// <summary>Writes the step plans (key 1: as started, then the modifications).</summary>
        public void SaveStepInfo(Dictionary<int, NdaDefine.NdaModifyStepHead> heads, Dictionary<int, List<NdaStep.NdaStep.nda_step_N29_9>> steps)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(heads.Count);
                foreach (KeyValuePair<int, NdaDefine.NdaModifyStepHead> pair in heads)
                {
                    List<NdaStep.NdaStep.nda_step_N29_9> list;
                    if (!steps.TryGetValue(pair.Key, out list))
                    {
                        list = new List<NdaStep.NdaStep.nda_step_N29_9>();
                    }
                    bw.Write(pair.Key);
                    bw.Write(StructChange.StructToBytes(pair.Value));
                    bw.Write(list.Count);
                    bw.Write(StructsToBytes(list));
                }
                bw.Flush();
                WriteChunk(TagStepInfo, ms.ToArray());
            }
        }

        /// <summary>Reads the step plans; false with ErrCode set when the file has none or they
        /// are cut.</summary>
        public bool ReadStepInfo(out Dictionary<int, NdaDefine.NdaModifyStepHead> heads, out Dictionary<int, List<NdaStep.NdaStep.nda_step_N29_9>> steps)
        {
            heads = new Dictionary<int, NdaDefine.NdaModifyStepHead>();
            steps = new Dictionary<int, List<NdaStep.NdaStep.nda_step_N29_9>>();
            byte[] b;
            if (!TryInfo(TagStepInfo, out b))
            {
                ErrCode = Resource.Resource.dataNotExist;
                return false;
            }
            try
            {
                int pos = 0;
                int count = BitConverter.ToInt32(b, pos);
                pos += 4;
                for (int i = 0; i < count; i++)
                {
                    int key = BitConverter.ToInt32(b, pos);
                    pos += 4;
                    heads[key] = ToStruct<NdaDefine.NdaModifyStepHead>(b, ref pos);
                    int n = BitConverter.ToInt32(b, pos);
                    pos += 4;
                    List<NdaStep.NdaStep.nda_step_N29_9> list = new List<NdaStep.NdaStep.nda_step_N29_9>(n);
                    for (int j = 0; j < n; j++)
                    {
                        list.Add(ToStruct<NdaStep.NdaStep.nda_step_N29_9>(b, ref pos));
                    }
                    steps[key] = list;
                }
                return true;
            }
            catch (ArgumentException ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        /// <summary>Version of the step-plan layout (0 when not recorded).</summary>
        public ushort ReadStepVersion()
        {
            byte[] b;
            return TryInfo(TagStepVersion, out b) && b.Length >= 2 ? BitConverter.ToUInt16(b, 0) : (ushort)0;
        }

        /// <summary>The 9-series step plan, null when the file has none.</summary>
        public Step9 ReadStep9()
        {
            byte[] b;
            return TryInfo(TagStep9, out b) ? XmlStep9.FromString(Encoding.UTF8.GetString(b)) : null;
        }

        #endregion

        #region versions, serial numbers, 9-series info

        public void SaveVersionInfo(NdaDefine.NdaVersionInfo info)
        {
            WriteChunk(TagVerInfo, StructChange.StructToBytes(info));
        }

        public NdaDefine.NdaVersionInfo? ReadVerInfo()
        {
            byte[] b;
            if (!TryInfo(TagVerInfo, out b))
            {
                return null;
            }
            return (NdaDefine.NdaVersionInfo)StructChange.BytesToStruct(b, typeof(NdaDefine.NdaVersionInfo));
        }

        public void SaveZwjSNInfo(NdaDefine.NdaZwjSn sn)
        {
            WriteChunk(TagZwjSn, StructChange.StructToBytes(sn));
        }

        public NdaDefine.NdaZwjSn? ReadZwjSnInfo()
        {
            byte[] b;
            if (!TryInfo(TagZwjSn, out b))
            {
                return null;
            }
            return (NdaDefine.NdaZwjSn)StructChange.BytesToStruct(b, typeof(NdaDefine.NdaZwjSn));
        }

        public void SaveXwjSNInfo(List<NdaDefine.NdaXwjSn> list)
        {
            WriteChunk(TagXwjSn, StructsToBytes(list));
        }

        public List<NdaDefine.NdaXwjSn> ReadXwjSnInfo()
        {
            byte[] b;
            return TryInfo(TagXwjSn, out b)
                ? StructChange.BytesToStruct<NdaDefine.NdaXwjSn>(b, int.MaxValue) : new List<NdaDefine.NdaXwjSn>();
        }

        /// <summary>Where and when a 9-series test ran; null when the file has no such block.</summary>
        public PackTestInfo ReadTestInfo9()
        {
            byte[] b;
            if (!TryInfo(TagTestInfo9, out b))
            {
                return null;
            }
            try
            {
                BinaryReader br = new BinaryReader(new MemoryStream(b));
                return new PackTestInfo
                {
                    DevID = br.ReadUInt16(),
                    ChlRow = br.ReadByte(),
                    ChlCol = br.ReadInt32(),
                    TestID = br.ReadUInt32(),
                    StartTime = br.ReadInt64(),
                    StopTime = br.ReadInt64()
                };
            }
            catch (EndOfStreamException)
            {
                return null;
            }
        }

        public NdaDevInfo9 ReadNdaDevInfo9()
        {
            byte[] b;
            if (!TryInfo(TagDevInfo9, out b))
            {
                return null;
            }
            NdaUnitInfo9 unit = new NdaUnitInfo9();
            int pos = 0;
            unit.Decode(b, ref pos, true);
            return new NdaDevInfo9 { UnitRng = unit };
        }

        #endregion

        #region script files

        public bool ReadScriptInfo(out ScriptGlbInfo16 info)
        {
            info = new ScriptGlbInfo16();
            byte[] b;
            if (!TryInfo(TagScriptInfo, out b))
            {
                return false;
            }
            int pos = 0;
            info = ToStruct<ScriptGlbInfo16>(b, ref pos);
            return true;
        }

        /// <summary>The steps of a script test; false with ErrCode set when the file has none.</summary>
        public bool ReadScriptStepInfo(out int stepNum, out ulong scriptFileSize, out Dictionary<int, ScriptStepInfo16?> steps)
        {
            stepNum = 0;
            scriptFileSize = 0;
            steps = new Dictionary<int, ScriptStepInfo16?>();
            byte[] b;
            if (!TryInfo(TagScriptStep, out b) || b.Length < 12)
            {
                ErrCode = Resource.Resource.dataNotExist;
                return false;
            }
            try
            {
                stepNum = BitConverter.ToInt32(b, 0);
                scriptFileSize = BitConverter.ToUInt64(b, 4);
                int pos = 12;
                for (int i = 0; i < stepNum; i++)
                {
                    int key = BitConverter.ToInt32(b, pos);
                    pos += 4;
                    steps[key] = ToStruct<ScriptStepInfo16>(b, ref pos);
                }
                return true;
            }
            catch (ArgumentException ex)
            {
                ErrCode = ex.Message;
                return false;
            }
        }

        #endregion

        #region guid and sim files of the steps

        /// <summary>Puts the saved rows of the step's simulation files into its sim steps
        /// (matched by GUID); the steps then no longer need the server file.</summary>
        public void ReadSimFile(Step step)
        {
            if (step == null)
            {
                return;
            }
            foreach (StepItem item in step.ListStep)
            {
                SimStepParam sim = item.Limit == null ? null : item.Limit.simStep;
                if (sim == null)
                {
                    continue;
                }
                GuidFile g = _guidFiles.FirstOrDefault(f => f.T == GuidFile.Type.sim && f.Guid == sim.GUID);
                if (g != null && g.Data != null)
                {
                    sim.ListSimData = SimFile.SplitRows(Encoding.UTF8.GetString(g.Data));
                    sim.ResourceTypee = SimStepParam.ResourceType.Local_File;
                }
            }
        }

        /// <summary>
        /// Writes the curve and expression files saved in the .nda (the cmpt and temp guid files)
        /// to GuidFilePath, where the step window reads them; returns how many were written.
        /// chl may be null (the files are named by their GUID alone).
        /// </summary>
        public int ReadGuidFile(Step step, Channel chl)
        {
            int n = 0;
            foreach (GuidFile g in _guidFiles)
            {
                if (g.T == GuidFile.Type.sim || g.Data == null)
                {
                    continue;
                }
                string path = GuidFilePath(g.Guid);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, g.Data);
                n++;
            }
            return n;
        }

        /// <summary>Local copy of a guid file.</summary>
        public static string GuidFilePath(Guid guid)
        {
            return Path.Combine(Path.GetTempPath(), "BTSDA", "guid", guid.ToString("N"));
        }

        #endregion
    }
}
