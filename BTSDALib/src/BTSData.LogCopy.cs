/*
 * Works out which rows of the cycle/step/detail tree grid to show and which of them carry device
 * log marks, builds tooltips, and copies grid cells to the clipboard as tab-separated text.
 * GetAllLog reads the log sequence numbers, codes and format versions once, from the current file
 * and from each moved history file, and caches them. GetAllLogPos later matches those cached logs
 * against the sequence ranges of the visible rows, and returns false until the cache is filled.
 * The methods share TreeGridRows, CycleList, StepList and DicStepList. Cycle and step rows hold an
 * index into their list, while detail rows hold a record sequence number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Common;
using System.Linq;
using Common.Nda;
using Common.Ndc;
using static Common.Nda.Curve;
using Common.Resource;
using CommonCtrl;
using static Common.BTS;

namespace BTSDALib
{
    public partial class BTSData : ITestInfo, IStepDownloadStepGuidFile, IProgressParent
    {
        #region 方法

        /// <summary>
        /// 折叠选择的工步层级
        /// </summary>
        /// <param name="listRows"></param>
        /// <param name="expandParam"></param>
        public void OnFoldStepRange(List<TreeGridRow> listRows, ExpandParam expandParam)
        {
            // Appends rows from listRows to TreeGridRows, which is not cleared here. Collapsed
            // cycles named in ListCycle get their step rows inserted. Steps named in both
            // ListCycle and ListStepID are collapsed, and the detail rows below them are dropped.
            // bExpand stays true from such a step until the next cycle or step row.
            bool bExpand = false;
            List<int> listCycle = expandParam.ListCycle;
            for (int i = 0; i < listRows.Count; ++i)
            {
                TreeGridRow tTreeGridRow = listRows[i];
                if (tTreeGridRow.Type == DataType.Cycle)
                {
                    // Cycle rows are always kept, whether or not they are expanded here. A cycle
                    // that is already expanded is copied as it is, and its step rows come from
                    // listRows.
                    TreeGridRows.Add(tTreeGridRow);
                    if (!tTreeGridRow.IsExpand)
                    {
                        //循环
                        CycleParam tCycleParam = CycleList[tTreeGridRow.Index];
                        if (listCycle.Contains((int)tCycleParam.CycleID))
                        {
                            // Item1 is the StepList index of the cycle's first step. For example,
                            // if Item1 is 40 and the cycle has 3 steps, the new rows point at
                            // StepList 40, 41 and 42.
                            Tuple<int, List<StepParam>> tTuple = DicStepList[tCycleParam.CycleID];
                            for (int j = 0; j < tCycleParam.ListStep.Count; ++j)
                            {
                                TreeGridRow tTreeGridRowTmp = new TreeGridRow();
                                tTreeGridRowTmp.Index = j + tTuple.Item1;
                                tTreeGridRowTmp.Type = DataType.Step;
                                tTreeGridRowTmp.IsEnableExpand = true;
                                // The inserted step rows start collapsed, so no detail rows follow
                                // them until they are expanded elsewhere.
                                tTreeGridRowTmp.IsExpand = false;
                                TreeGridRows.Add(tTreeGridRowTmp);
                            }
                            tTreeGridRow.IsExpand = true;
                        }
                    }
                    // A cycle row ends any fold begun by an earlier step, so other rows after it
                    // are kept again.
                    bExpand = false;
                }
                else if (tTreeGridRow.Type == DataType.Step)
                {
                    TreeGridRows.Add(tTreeGridRow);
                    //工步
                    StepParam tStepParam = StepList[tTreeGridRow.Index];
                    // A step is folded only when both its cycle ID and its step ID are listed. A
                    // matching step ID under another cycle is left open.
                    if (listCycle.Contains((int)tStepParam.CycleID) && expandParam.ListStepID.Contains((int)tStepParam.StepID))
                    {
                        bExpand = true;
                        // The row is marked collapsed, and the detail rows that follow are skipped
                        // by the final branch while bExpand stays true.
                        tTreeGridRow.IsExpand = false;
                    }
                    else
                    {
                        bExpand = false;
                    }
                }
                else
                {
                    // Any row that is neither a cycle nor a step is kept unless it sits under a
                    // step folded above. For example, with Step, Detail, Detail, Step where the
                    // first step matches, both detail rows are dropped.
                    if (!bExpand)
                    {
                        TreeGridRows.Add(tTreeGridRow);
                    }
                }
            }
        }
        /// <summary>
        /// ndc 分析用
        /// </summary>
        public class LoadCnd
        {
            public bool IsReload { get; set; }

            public object PrgressBar { get; set; }

            /// <summary>
            /// Starts with its own CycleRangeParam, so reading CycleRange gives an object even when
            /// nothing has been assigned.
            /// </summary>
            private CycleRangeParam _cyclRange = new CycleRangeParam();
            public CycleRangeParam CycleRange { get => _cyclRange; set => _cyclRange = value; }

            public string SaveAsPath { get; set; }
        }

        /// <summary>
        /// These return the cached arrays themselves, not copies, and are null until GetAllLog has
        /// filled them.
        /// </summary>
        public  uint[] AllLogSeqID => _allLogSeqID;

        public  uint[] AllLogCode => _allLogCode;

        public  NdcDefine.NdcVer[] AllLogNdcVer => _allLogNdcVer;


        public bool IsLogValid()
        {
            // All three arrays must be non-null and non-empty. A log source with no records
            // therefore counts as invalid, and GetAllLogPos then returns false.
            if (_allLogSeqID == null || _allLogSeqID.Count() <= 0
                || _allLogCode == null || _allLogCode.Count() <= 0
                || _allLogNdcVer == null || _allLogNdcVer.Count() <= 0)

            {
                return false;
            }
            return true;
        }

        public void GetAllLog()
        {
            // The arrays are built only once. After that, calls return at once and read no files
            // again.
            if (_allLogSeqID != null && _allLogCode != null && _allLogNdcVer != null)
            {
                return;
            }
            if (File == null)
            {
                return;
            }
            // When an Nda is loaded but has no data positions, nothing is read and the arrays stay
            // null.
            if (Nda != null && Nda.DicDataPos.Count <= 0)
            {
                return;
            }
            List<double> listLogSeqID = new List<double>();
            List<double> listLogCode = new List<double>();
            List<NdcDefine.NdcVer> listLogNdcVer = new List<NdcDefine.NdcVer>();

            // One request lists two curves. GetAllLogDataEx fills each curve's ListData with one
            // axis, and both lists are read back by position, so index i in each list is the same
            // log.
            List<CurveDatas> listCurveDatas = new List<CurveDatas>();
            CurveLineParam tCurveLineParamSeq = new CurveLineParam();
            tCurveLineParamSeq.AxisType = AxisType.SeqID;
            CurveDatas tCurveDatasSeq = new CurveDatas(tCurveLineParamSeq);
            listCurveDatas.Add(tCurveDatasSeq);

            CurveLineParam tCurveLineParamLog = new CurveLineParam();
            tCurveLineParamLog.AxisType = AxisType.Code;
            CurveDatas tCurveDatasLog = new CurveDatas(tCurveLineParamLog);
            listCurveDatas.Add(tCurveDatasLog);


            File.GetAllLogDataEx(listCurveDatas);
            listLogSeqID.AddRange(tCurveDatasSeq.ListData);
            listLogCode.AddRange(tCurveDatasLog.ListData);

            // One version entry per current-file log, so the three lists start with equal lengths.
            // The loaded Ndc's real version is used, or VerOld when no Ndc is loaded.
            for (int i = 0; i < tCurveDatasSeq.ListData.Count; ++i)
            {
                if (Ndc != null)
                {
                    listLogNdcVer.Add(Ndc.RealNdcVersion);
                }
                else
                {
                    listLogNdcVer.Add(NdcDefine.NdcVer.VerOld);
                }
            }
            //合并ndc历史文件中的log
            if (Ndc != null)
            {
                // History files are merged from the last one to the first. Each pass first shifts
                // every sequence number gathered so far by that file's Item2 offset, then puts
                // that file's own logs in front, so the file at index 0 ends up first and
                // unshifted.
                for (int j = Ndc.ListMoveNdcFile.Count - 1; j >= 0; --j)
                {
                    // The curve buffers are reused for each history file, so they are emptied
                    // first. Otherwise the new file's logs would be added after the previous
                    // file's.
                    tCurveDatasSeq.ListData.Clear();
                    tCurveDatasLog.ListData.Clear();
                    Ndc.ListMoveNdcFile[j].Item1.GetAllLogDataEx(listCurveDatas);
                    for (int i = 0; i < listLogSeqID.Count; ++i)
                    {
                        // Example: current logs at 1 and 5 with an offset of 100 become 101 and
                        // 105, which then follow the history file's own numbers.
                        listLogSeqID[i] += Ndc.ListMoveNdcFile[j].Item2;

                    }
                    // Walking backward while inserting at index 0 keeps the history logs in their
                    // original order. With history logs 30, 100 and 120 and an offset of 100, 120
                    // is dropped and the result begins 30, 100, 101, 105.
                    for (int i = tCurveDatasSeq.ListData.Count - 1; i >= 0; --i)
                    {
                        if (tCurveDatasSeq.ListData[i] <= Ndc.ListMoveNdcFile[j].Item2)
                        {
                            listLogSeqID.Insert(0, tCurveDatasSeq.ListData[i]);
                            listLogCode.Insert(0, tCurveDatasLog.ListData[i]);
                        }
                    }

                    // Versions are prepended once per log kept by the filter above, so this list
                    // stays in step with the sequence list; GetAllLogPos reads only the shortest
                    // common length.
                    for (int i = 0; i < tCurveDatasSeq.ListData.Count; ++i)
                    {
                        if (tCurveDatasSeq.ListData[i] <= Ndc.ListMoveNdcFile[j].Item2)
                        {
                            listLogNdcVer.Insert(0, Ndc.ListMoveNdcFile[j].Item1.RealNdcVersion);
                        }
                    }
                }
            }

            _allLogSeqID = new uint[listLogSeqID.Count];

            for (int i = 0; i < listLogSeqID.Count; ++i)
            {
                // The merged numbers are kept as doubles while offsets are added, and are turned
                // into uint only here, once every shift is done.
                _allLogSeqID[i] = ToUInt32(listLogSeqID[i]);
            }

            _allLogCode = new uint[listLogCode.Count];
            for (int i = 0; i < listLogCode.Count; ++i)
            {
                _allLogCode[i] = ToUInt32(listLogCode[i]);
            }
            // The version list is copied as it stands, with one entry per log kept.
            _allLogNdcVer = listLogNdcVer.ToArray();

        }

        /// <summary>
        /// 通过log获取标记位置
        /// </summary>
        /// <param name="nFirstRowIndex"></param>
        /// <param name="nLastRowIndex"></param>
        /// <param name="listRecordPos"></param>
        /// <param name="listTipPos"></param>
        /// <param name="listWarningPos"></param>
        /// <param name="listErrorPos"></param>
        /// <returns></returns>
        public bool GetAllLogPos(int nFirstRowIndex, int nLastRowIndex, List<int> listRecordPos, List<int> listTipPos, List<int> listWarningPos, List<int> listErrorPos)
        {
            // For the rows from nFirstRowIndex to nLastRowIndex, adds to each of the four lists
            // the rows that hold at least one log of that level. A row appears at most once per
            // list. It returns false when no logs are cached or when no visible row has a sequence
            // range.
            if (!IsLogValid())
            {
                return false;
            }
            List<Tuple<int, uint, uint>> listAllPointPos = GetAllPointPos(nFirstRowIndex, nLastRowIndex);
            if (listAllPointPos.Count <= 0)
            {
                return false;
            }

            // Spans the window from the first range's start to the last range's end, so logs
            // outside it are skipped before any dictionary lookup.
            uint lastSeqID = listAllPointPos[0].Item2;
            uint endSeqID = listAllPointPos[listAllPointPos.Count - 1].Item3;

            Tuple<int, uint, uint> tTupleRecordT = null;
            Tuple<int, uint, uint> tTupleTipT = null;
            Tuple<int, uint, uint> tTupleWarningT = null;
            Tuple<int, uint, uint> tTupleErrT = null;

            Dictionary<uint, DevLogItem> tDicDevLogItem;
            int nCount = Math.Min(Math.Min(_allLogCode.Count(), _allLogSeqID.Count()), _allLogNdcVer.Count());
            // Walks every cached log in order, up to the shortest of the three array lengths.
            for (uint i = 0; i < nCount; ++i)
            {
                if (_allLogSeqID[i] >= lastSeqID  && _allLogSeqID[i] <= endSeqID)
                {
                    // The dictionary that names each code depends on where the log came from. A
                    // plus-format Ndc version uses DicLogsPlus. Otherwise a 9s file uses DicLogs9,
                    // and anything else uses DicLogs.
                    if (Ndc != null && NdcDefine.IsPlus(_allLogNdcVer[i]))
                    {
                        tDicDevLogItem = DevLog.GetInstance().DicLogsPlus;
                    }
                    else if (File != null && File.Is9s())
                    {
                        tDicDevLogItem = DevLog.GetInstance().DicLogs9;
                    }
                    else
                    {
                        tDicDevLogItem = DevLog.GetInstance().DicLogs;
                    }

                    // A code that is missing from the chosen dictionary keeps the ERR_ACT_LEAVER
                    // level.
                    DevLogItem.LogLeaver tLogLeaver = DevLogItem.LogLeaver.ERR_ACT_LEAVER;
                    uint uCode = _allLogCode[i];
                    if (tDicDevLogItem.ContainsKey(uCode))
                    {
                        tLogLeaver = tDicDevLogItem[uCode].LogLeaverr;
                    }
                    if (tLogLeaver == DevLogItem.LogLeaver.RECORD_LEAVER)
                    {
                        if (_sysConfig.SysDA.IsDisplayRecordLogLight)
                        {
                            // Each level remembers the last range it matched. A later log that
                            // falls inside the same range belongs to a row already listed, so the
                            // search is skipped. For example, tip logs at 120 and 150 inside a row
                            // covering 100 to 200 search only once.
                            if (tTupleRecordT == null || _allLogSeqID[i] < tTupleRecordT.Item2 || _allLogSeqID[i] > tTupleRecordT.Item3)
                            {
                                // When the log lies in no visible range, the call returns null, so
                                // the next log of this level searches again.
                                tTupleRecordT = GetSeqDisplayPos(listAllPointPos, _allLogSeqID[i], listRecordPos);
                            }
                        }
                    }
                    else if (tLogLeaver == DevLogItem.LogLeaver.TIP_LEAVER)
                    {
                        if (_sysConfig.SysDA.IsDisplayTipLogLight)
                        {
                            if (tTupleTipT == null || _allLogSeqID[i] < tTupleTipT.Item2 || _allLogSeqID[i] > tTupleTipT.Item3)
                            {
                                tTupleTipT = GetSeqDisplayPos(listAllPointPos, _allLogSeqID[i], listTipPos);
                            }
                        }
                    }
                    else if (tLogLeaver == DevLogItem.LogLeaver.WARNING_LEAVER)
                    {
                        if (_sysConfig.SysDA.IsDisplayWarningLogLight)
                        {
                            if (tTupleWarningT == null || _allLogSeqID[i] < tTupleWarningT.Item2 || _allLogSeqID[i] > tTupleWarningT.Item3)
                            {
                                tTupleWarningT = GetSeqDisplayPos(listAllPointPos, _allLogSeqID[i], listWarningPos);
                            }
                        }
                    }
                    else if (tLogLeaver >= DevLogItem.LogLeaver.ERR_PACK_LEAVER)
                    {
                        if (_sysConfig.SysDA.IsDisplayErrLogLight)
                        {
                            if (tTupleErrT == null || _allLogSeqID[i] < tTupleErrT.Item2 || _allLogSeqID[i] > tTupleErrT.Item3)
                            {
                                tTupleErrT = GetSeqDisplayPos(listAllPointPos, _allLogSeqID[i], listErrorPos);
                            }

                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first range that contains nSeqID and adds its row to listPos unless the row
        /// is already there, or returns null when no range contains it. When ranges overlap, the
        /// earliest row in the list wins.
        /// </summary>
        private Tuple<int, uint, uint> GetSeqDisplayPos(List<Tuple<int, uint, uint>> listAllPos, uint nSeqID, List<int> listPos)
        {
            for (int i = 0; i < listAllPos.Count; ++i)
            {
                if (nSeqID >= listAllPos[i].Item2 && nSeqID <= listAllPos[i].Item3)
                {
                    if (!listPos.Contains(listAllPos[i].Item1))
                    {
                        listPos.Add(listAllPos[i].Item1);
                    }
                    return listAllPos[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取当前窗口内各行对应的序列号范围
        /// </summary>
        /// <param name="nFirstRowIndex"></param>
        /// <param name="nLastRowIndex"></param>
        private List<Tuple<int, uint, uint>> GetAllPointPos(int nFirstRowIndex, int nLastRowIndex)
        {
            // Gives each visible row a tuple of grid row, first sequence number and last sequence
            // number. Expanded cycle and step rows add nothing, because their child rows carry the
            // data.
            List<Tuple<int, uint, uint>> listAllPos = new List<Tuple<int, uint, uint>>();
            // The last index is clamped to the grid's size, so a window running past the end is
            // cut short.
            for (int i = nFirstRowIndex; i <= Math.Min(nLastRowIndex, TreeGridRows.Count - 1); ++i)
            {
                TreeGridRow tTreeGridRow = TreeGridRows[i];
                if (tTreeGridRow.Type == DataType.Cycle)
                {
                    //循环
                    if (!tTreeGridRow.IsExpand)
                    {
                        if (tTreeGridRow.Index >= CycleList.Count)
                        {
                            // An index past CycleList ends the whole scan, not just this row, so
                            // the rows after it get no ranges.
                            break;
                        }
                        CycleParam tCycleParam = CycleList[tTreeGridRow.Index];
                        listAllPos.Add(new Tuple<int, uint, uint>(i, tCycleParam.StartSeqID, tCycleParam.EndSeqID));
                    }
                }
                else if (tTreeGridRow.Type == DataType.Step)
                {
                    //工步
                    if (!tTreeGridRow.IsExpand)
                    {
                        if (tTreeGridRow.Index >= StepList.Count)
                        {
                            break;
                        }
                        StepParam tStepParam = StepList[tTreeGridRow.Index];
                        listAllPos.Add(new Tuple<int, uint, uint>(i, tStepParam.StartSeqID, tStepParam.EndSeqID));
                    }
                }
                else if (tTreeGridRow.Type == DataType.Detail)
                {
                    //详情
                    if (tTreeGridRow.IsEnableExpand && !tTreeGridRow.IsExpand)
                    {
                        // A collapsible detail row that is folded takes the range of the step row
                        // directly above it. If no step row is directly above, or it is the first
                        // row, it adds nothing.
                        if (i > 0)
                        {
                            if (TreeGridRows[i - 1].Type == DataType.Step)
                            {
                                StepParam tStepParam = StepList[TreeGridRows[i - 1].Index];
                                if (tStepParam.StartSeqID != tStepParam.EndSeqID)
                                {
                                    // Example: a step covering 100 to 150 gives this detail row
                                    // 100 to 149. A one-record step keeps its single number.
                                    listAllPos.Add(new Tuple<int, uint, uint>(i, tStepParam.StartSeqID, tStepParam.EndSeqID - 1));
                                }
                                else
                                {
                                    listAllPos.Add(new Tuple<int, uint, uint>(i, tStepParam.StartSeqID, tStepParam.EndSeqID));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every other detail row, including an expanded collapsible one, covers
                        // only its own sequence number, taken from Index.
                        listAllPos.Add(new Tuple<int, uint, uint>(i, (uint)tTreeGridRow.Index, (uint)(tTreeGridRow.Index)));
                    }
                }
            }
            return listAllPos;
        }


        /// <summary>
        /// 遍历可见用表格，定位相应的位置
        /// </summary>
        /// <param name="nSeqID"></param>
        /// <param name="listPos"></param>
        /// <param name="nFirstRowIndex"></param>
        /// <param name="nLastRowIndex"></param>
        public void GetSeqDisplayPos(uint nSeqID, List<int> listPos, int nFirstRowIndex, int nLastRowIndex)
        {
            // Adds to listPos every row in the window that shows nSeqID. It first checks the
            // number against the sequence bounds of the window's first and last rows. It returns
            // early without scanning when either index is past the grid or the number lies outside
            // the window.
            if (nFirstRowIndex >= TreeGridRows.Count)
            {
                return;
            }
            if (nLastRowIndex >= TreeGridRows.Count)
            {
                return;
            }

            TreeGridRow tTreeGridRowChose = TreeGridRows[nFirstRowIndex];
            TreeGridRow tTreeGridRowChoseEnd = TreeGridRows[nLastRowIndex];

            // Lower bound: a detail row's own number, or the start of a step or cycle row. A first
            // row of any other type rejects every number.
            if (tTreeGridRowChose.Type == DataType.Detail)
            {
                if (nSeqID < tTreeGridRowChose.Index)
                {
                    return;
                }
            }
            else if (tTreeGridRowChose.Type == DataType.Step)
            {
                if (nSeqID < StepList[tTreeGridRowChose.Index].StartSeqID)
                {
                    return;
                }
            }
            else if (tTreeGridRowChose.Type == DataType.Cycle)
            {
                if (nSeqID < CycleList[tTreeGridRowChose.Index].StartSeqID)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            if (tTreeGridRowChoseEnd.Type == DataType.Detail)
            {
                if (nSeqID > tTreeGridRowChoseEnd.Index)
                {
                    return;
                }
            }
            else if (tTreeGridRowChoseEnd.Type == DataType.Step)
            {
                if (nSeqID > StepList[tTreeGridRowChoseEnd.Index].EndSeqID)
                {
                    return;
                }
                // When the last visible row is an expanded step or cycle, its closing record sits
                // in a detail row below the window, so a number equal to its end is rejected too.
                if (nSeqID == StepList[tTreeGridRowChoseEnd.Index].EndSeqID && tTreeGridRowChoseEnd.IsExpand)
                {
                    return;
                }
            }
            else if (tTreeGridRowChoseEnd.Type == DataType.Cycle)
            {
                if (nSeqID > CycleList[tTreeGridRowChoseEnd.Index].EndSeqID)
                {
                    return;
                }
                if (nSeqID == CycleList[tTreeGridRowChoseEnd.Index].EndSeqID && tTreeGridRowChoseEnd.IsExpand)
                {
                    return;
                }
            }
            else
            {
                return;
            }




            for (int i = nFirstRowIndex; i <= nLastRowIndex; ++i)
            {
                TreeGridRow tTreeGridRowTmp = TreeGridRows[i];
                if (tTreeGridRowTmp.Type == DataType.Detail)
                {
                    // A detail row matches when its sequence number equals nSeqID.
                    if (tTreeGridRowTmp.Index == nSeqID)
                    {
                        if (!listPos.Contains(i))
                        {
                            listPos.Add(i);
                        }
                    }
                    else if (nSeqID > tTreeGridRowTmp.Index)
                    {
                        // A folded, collapsible detail row stands for the records between it and
                        // the next detail row. Example: with this row at 100 and the next detail
                        // row at 140, nSeqID 120 selects this row.
                        if (tTreeGridRowTmp.IsEnableExpand && !tTreeGridRowTmp.IsExpand)
                        {
                            if (TreeGridRows.Count > i + 1 && TreeGridRows[i + 1].Type == DataType.Detail && TreeGridRows[i + 1].Index > nSeqID && !listPos.Contains(i))
                            {
                                listPos.Add(i);
                            }
                        }
                    }

                }
                else if (tTreeGridRowTmp.Type == DataType.Step)
                {
                    // Expanded step and cycle rows are skipped, because their child rows are
                    // tested instead. Collapsed ones match on their inclusive start-to-end range.
                    if (!tTreeGridRowTmp.IsExpand)
                    {
                        if (nSeqID >= StepList[tTreeGridRowTmp.Index].StartSeqID && nSeqID <= StepList[tTreeGridRowTmp.Index].EndSeqID && !listPos.Contains(i))
                        {
                            listPos.Add(i);
                        }
                    }
                }
                else if (tTreeGridRowTmp.Type == DataType.Cycle)
                {
                    if (!tTreeGridRowTmp.IsExpand)
                    {
                        if (nSeqID >= CycleList[tTreeGridRowTmp.Index].StartSeqID && nSeqID <= CycleList[tTreeGridRowTmp.Index].EndSeqID && !listPos.Contains(i))
                        {
                            listPos.Add(i);
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 获取提示信息
        /// </summary>
        /// <param name="nRow"></param>
        /// <returns></returns>
        public string GetToolTipInfo(int nRow)
        {
            // An out-of-range row gives an empty tooltip.
            if (nRow < 0 || nRow >= TreeGridRows.Count)
            {
                return string.Empty;
            }
            string szRet = string.Empty;
            TreeGridRow tTreeGridRow = TreeGridRows[nRow];
            if (tTreeGridRow.Type == DataType.Cycle)
            {
                CycleParam tCycleParam = CycleList[tTreeGridRow.Index];
                // Shows the cycle ID, the StepIndex of the cycle's first and last steps, and its
                // step count.
                szRet = string.Format("{0}:{1}\n{2}:{3}\n{4}:{5}\n{6}:{7}", Resource.cycleID, tCycleParam.CycleID, Resource.startStep, tCycleParam.ListStep[0].StepIndex, Resource.endStep, tCycleParam.ListStep[tCycleParam.ListStep.Count - 1].StepIndex, Resource.stepCount, tCycleParam.ListStep.Count);
            }
            else if (tTreeGridRow.Type == DataType.Step)
            {
                StepParam tStepParam = StepList[tTreeGridRow.Index];
                // The record count is the inclusive range size. For example, 100 to 149 gives 50
                // records.
                szRet = string.Format("{0}/{1}/{2}\n{3}:{4}\n{5}:{6}\n{7}:{8}", tStepParam.CycleID, tStepParam.StepIndex, StepType.Text(tStepParam.StepTypee), Resource.startSeq, tStepParam.StartSeqID, Resource.endSeq, tStepParam.EndSeqID, Resource.recordCount, tStepParam.EndSeqID - tStepParam.StartSeqID + 1);
                Common.Step tStep = GetStep();
                // StepID counts from 1, so it indexes ListStep at StepID - 1. The current and rate
                // lines are added only when the loaded step file has that step.
                if (tStep != null && tStepParam.StepID <= tStep.ListStep.Count)
                {
                    StepItem tStepItem = tStep.ListStep[(int)tStepParam.StepID - 1];
                    if (!string.IsNullOrWhiteSpace(tStepItem.Limit.limitCurr))
                    {
                        // The current range goes through three sources: 1000 by default, then the
                        // channel's ChgParalRange when a channel is known, then the step's own
                        // CurrRange when it is set, with each source overriding the one before.
                        float fRange = 1000;
                        if (Chl != null)
                        {
                            fRange = Chl.ChgParalRange;
                        }
                        if (!string.IsNullOrWhiteSpace(tStepItem.Prt.CurrRange))
                        {
                            fRange = float.Parse(tStepItem.Prt.CurrRange);
                        }
                        szRet += string.Format("\n{0}:{1}{2}", Resource.curr,
                            _sysConfig.SysUnit.ToDisplayCurrStr(tStepItem.Limit.limitCurr, fRange, true),
                            _sysConfig.SysUnit.GetUnitStr(Unit.type.Cur));
                        //倍率=电流上限/正极活性物质/1000
                        if (!string.IsNullOrWhiteSpace(GetMultCap(tStep)))
                        {
                            double dCap = SystemUnit.ToDisplayValue(GetMultCap(tStep), (Unit.UnitIndex)50);
                            double dRate = SystemUnit.ToDisplayValue(tStepItem.Limit.limitCurr, (Unit.UnitIndex)34) / dCap;
                            // Four decimals with trailing zeros and any dangling point removed.
                            // For example, 0.5 gives "0.5" and 2 gives "2".
                            string szRate = dRate.ToString("f4").TrimEnd('0').TrimEnd('.');
                            szRet += string.Format("\n{0}:{1}C", Resource.ratio, szRate);
                        }
                        else if (!string.IsNullOrWhiteSpace(GetSpecificCap(tStep)) && !string.IsNullOrWhiteSpace(GetBatteryMass(tStep)))
                        {
                            // A text that does not parse leaves the value at 0.
                            double dMass = 0;
                            double.TryParse(GetBatteryMass(tStep), out dMass);
                            double dSpecificCap = 0;
                            double.TryParse(GetSpecificCap(tStep), out dSpecificCap);

                            Common.Step.RateType tRateType = GetRateType(tStep);
                            // The rate-type checks use ordered upper bounds, so the first bound
                            // that holds picks the unit. A type past LightLow leaves the mass
                            // unconverted.
                            if (tRateType <= Common.Step.RateType.High)
                            {
                                dMass = SystemUnit.ToDisplayValue(dMass, (Unit.UnitIndex)130);

                            }
                            else if (tRateType <= Common.Step.RateType.Low)
                            {
                                dMass = SystemUnit.ToDisplayValue(dMass, (Unit.UnitIndex)180);
                            }
                            else if (tRateType <= Common.Step.RateType.LightHigh)
                            {
                                dMass = SystemUnit.ToDisplayValue(dMass, (Unit.UnitIndex)65527);

                            }
                            else if (tRateType <= Common.Step.RateType.LightLow)
                            {
                                dMass = SystemUnit.ToDisplayValue(dMass, (Unit.UnitIndex)65528);
                            }

                            // Example: a converted mass of 2 with a specific capacity of 150 gives
                            // 0.3, so a converted current of 0.15 shows as 0.5C.
                            double dEnergy = dMass * dSpecificCap / 1000;
                            double dRate = SystemUnit.ToDisplayValue(tStepItem.Limit.limitCurr, (Unit.UnitIndex)34) / dEnergy;
                            string szRate = dRate.ToString("f4").TrimEnd('0').TrimEnd('.');
                            szRet += string.Format("\n{0}:{1}C", Resource.ratio, szRate);
                        }
                    }
                }
            }
            else if (tTreeGridRow.Type == DataType.Detail)
            {
                // A detail row shows the cycle, step index and step type of the nearest step above
                // it.
                StepParam tStepParam = LookForUpStep(nRow);
                if (tStepParam == null)
                {
                    LogFile.LogDebug(string.Format("step empty,index:{0}", tTreeGridRow.Index));
                    return string.Empty;
                }
                szRet = string.Format("{0}/{1}/{2}", tStepParam.CycleID, tStepParam.StepIndex, StepType.Text(tStepParam.StepTypee));
            }

            return szRet;
        }


        /// <summary>
        /// 拷贝指定列
        /// </summary>
        public void CopySelectedCols(List<TreeGridColumnParam> listCol, DataType t, bool bByCycle, bool bIgnoreRest)
        {
            // Copies every row of type t, not just the selection, and puts only the given columns
            // on the clipboard. Tab ends each cell and CRLF ends each line. When a time column is
            // included, no blank separator is added where charging changes to discharging.
            if (_sysConfig.SysDA.ColOrderAuto)
            {
                listCol = TreeGridColumnParam.OrderSelectCol(listCol);
            }
            bool bHaseTimeInCol = TreeGridColumnParam.HaseTimeInCol(listCol);

            StringBuilder sbData = new StringBuilder();
            // Detail rows copied by cycle are laid out side by side, with one block per cycle.
            // Every other case produces a single table with one header.
            if (t == DataType.Detail && bByCycle)
            {
                List<Tuple<int, List<int>>> listCycleRow = new List<Tuple<int, List<int>>>();

                int nCurrCycleID = -1;
                List<int> listRowTmp = new List<int>();

                StepParam tStepParamOld = null;
                StepParam tStepParamCharge = null;
                for (int i = 0; i < TreeGridRows.Count; ++i)
                {

                    if (t == TreeGridRows[i].Type)
                    {
                        StepParam tStepParamTmp = null;
                        // LookForUpStep runs only when a row's sequence number leaves the last
                        // step's range. Consecutive records of one step reuse that step.
                        if (tStepParamOld == null || TreeGridRows[i].Index < tStepParamOld.StartSeqID || TreeGridRows[i].Index > tStepParamOld.EndSeqID)
                        {
                            StepParam tStepParamUp = LookForUpStep(i);
                            tStepParamTmp = tStepParamUp;
                            // The -1 marks a blank separator row. It is added when the step
                            // changes across a charge/discharge boundary in the same cycle, but
                            // never first in a cycle and never twice in a row.
                            if (tStepParamUp != null && tStepParamCharge != null && StepType.IsChargeChange(tStepParamCharge.StepTypee, tStepParamUp.StepTypee) && !bHaseTimeInCol && listRowTmp.Count > 0 && listRowTmp[listRowTmp.Count - 1] != -1)
                            {
                                listRowTmp.Add(-1);//插入空行
                            }
                            tStepParamOld = tStepParamUp;
                        }
                        if (tStepParamOld != null)
                        {
                            if (tStepParamOld.CycleID != nCurrCycleID)
                            {
                                // A cycle's rows are stored when the next cycle begins. A cycle ID
                                // of 0 or less is never stored.
                                if (nCurrCycleID > 0 && listRowTmp.Count > 0)
                                {
                                    listCycleRow.Add(new Tuple<int, List<int>>(nCurrCycleID, listRowTmp));
                                }
                                listRowTmp = new List<int>();
                                nCurrCycleID = (int)tStepParamOld.CycleID;
                                // The last charge or discharge step is forgotten at each new
                                // cycle, so separators never span two cycles.
                                tStepParamCharge = null;
                            }
                            if (tStepParamTmp != null)
                            {
                                if (StepType.IsChargeOrDisCharge(tStepParamTmp.StepTypee))
                                {
                                    tStepParamCharge = tStepParamTmp;
                                }
                            }
                            // Rest and AC impedance steps are left out when bIgnoreRest is set.
                            if (tStepParamOld.StepTypee == StepType.type.Rest || tStepParamOld.StepTypee == StepType.type.AcImped)
                            {
                                if (!bIgnoreRest)
                                {
                                    listRowTmp.Add(i);

                                }
                            }
                            else
                            {
                                listRowTmp.Add(i);
                            }
                        }
                    }
                }
                if (nCurrCycleID > 0 && listRowTmp.Count > 0)
                {
                    listCycleRow.Add(new Tuple<int, List<int>>(nCurrCycleID, listRowTmp));
                }

                // Every cycle block is padded to the longest cycle's row count.
                int nMaxCount = 0;
                for (int i = 0; i < listCycleRow.Count; ++i)
                {
                    if (listCycleRow[i].Item2.Count > nMaxCount)
                    {
                        nMaxCount = listCycleRow[i].Item2.Count;
                    }
                }
                //循环区分
                for (int i = 0; i < listCycleRow.Count; ++i)
                {
                    sbData.Append(string.Format(Resource1.cycleNo, listCycleRow[i].Item1));
                    // Each cycle label is followed by one tab per column plus a spacer tab. For
                    // example, with 3 columns every label takes 4 cells, above its block.
                    for (int j = 0; j < listCol.Count + 1; ++j)
                    {
                        sbData.Append("\t");
                    }
                }
                sbData.Append("\r\n");

                for (int n = 0; n < listCycleRow.Count; ++n)
                {
                    for (int i = 0; i < listCol.Count; ++i)
                    {
                        sbData.Append(listCol[i].ToString(_sysConfig.SysUnit) + "\t");
                    }
                    sbData.Append("\t");
                }
                sbData.Append("\r\n");


                for (int i = 0; i < nMaxCount; ++i)
                {
                    for (int n = 0; n < listCycleRow.Count; ++n)
                    {
                        // A cycle that has run out of rows, or a -1 separator, writes a block of
                        // empty cells so the blocks to its right stay aligned.
                        if (listCycleRow[n].Item2.Count <= i)
                        {
                            for (int j = 0; j < listCol.Count; ++j)
                            {
                                sbData.Append("\t");
                            }
                        }
                        else if (listCycleRow[n].Item2[i] < 0)
                        {
                            for (int j = 0; j < listCol.Count; ++j)
                            {
                                sbData.Append("\t");
                            }
                        }
                        else
                        {
                            for (int j = 0; j < listCol.Count; ++j)
                            {
                                TreeCellValue tTreeCellValueTmp = new TreeCellValue();
                                tTreeCellValueTmp.Row = listCycleRow[n].Item2[i];
                                tTreeCellValueTmp.Col = listCol[j].Index;
                                TreeCellValue.CellValueNeed(tTreeCellValueTmp, listCycleRow[n].Item2[i], this, _sysConfig, listCol[j]);
                                string szValue = tTreeCellValueTmp.Value;
                                if (szValue == null)
                                {
                                    sbData.Append("\t");
                                }
                                else
                                {
                                    sbData.Append(szValue + "\t");
                                }
                            }
                        }
                        // An extra tab after every block is the spacer column between cycles.
                        sbData.Append("\t");
                    }
                    sbData.Append("\r\n");
                }

            }
            else
            {
                //列标题
                foreach (var it in listCol)
                {
                    sbData.Append(it.ToString(_sysConfig.SysUnit) + "\t");
                }
                sbData.Append("\r\n");

                // bEmptyRow starts true, so no blank line follows the header, and it prevents two
                // blank lines in a row.
                bool bEmptyRow = true;
                StepParam tStepParamOld = null;
                StepParam tStepParamCharge = null;
                //数据
                for (int i = 0; i < TreeGridRows.Count; ++i)
                {
                    if (t != TreeGridRows[i].Type)
                    {
                        // A row of another type writes one blank line when EmptyRowCopyStep is on.
                        // For example, the cycle rows between step rows split them into groups.
                        if (_sysConfig.SysDA.EmptyRowCopyStep && !bEmptyRow)
                        {
                            sbData.Append("\r\n");
                            bEmptyRow = true;
                        }
                        continue;
                    }
                    if (t == DataType.Detail)
                    {
                        if (tStepParamOld == null || TreeGridRows[i].Index < tStepParamOld.StartSeqID || TreeGridRows[i].Index > tStepParamOld.EndSeqID)
                        {
                            StepParam tStepParamUp = LookForUpStep(i);
                            // The charge/discharge separator here also needs
                            // EmptyRowCopeStepChgDchg, and comes only after at least one copied
                            // row.
                            if (tStepParamUp != null && tStepParamCharge != null && StepType.IsChargeChange(tStepParamCharge.StepTypee, tStepParamUp.StepTypee) && !bHaseTimeInCol && !bEmptyRow && _sysConfig.SysDA.EmptyRowCopeStepChgDchg)
                            {
                                sbData.Append("\r\n");
                                bEmptyRow = true;
                            }
                            tStepParamOld = tStepParamUp;
                            if (tStepParamUp != null && StepType.IsChargeOrDisCharge(tStepParamUp.StepTypee))
                            {
                                tStepParamCharge = tStepParamUp;
                            }
                        }
                        // Detail rows with no step above them are not copied.
                        if (tStepParamOld == null)
                        {
                            continue;
                        }
                        else if ((tStepParamOld.StepTypee == StepType.type.Rest || tStepParamOld.StepTypee == StepType.type.AcImped) && bIgnoreRest)
                        {
                            continue;
                        }
                    }
                    else if (t == DataType.Step)
                    {
                        StepParam tStepParam = StepList[TreeGridRows[i].Index];
                        if (tStepParam.StepTypee == StepType.type.Rest || tStepParam.StepTypee == StepType.type.AcImped)
                        {
                            if (bIgnoreRest)
                            {
                                continue;
                            }
                        }
                    }
                    foreach (var it in listCol)
                    {
                        TreeCellValue tTreeCellValueTmp = new TreeCellValue();
                        tTreeCellValueTmp.Row = i;
                        tTreeCellValueTmp.Col = it.Index;
                        TreeCellValue.CellValueNeed(tTreeCellValueTmp, i, this, _sysConfig, it);
                        string szValue = tTreeCellValueTmp.Value;
                        if (szValue == null)
                        {
                            sbData.Append("\t");
                        }
                        else
                        {
                            sbData.Append(szValue + "\t");
                        }

                    }
                    sbData.Append("\r\n");
                    bEmptyRow = false;
                }

            }

            // The header line means the text always holds at least CRLF. Clipboard.SetText has to
            // run on an STA thread.
            Clipboard.SetText(sbData.ToString());
        }

        /// <summary>
        /// 拷贝指定的行
        /// </summary>
        /// <param name="listSelectRows">选择的行号</param>
        public void CopySelectedRows(List<int> listSelectRows, bool bRest, List<TreeGridColumnParam> listCycleCol, List<TreeGridColumnParam> listStepCol, List<TreeGridColumnParam> listDetailCol)
        {
            // Builds three separate sections, one each for cycle, step and detail rows, each with
            // its own header written at the first row of that type. They are joined cycle, then
            // step, then detail, whatever the selection order.
            string szCyclePrint = string.Empty;
            string szStepPrint = string.Empty;
            string szDetailPrint = string.Empty;
            uint uStep = 0;
            foreach (int i in listSelectRows)
            {
                // A selected index past the grid stops the loop, so the indexes after it are
                // dropped as well.
                if (i >= TreeGridRows.Count)
                {
                    break;
                }
                List<TreeGridColumnParam> listCol = null;

                DataType tType = TreeGridRows[i].Type;
                if (tType == DataType.Cycle)
                {
                    listCol = listCycleCol;
                    if (string.IsNullOrWhiteSpace(szCyclePrint))
                    {
                        foreach (var it in listCol)
                        {
                            szCyclePrint += it.ToString(_sysConfig.SysUnit) + "\t";
                        }
                        szCyclePrint += "\r\n";
                    }
                }
                else if (tType == DataType.Step)
                {
                    // When bRest is false, rest and AC impedance steps, and the detail rows under
                    // them, are left out.
                    if (!bRest)
                    {

                        if (StepList[TreeGridRows[i].Index].StepTypee == StepType.type.Rest || StepList[TreeGridRows[i].Index].StepTypee == StepType.type.AcImped)
                        {
                            continue;
                        }
                    }
                    listCol = listStepCol;
                    if (string.IsNullOrWhiteSpace(szStepPrint))
                    {
                        foreach (var it in listCol)
                        {
                            szStepPrint += it.ToString(_sysConfig.SysUnit) + "\t";
                        }
                        szStepPrint += "\r\n";
                    }
                }
                else if (tType == DataType.Detail)
                {
                    if (!bRest)
                    {
                        StepParam tParam = LookForUpStep(i);
                        // A detail row with no step above it cannot be a rest row, so it is kept.
                        if (tParam != null && (tParam.StepTypee == StepType.type.Rest || tParam.StepTypee == StepType.type.AcImped))
                        {
                            continue;
                        }
                    }
                    listCol = listDetailCol;
                    if (string.IsNullOrWhiteSpace(szDetailPrint))
                    {
                        foreach (var it in listCol)
                        {
                            szDetailPrint += it.ToString(_sysConfig.SysUnit) + "\t";
                        }
                        szDetailPrint += "\r\n";
                    }
                }
                else
                {
                    continue;
                }
                if (_sysConfig.SysDA.EmptyRowCopyStep && tType == DataType.Detail)
                {
                    // Moves File to this record so StepID() gives its step. A blank line goes
                    // between records of different steps, but not before the first record, because
                    // uStep starts at 0.
                    File.Seek(0, (uint)TreeGridRows[i].Index);
                    if (File.IsOK() && uStep != File.StepID())
                    {
                        if (uStep != 0)
                        {
                            szDetailPrint += "\r\n";
                        }
                        uStep = File.StepID();
                    }
                }
                for (int j = 0; j < listCol.Count; ++j)
                {
                    string szValue = string.Empty;
                    TreeCellValue tTreeCellValueTmp = new TreeCellValue();
                    tTreeCellValueTmp.Row = i;
                    tTreeCellValueTmp.Col = listCol[j].Index;
                    TreeCellValue.CellValueNeed(tTreeCellValueTmp, i, this, _sysConfig, listCol[j]);
                    // A null cell value is written as an empty cell, as in the column copy.
                    szValue = tTreeCellValueTmp.Value ?? string.Empty;
                    if (tType == DataType.Cycle)
                    {
                        szCyclePrint += szValue + "\t";
                    }
                    else if (tType == DataType.Step)
                    {
                        szStepPrint += szValue + "\t";
                    }
                    else if (tType == DataType.Detail)
                    {
                        szDetailPrint += szValue + "\t";
                    }
                }
                if (tType == DataType.Cycle)
                {
                    szCyclePrint += "\r\n";
                }
                else if (tType == DataType.Step)
                {
                    szStepPrint += "\r\n";
                }
                else if (tType == DataType.Detail)
                {
                    szDetailPrint += "\r\n";
                }
            }
            Clipboard.SetText(szCyclePrint + szStepPrint + szDetailPrint);
        }


        /// <summary>
        /// 更新进度条
        /// </summary>
        /// <param name="obj">进度值</param>
        /// <param name="obj2">进度条</param>
        public void UpdateProgress(object obj, object obj2)
        {
            // obj must hold a boxed int, because any other type throws InvalidCastException at the
            // cast. The value is stored before ResetProgress is raised, and obj2 is passed on
            // unchanged as ProgressBar.
            _progress = (int)obj;
            if (ResetProgress != null)
            {
                ResetProgress(this, new ProgressEventArgs() { CurrProgress = _progress, ProgressBar = obj2 });
            }
        }

        #endregion

        #region 枚举类



        /// <summary>
        /// 文件转换状态
        /// </summary>
        public enum SaveAsStatus
        {
            /// <summary>
            /// 待初始化
            /// </summary>
            wait,
            /// <summary>
            /// 正在运行
            /// </summary>
            running,
            /// <summary>
            /// 程序终止
            /// </summary>
            stop,
            /// <summary>
            /// 成功完成转换
            /// </summary>
            finish,
            /// <summary>
            /// 转换失败
            /// </summary>
            failed,
            /// <summary>
            /// 默认状态
            /// </summary>
            undefine
        }

        #endregion
    }
}
