using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Nda;

namespace Common.Ndc
{
    public partial class NdcFile
    {
        /// <summary>
        /// Puts the records of the moved files (ListMoveNdcFile, opened) before this file's: the
        /// first n records of moved file 0, then those of file 1 with their sequence ids raised
        /// by the n of file 0, and so on; this file's ids are raised by all the n. Seek, SeqID
        /// and the statistics then walk the test as one. The logs stay with their files.
        /// </summary>
        private void MergeMoved()
        {
            if (ListMoveNdcFile.Count == 0)
            {
                return;
            }
            List<NdaFile.NdaData29> main = new List<NdaFile.NdaData29>();
            Dictionary<long, List<NdaFile.NdaData29>> aux = new Dictionary<long, List<NdaFile.NdaData29>>();
            uint offset = 0;
            foreach (Tuple<NdcFile, uint, Channel> move in ListMoveNdcFile)
            {
                AddShifted(main, move.Item1._main, offset, move.Item2);
                foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in move.Item1._aux)
                {
                    AddShifted(AuxList(aux, pair.Key), pair.Value, offset, move.Item2);
                }
                offset += move.Item2;
            }
            AddShifted(main, _main, offset, uint.MaxValue);
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in _aux)
            {
                AddShifted(AuxList(aux, pair.Key), pair.Value, offset, uint.MaxValue);
            }
            _main = main;
            _aux = aux;
        }

        private static List<NdaFile.NdaData29> AuxList(Dictionary<long, List<NdaFile.NdaData29>> aux, long key)
        {
            List<NdaFile.NdaData29> list;
            if (!aux.TryGetValue(key, out list))
            {
                list = new List<NdaFile.NdaData29>();
                aux[key] = list;
            }
            return list;
        }

        private static void AddShifted(List<NdaFile.NdaData29> to, List<NdaFile.NdaData29> from, uint offset, uint maxSeq)
        {
            foreach (NdaFile.NdaData29 d in from)
            {
                if (d.nSeq <= maxSeq)
                {
                    NdaFile.NdaData29 r = d;
                    r.nSeq += offset;
                    to.Add(r);
                }
            }
        }

        /// <summary>The log records of a test as LogData, in order: those of the moved files
        /// (up to the records that belong to the test) and then the file's own, with sequence
        /// ids continuing across the files and RealID counting all records read.</summary>
        public static List<LogData> GetAllLogData(IBTSFile file)
        {
            List<LogData> list = new List<LogData>();
            RecordFile rf = file as RecordFile;
            if (rf == null)
            {
                return list;
            }
            uint offset = 0;
            NdcFile ndc = file as NdcFile;
            if (ndc != null)
            {
                foreach (Tuple<NdcFile, uint, Channel> move in ndc.ListMoveNdcFile)
                {
                    AddLogs(list, move.Item1, offset, move.Item2);
                    offset += move.Item2;
                }
            }
            AddLogs(list, rf, offset, uint.MaxValue);
            return list;
        }

        private static void AddLogs(List<LogData> list, RecordFile file, uint offset, uint maxSeq)
        {
            DateTime epoch = new DateTime(1970, 1, 1);
            foreach (NdaFile.NdaLog9 log in file.LogRecords())
            {
                if (log.nSeq > maxSeq)
                {
                    continue;
                }
                list.Add(new LogData
                {
                    DevType = log.btDevType,
                    NdcVersion = file.RealNdcVersion,
                    LogCode = log.nLogCode,
                    SeqID = log.nSeq + offset,
                    LogIndex = log.nLogIndex,
                    RealID = (uint)list.Count,
                    Time = epoch.AddSeconds(log.nTime),
                    Value1 = log.fValue1,
                    Value2 = log.fValue2,
                    Value3 = log.fValue3,
                    Value4 = log.fValue4,
                    Value5 = log.fValue5,
                    CCap = (ulong)Math.Max(0, log.nCCap),
                    DCap = (ulong)Math.Max(0, log.nDCCap),
                    CEng = (ulong)Math.Max(0, log.nCEng),
                    DEng = (ulong)Math.Max(0, log.nDCEng),
                    Volt = log.iVol,
                    Curr = log.iCur,
                    WorkType = log.btWorkType
                });
            }
        }

        /// <summary>Sequence id of the free-data record under the cursor.</summary>
        public uint FreeDataSeqID()
        {
            return Current.nSeq;
        }

        /// <summary>Work type in force at the record under the cursor: that of the last log at
        /// or before it (the first work type when there is none).</summary>
        public WorkType.type WorkTypee()
        {
            WorkType.type t = 0;
            foreach (NdaFile.NdaLog9 log in _log)
            {
                if (log.nSeq <= Current.nSeq)
                {
                    t = (WorkType.type)log.btWorkType;
                }
            }
            return t;
        }

        /// <summary>Part of the record's step ID after the main ID ("5-2-1": level 1 gives 2);
        /// 0 when there is no such part.</summary>
        public int SubStepID(int level)
        {
            string[] parts = StepIDStr().Split('-');
            int id;
            return level > 0 && level < parts.Length && int.TryParse(parts[level], out id) ? id : 0;
        }

        /// <summary>
        /// Places file's cursor on the DCIR point cnd names among the steps of listStepInfo
        /// (step id, step type, record number): a sequence id (Seq types: N), or the first or
        /// last record of the step whose record number is N (First types / the others).
        /// moveIndex and step are not needed by this layout. False when there is no such record.
        /// </summary>
        public bool SeekDCIR_noCtrl(SysSet.DcrCndParam cnd, List<Tuple<int, StepType.type, int>> listStepInfo, NdcFile file, int moveIndex, Step step)
        {
            file = file ?? this;
            switch (cnd.T)
            {
                // seq, SEQ_RECORD and 数据序号 are the same value.
                case SysSet.DcrCndParam.type.Seq:
                    file.Seek(0, cnd.N);
                    return file.IsOK();
            }
            Tuple<int, StepType.type, int> info = listStepInfo == null ? null : listStepInfo.FirstOrDefault(i => i.Item3 == cnd.N);
            if (info == null)
            {
                return false;
            }
            bool first = cnd.T == SysSet.DcrCndParam.type.First || cnd.T == SysSet.DcrCndParam.type.FIRST_RECORD
                || cnd.T == SysSet.DcrCndParam.type.firstRec || cnd.T == SysSet.DcrCndParam.type.FirstRecord;
            int index = -1;
            for (int i = 0; i < file._main.Count; i++)
            {
                if (file._main[i].btStepID == info.Item1)
                {
                    index = i;
                    if (first)
                    {
                        break;
                    }
                }
            }
            if (index < 0)
            {
                return false;
            }
            file.Seek(0, file._main[index].nSeq);
            return file.IsOK();
        }

        /// <summary>
        /// Key of a plus-format aux file as its name states it (_AUX_&lt;id&gt;_&lt;type&gt;_&lt;typeID&gt;):
        /// the key the file gets when copied as part of a moved test. key is looked up in
        /// dicPath, then in dicMovePath; a key without such a file name is returned as it is.
        /// </summary>
        public long GetPlusMoveAuxID(long key, Dictionary<long, string> dicPath, Dictionary<long, string> dicMovePath)
        {
            string path;
            if ((dicPath == null || !dicPath.TryGetValue(key, out path)) && (dicMovePath == null || !dicMovePath.TryGetValue(key, out path)))
            {
                return key;
            }
            string name = Path.GetFileNameWithoutExtension(path);
            int at = name.LastIndexOf("_AUX_", StringComparison.OrdinalIgnoreCase);
            string[] parts = at < 0 ? new string[0] : name.Substring(at + 5).Split('_');
            int id, type, typeID;
            if (parts.Length != 3 || !int.TryParse(parts[0], out id) || !int.TryParse(parts[1], out type) || !int.TryParse(parts[2], out typeID))
            {
                return key;
            }
            return AuxKey.GetKey(id, type, typeID, AuxKey.GetNdcDataType(key));
        }
    }
}
