/*
 * Writes one test record's data files into a shared zip stream and keeps the flat tree-grid row
 * list in step with expand and collapse actions. TreeGridRows is a flat list that stands in for a
 * tree of Cycle, Step and Data rows. A Cycle row's Index selects a CycleList entry, a Step row's
 * Index is a StepList position, and a Data row's Index is a sequence ID. Single-node handlers
 * insert rows right after the clicked row, or remove the following run of lower-level rows. Bulk
 * handlers copy the list and rebuild TreeGridRows in order. The IsExpandedByData flag marks
 * interior data rows so that collapsing can strip them and keep each step's first and last rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using IEnumerable_TreeGridRow = System.Collections.Generic.IEnumerable<BTSDALib.TreeGridRow>;
using List_TreeGridRow = System.Collections.Generic.List<BTSDALib.TreeGridRow>;
using List_CycleParam = System.Collections.Generic.List<Common.Nda.Curve.CycleParam>;
using List_StepParam = System.Collections.Generic.List<Common.Nda.Curve.StepParam>;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;
using System.Windows.Forms;
using BTSDALib.GITT;

namespace BTSDALib
{
    ///<summary>
    ///数据类，能够管理上述四个列表的变化
    ///</summary>
    public partial class BTSData : ITestInfo, IStepDownloadStepGuidFile, IProgressParent
    {
        /// <summary>
        /// 将文件存入zip。
        /// </summary>
        /// <param name="zipStream">待存档的zip</param>
        private void SaveDataFromService(ZipOutputStream zipStream, ref int nFileIndex, int nFileCount, int nMoveIndex, LoadCnd loadCnd)
        {
            // nMultiply and nBeyondWidth are passed to every ZipProgress for the main, aux, _Free
            // and DBC files; by default they are 98 and 0.
            int nMultiply = 98;
            int nBeyondWidth = 0;
            if (_chl != null)
            {
                // When _chl is set and its SvrIP differs from the fixed value compared here, the
                // pair becomes 2 and 96. Their sum is 98 either way, and the step, run-info, log
                // and ES phase below passes that sum.
                if (_chl.SvrIP != "127.0.0.1")
                {
                    nMultiply = 2;
                    nBeyondWidth = 96;
                }
            }

            // Each file is zipped in shards of 5 MiB (5,242,880 bytes).
            int nShardingBufferSize = 1024 * 1024 * 5;

            // Entry-name prefix: "data" for the record itself, and "data" plus (nMoveIndex + 1)
            // for a moved file, so nMoveIndex 0 gives "data1".
            string path = "data"; //xx.ndc路径
            NdcFile temp;
            // A negative nMoveIndex selects _ndc itself; otherwise the file is taken from
            // ListMoveNdcFile, and an index past its end returns before anything is written.
            if (nMoveIndex < 0)
            {
                temp = _ndc;
            }
            else
            {

                path = path + (nMoveIndex + 1);

                if (_ndc.ListMoveNdcFile.Count > nMoveIndex)
                {
                    temp = _ndc.ListMoveNdcFile[nMoveIndex].Item1;
                }
                else
                {
                    return;
                }
            }

            // With no main file path nothing is zipped, and the caller's nFileIndex is left as it
            // was.
            if (string.IsNullOrWhiteSpace(temp.FullFilePathMain))
            { return; }

            // Most entry names are built by replacing the main file's stem with the prefix: for
            // main "run.ndc" (stem length 3), "run_AUX_2.ndc" becomes "data_AUX_2.ndc". The search
            // patterns below only match names that start with that stem, so the Substring cut is
            // in range for them.
            int nFileNameLen = Path.GetFileNameWithoutExtension(temp.FullFilePathMain).Length;
            string strNdcFile = temp.FullFilePathMain;//main ndc

            // The main file is zipped only if it exists. nFileIndex++ hands this file the current
            // index and advances the caller's counter, because the counter is passed by ref.
            if (System.IO.File.Exists(strNdcFile))
            {
                ZipHelper.ZipFile(temp.FullFilePathMain,
                    zipStream, nShardingBufferSize,
                    path + ".ndc",
                    new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
            }
            // The aux files are chosen by version: plus versions take "_AUX_" siblings, version 5
            // and above take numbered "_*" siblings, and older versions take the aux index file
            // and the DicFullPathAux map.
            if (NdcDefine.IsPlus(temp.RealNdcVersion))
            {
                DirectoryInfo auxFolder = new DirectoryInfo(Path.GetDirectoryName(temp.FullFilePathMain));
                string formatString = Path.GetFileNameWithoutExtension(temp.FullFilePathMain) + "_AUX_*.ndc";
                FileInfo[] auxFArr = auxFolder.GetFiles(formatString);
                for (int i = 0; i < auxFArr.Length; i++)
                {
                    FileInfo auxf = auxFArr[i];
                    string fn = path + auxf.Name.Substring(nFileNameLen);
                    ZipHelper.ZipFile(auxf.FullName, zipStream, nShardingBufferSize,
                          fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
                }
            }
            else if ((int)temp.RealNdcVersion >= 5)
            {
                DirectoryInfo auxFolder = new DirectoryInfo(Path.GetDirectoryName(temp.FullFilePathMain));
                string formatString = Path.GetFileNameWithoutExtension(temp.FullFilePathMain) + "_*.ndc";
                FileInfo[] auxFArr = auxFolder.GetFiles(formatString);
                for (int i = 0; i < auxFArr.Length; i++)
                {
                    FileInfo auxf = auxFArr[i];

                    //ndc_v6_1857_20210323154900_000000001280.ndc
                    //20210323124100_0001_1.ndc
                    string fn1 = Path.GetFileNameWithoutExtension(auxf.Name);
                    // Only siblings whose text after the last underscore parses as an integer are
                    // taken. "run_0001_1" ends in "1" and is zipped; "run_Free" ends in "Free",
                    // fails the parse, and is left to the _Free block below.
                    int n1 = fn1.LastIndexOf('_');
                    string n1s = fn1.Substring(n1 + 1);
                    int num = 0;
                    if (int.TryParse(n1s, out num))
                    {
                        string fn = path + auxf.Name.Substring(nFileNameLen);
                        ZipHelper.ZipFile(auxf.FullName, zipStream, nShardingBufferSize,
                              fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
                    }
                }
            }
            else if (System.IO.File.Exists(temp.FullFilePathAuxIndex))
            {
                // In the legacy layout the aux index file is zipped with a null progress, so it
                // does not take a file index.
                string fn = path + Path.GetFileName(temp.FullFilePathAuxIndex).Substring(nFileNameLen);
                ZipHelper.ZipFile(temp.FullFilePathAuxIndex, zipStream, nShardingBufferSize,
                      fn, null);
                foreach (var pair in temp.DicFullPathAux)
                {
                    // Entries from DicFullPathAux keep their own bare file name, not the prefixed
                    // one.
                    fn = Path.GetFileName(pair.Value);
                    ZipHelper.ZipFile(pair.Value, zipStream, nShardingBufferSize,
                          fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
                }
            }

            //_free.ndc
            {
                // _Free files are searched for whatever the version is.
                DirectoryInfo auxFolder = new DirectoryInfo(Path.GetDirectoryName(temp.FullFilePathMain));
                string formatString = Path.GetFileNameWithoutExtension(temp.FullFilePathMain) + "_Free*.ndc";
                FileInfo[] auxFArr = auxFolder.GetFiles(formatString);
                for (int i = 0; i < auxFArr.Length; i++)
                {
                    FileInfo auxf = auxFArr[i];
                    string fn1 = Path.GetFileNameWithoutExtension(auxf.Name);
                    int n1 = fn1.LastIndexOf('_');
                    int num = 0;
                    // n1 + 5 skips past "_Free". "run_Free" (length 8, n1 = 3) passes the length
                    // test because nothing follows, and "run_Free2" passes because "2" parses. Any
                    // other text after "_Free" excludes the file.
                    if (fn1.Length <= n1 + 5 || int.TryParse(fn1.Substring(n1 + 5), out num))
                    {
                        string fn = path + auxf.Name.Substring(nFileNameLen);
                        ZipHelper.ZipFile(auxf.FullName, zipStream, nShardingBufferSize,
                              fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
                    }
                }
            }

            {
                DirectoryInfo auxFolder = new DirectoryInfo(Path.GetDirectoryName(temp.FullFilePathMain));
                // FullFilePathDBC is used as the search pattern inside the main file's folder, and
                // each match is zipped under the prefixed name.
                FileInfo[] auxFArr = auxFolder.GetFiles(temp.FullFilePathDBC);
                for (int i = 0; i < auxFArr.Length; i++)
                {
                    FileInfo auxf = auxFArr[i];
                    string fn = path + auxf.Name.Substring(nFileNameLen);
                    ZipHelper.ZipFile(auxf.FullName, zipStream, nShardingBufferSize,
                          fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, nMultiply, nBeyondWidth));
                }
            }

            // The second phase restarts progress. nFileCount is recounted as the number (0 to 4)
            // of existing step, log, ES and run-info files, and nFileIndex is reset to 0, which
            // also reaches the caller through ref.
            nFileCount = 0;
            nFileIndex = 0;
            int n = 1;
            if (System.IO.File.Exists(temp.FullFilePathStep)) nFileCount++;
            if (System.IO.File.Exists(temp.FullFilePathLog)) nFileCount++;
            if (System.IO.File.Exists(temp.FullFilePathEs)) nFileCount++;
            if (System.IO.File.Exists(temp.FullFilePathRunInfo)) nFileCount++;
            // Files are zipped in the order step, run info, log, ES. Each ZipProgress gets n = 1
            // and the combined width of 98 in the last two positions, in place of the separate
            // multiplier and width used above.
            if (System.IO.File.Exists(temp.FullFilePathStep))
            {
                string fn = path + Path.GetFileName(temp.FullFilePathStep).Substring(nFileNameLen);
                ZipHelper.ZipFile(temp.FullFilePathStep, zipStream, nShardingBufferSize,
                      fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, n, nMultiply + nBeyondWidth));
            }
            if (System.IO.File.Exists(temp.FullFilePathRunInfo))
            {
                string fn = path + Path.GetFileName(temp.FullFilePathRunInfo).Substring(nFileNameLen);
                ZipHelper.ZipFile(temp.FullFilePathRunInfo, zipStream, nShardingBufferSize,
                      fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, n, nMultiply + nBeyondWidth));
            }
            if (System.IO.File.Exists(temp.FullFilePathLog))
            {
                string fn = path + Path.GetFileName(temp.FullFilePathLog).Substring(nFileNameLen);
                ZipHelper.ZipFile(temp.FullFilePathLog, zipStream, nShardingBufferSize,
                      fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, n, nMultiply + nBeyondWidth));
            }
            if (System.IO.File.Exists(temp.FullFilePathEs))
            {
                string fn = path + Path.GetFileName(temp.FullFilePathEs).Substring(nFileNameLen);
                ZipHelper.ZipFile(temp.FullFilePathEs, zipStream, nShardingBufferSize,
                      fn, new ZipProgress(this, loadCnd.PrgressBar, nFileIndex++, nFileCount, n, nMultiply + nBeyondWidth));
            }

        }

        #region ====处理表格事件====

        /// <summary>
        /// Returns the step whose sequence range holds the Data row's Index. It returns null for a
        /// row index past the end, a non-Data row or an empty StepList. The first and last steps
        /// are checked directly, and IDs outside the overall range return null before the binary
        /// search runs. The search relies on StepList being ordered by ascending, non-overlapping
        /// ranges.
        /// </summary>
        public StepParam LookForUpStep(int nRowIndex)
        {
            if (nRowIndex >= TreeGridRows.Count) return null;
            if (TreeGridRows[nRowIndex].Type != DataType.Data) return null;

            if (StepList.Count <= 0) return null;

            // A Data row's Index is its sequence ID.
            uint nSeqID = (uint)TreeGridRows[nRowIndex].Index;
            if (StepList[0].StartSeqID <= nSeqID && nSeqID <= StepList[0].EndSeqID)
            {
                return StepList[0];
            }
            if (StepList[StepList.Count - 1].StartSeqID <= nSeqID && nSeqID <= StepList[StepList.Count - 1].EndSeqID)
            {
                return StepList[StepList.Count - 1];
            }

            if (nSeqID < StepList[0].StartSeqID || nSeqID > StepList[StepList.Count - 1].EndSeqID)
            {
                return null;
            }

            return LookForStep(0, StepList.Count - 1, nSeqID);
        }

        /// <summary>
        /// Recursive binary search over StepList[index1..index2] that tests only the midpoint
        /// (index1 + index2) / 2 on each call. When the midpoint equals a bound, the search ends
        /// with null. The initial index2 is never a midpoint once index2 &gt; index1 (for bounds 3
        /// and 4 the midpoint is 3). For that reason LookForUpStep tests the last step first, and
        /// OnExpandStepRange retries with both bounds at the last index.
        /// </summary>
        public StepParam LookForStep(int index1, int index2, uint nSeqID)
        {
            int index = (index1 + index2) / 2;
            if (StepList[index].StartSeqID <= nSeqID && nSeqID <= StepList[index].EndSeqID)
            {
                return StepList[index];
            }
            if (index == index1 || index == index2)
            {
                return null;
            }
            if (StepList[index].StartSeqID > nSeqID)
            {
                return LookForStep(index1, index, nSeqID);
            }
            else
            {
                return LookForStep(index, index2, nSeqID);
            }
        }

        /// <summary>
        /// Linear scan that returns the first cycle whose range contains nSeqID, or null.
        /// </summary>
        public CycleParam LookForCycle(uint nSeqID)
        {
            foreach (CycleParam entry in this.CycleList)
            {
                if (nSeqID >= entry.StartSeqID && nSeqID <= entry.EndSeqID)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Yields text only on the row that is the last data point of its step. That step needs a
        /// previous and a following entry in AllStepList, all three must share one CycleID, and
        /// IsValidStepTeam must accept their types; otherwise the result is an empty string. A
        /// StepIndex below 1 or at least AllStepList.Count - 3 is rejected, so with 10 steps only
        /// indices 1 to 6 pass.
        /// </summary>
        public string GetGittValue(int nRowIndex)
        {
            string str = string.Empty;
            StepParam stepParam = this.LookForUpStep(nRowIndex);
            if (stepParam == null) return str;

            if (TreeGridRows[nRowIndex].Index != stepParam.EndSeqID) return str;
            if (stepParam.StepIndex < 1 || stepParam.StepIndex >= AllStepList.Count - 3) return str;
            if (AllStepList[stepParam.StepIndex - 1].CycleID != AllStepList[stepParam.StepIndex].CycleID ||
                AllStepList[stepParam.StepIndex].CycleID != AllStepList[stepParam.StepIndex + 1].CycleID)
                return str;

            if (!GittParam.IsValidStepTeam(AllStepList[stepParam.StepIndex - 1].StepTypee, AllStepList[stepParam.StepIndex].StepTypee, AllStepList[stepParam.StepIndex + 1].StepTypee))
                return str;

            // The three consecutive steps, starting one before the row's step, feed GittParam
            // under the shared GittConfig condition, and LgD is returned with five decimals.
            int stepIndex = stepParam.StepIndex - 1;
            GittParam newGitt = new GittParam();
            newGitt.SetStepValue(AllStepList[stepIndex], AllStepList[stepIndex + 1], AllStepList[stepIndex + 2]);
            newGitt.MakeGitt(GittConfig.GetInstance().Condition);
            return newGitt.LgD.ToString("f5");
        }

        //在[index]后插入数据
        public void OnExpandCycleNode(int index)
        {
            // The Cycle row's Index selects a CycleList entry. DicStepList, keyed by that entry's
            // CycleID, gives the StepList position of the cycle's first step and the cycle's
            // steps. Step rows go right after the cycle row with Index equal to that position plus
            // an offset, so position 10 with three steps gives rows 10, 11 and 12.
            int insertIndex = index + 1;
            Tuple<int, List<StepParam>> tuple = this.DicStepList[this.CycleList[this.TreeGridRows[index].Index].CycleID];
            for (int i = 0; i < tuple.Item2.Count; i++)
            {
                TreeGridRow newRow = new TreeGridRow();
                newRow.Index = i + tuple.Item1;
                newRow.Type = DataType.Step;
                newRow.IsEnableExpand = true;
                newRow.IsExpand = false;
                this.TreeGridRows.Insert(insertIndex++, newRow);
            }
        }

        //收起循环节点下所有数据
        public void OnCollapseCycleNode(int index)
        {
            // Removes every following row up to the next Cycle row or the end of the list. This
            // drops the step rows and any data rows under them as one range.
            int count = 0;
            for (int i = index + 1; i < this.TreeGridRows.Count; i++)
            {
                if (this.TreeGridRows[i].Type == DataType.Cycle)
                {
                    break;
                }
                count++;
            }
            if (count > 0)
            {
                this.TreeGridRows.RemoveRange(index + 1, count);
            }
        }

        //在[index]后插入数据
        public void OnExpandStepNode(int index)
        {
            // The Step row's Index is a StepList position; an out-of-range position inserts
            // nothing.
            if (this.StepList.Count > this.TreeGridRows[index].Index)
            {
                bool isExpand = true;
                int insertIndex = index + 1;
                uint startSeqID = this.StepList[this.TreeGridRows[index].Index].StartSeqID;
                uint endSeqId = this.StepList[this.TreeGridRows[index].Index].EndSeqID;
                // Only the first and last sequence IDs get a row. For IDs 100 to 250, row 100 (the
                // only expandable one) and row 250 are inserted. A one-point step gets just the
                // start row; the IDs in between are visited but skipped.
                for (uint i = startSeqID; i <= endSeqId; i++)
                {
                    isExpand = false;
                    if (i == startSeqID || i == endSeqId)
                    {
                        TreeGridRow newRow = new TreeGridRow();
                        newRow.Index = (int)i;
                        newRow.Type = DataType.Data;
                        if (i == startSeqID)
                        {
                            newRow.IsEnableExpand = true;
                        }
                        else
                        {
                            newRow.IsEnableExpand = false;
                        }
                        newRow.IsExpand = isExpand;
                        this.TreeGridRows.Insert(insertIndex++, newRow);
                    }
                }
            }
        }

        //收起工步节点下所有数据
        public void OnCollapseStepNode(int index)
        {
            // Removes the run of Data rows right after the step row, stopping at the first row of
            // any other type.
            int count = 0;
            for (int i = index + 1; i < this.TreeGridRows.Count; i++)
            {
                if (this.TreeGridRows[i].Type != DataType.Data)
                {
                    break;
                }
                count++;
            }

            if (count > 0)
            {
                this.TreeGridRows.RemoveRange(index + 1, count);
            }
        }

        //展开Data节点下数据
        public void OnExpandDataNode(int index)
        {
            // Only the expandable row, the first data row of a step, opens. The fill starts one
            // above its sequence ID and ends one below the following Data row's ID, so rows 100
            // and 250 insert 101 to 249, which is 149 rows.
            if (!this.TreeGridRows[index].IsEnableExpand) return;

            uint startSeqID = (uint)(this.TreeGridRows[index].Index + 1);
            uint endSeqID = (uint)(this.TreeGridRows[index].Index);
            if (this.TreeGridRows.Count > (index + 1) && this.TreeGridRows[index + 1].Type == DataType.Data)
            {
                endSeqID = (uint)(this.TreeGridRows[index + 1].Index - 1);
            }
            else if (index > 0 && this.TreeGridRows[index - 1].Type == DataType.Step)
            {
                // With no Data row after it but a Step row before it, the end is the step's start
                // ID, which is this row's own ID, so the start is one above the end.
                endSeqID = this.StepList[this.TreeGridRows[index - 1].Index].StartSeqID;
            }
            else
            {
                LogFile.LogErr(string.Format("OnExpandDataNode 展开失败"));
            }

            //因为只会展开第一条，所以结束行一定是下一条或者是节点尾
            int count = (int)(endSeqID - startSeqID) + 1;
            // When the start is one above the end, the uint difference wraps to its maximum, which
            // casts to int -1; adding 1 gives 0. So that case, and the logged failure case, insert
            // nothing.
            TreeGridRow[] rowArr = new TreeGridRow[count];

            for (int i = 0; i < count; i++)
            {
                rowArr[i] = new TreeGridRow(i + (int)startSeqID, DataType.Data, true);
            }
            this.TreeGridRows.InsertRange(index + 1, rowArr);
        }

        //伸缩Data节点下数据
        public void OnCollapseDataNode(int index)
        {
            // Only the expandable row collapses. A Data row is counted only if the row after it is
            // also Data, so the run's last Data row stays. [100, 101–249, 250, Step] removes
            // 101–249 and keeps 250. The loop stops before the list's final row, so that row is
            // kept too.
            if (!this.TreeGridRows[index].IsEnableExpand) return;

            int count = 0;
            int i = index + 1;
            while (i < this.TreeGridRows.Count - 1)
            {
                if (this.TreeGridRows[i].Type != DataType.Data || this.TreeGridRows[i + 1].Type != DataType.Data)
                {
                    break;
                }
                i++;
                count++;
            }

            if (count > 0)
            {
                this.TreeGridRows.RemoveRange(index + 1, count);
            }
        }

        public void OnExpandAllCycleNode(bool isResetRowCount = true)
        {
            // Expanding all cycles is done by OnCollapseAllStepNode, which opens every closed
            // cycle to collapsed step rows and leaves step rows collapsed.
            OnCollapseAllStepNode();
        }

        public void OnCollapseAllCycleNode()
        {
            // Keeps only Cycle rows and marks them collapsed. The result replaces TreeGridRows
            // with a new list, and the list is left unchanged when it has no Cycle rows.
            List<TreeGridRow> list = this.TreeGridRows.Where(delegate (TreeGridRow table)
            {
                return table.Type == DataType.Cycle;
            }).ToList();
            if (list != null && list.Count > 0)
            {
                this.TreeGridRows = list;
                foreach (TreeGridRow row in list)
                {
                    row.IsExpand = false;
                }
            }
        }

        public void OnExpandAllStepNode()
        {
            // Rebuilds TreeGridRows in order from a copy. A closed cycle gets all its step rows,
            // marked expanded, and each is followed by its first data row and, when the step spans
            // more than one ID, its last.
            List<TreeGridRow> list = new List<TreeGridRow>();
            list.AddRange(this.TreeGridRows);
            this.TreeGridRows.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                TreeGridRow curRow = list[i];
                if (curRow.Type == DataType.Cycle)
                {
                    this.TreeGridRows.Add(curRow);
                    if (!curRow.IsExpand)
                    {
                        CycleParam cycleParam = this.CycleList[curRow.Index];
                        Tuple<int, List<StepParam>> tuple = this.DicStepList[cycleParam.CycleID];
                        for (int k = 0; k < cycleParam.ListStep.Count; k++)
                        {
                            StepParam stepParam = cycleParam.ListStep[k];
                            TreeGridRow newRow = new TreeGridRow();
                            newRow.Index = k + tuple.Item1;
                            newRow.Type = DataType.Step;
                            newRow.IsEnableExpand = true;
                            newRow.IsExpand = true;
                            this.TreeGridRows.Add(newRow);
                            newRow = new TreeGridRow();
                            newRow.Index = (int)stepParam.StartSeqID;
                            newRow.Type = DataType.Data;
                            newRow.IsEnableExpand = true;
                            newRow.IsExpand = false;
                            this.TreeGridRows.Add(newRow);
                            if (stepParam.EndSeqID > stepParam.StartSeqID)
                            {
                                newRow = new TreeGridRow();
                                newRow.Index = (int)stepParam.EndSeqID;
                                newRow.Type = DataType.Data;
                                // Here the last data row of a step under a newly opened cycle is
                                // not flagged as IsExpandedByData, like the same row added for a
                                // Step row below.
                                newRow.IsExpandedByData = false;
                                newRow.IsExpand = false;
                                this.TreeGridRows.Add(newRow);
                            }
                        }
                    }
                    curRow.IsExpand = true;
                }
                else if (curRow.Type == DataType.Step)
                {
                    this.TreeGridRows.Add(curRow);
                    // A closed Step row gets the same first and last pair. An open Step row keeps
                    // its existing data rows, which pass through the Data branch below.
                    if (!curRow.IsExpand)
                    {
                        StepParam stepParam = this.StepList[curRow.Index];
                        TreeGridRow newRow = new TreeGridRow();
                        newRow.Index = (int)stepParam.StartSeqID;
                        newRow.Type = DataType.Data;
                        newRow.IsEnableExpand = true;
                        newRow.IsExpand = false;
                        this.TreeGridRows.Add(newRow);
                        if (stepParam.EndSeqID > stepParam.StartSeqID)
                        {
                            newRow = new TreeGridRow();
                            newRow.Index = (int)stepParam.EndSeqID;
                            newRow.Type = DataType.Data;
                            newRow.IsExpandedByData = false;
                            newRow.IsExpand = false;
                            this.TreeGridRows.Add(newRow);
                        }
                    }
                    curRow.IsExpand = true;
                }
                else if (curRow.Type == DataType.Data && (curRow.IsEnableExpand || !curRow.IsExpandedByData))
                {
                    curRow.IsExpand = false;
                    this.TreeGridRows.Add(curRow);
                }
            }
        }

        public void OnCollapseAllStepNode()
        {
            // Rebuilds from a copy keeping only Cycle and Step rows. Closed cycles open into
            // collapsed step rows, open cycles keep their existing step rows, every step row is
            // marked collapsed, and every Data row is dropped.
            List<TreeGridRow> list = new List<TreeGridRow>();
            list.AddRange(this.TreeGridRows);
            this.TreeGridRows.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                TreeGridRow curRow = list[i];
                if (curRow.Type == DataType.Cycle)
                {
                    this.TreeGridRows.Add(curRow);
                    if (!curRow.IsExpand)
                    {
                        CycleParam cycleParam = this.CycleList[curRow.Index];
                        Tuple<int, List<StepParam>> tuple = this.DicStepList[cycleParam.CycleID];
                        for (int k = 0; k < cycleParam.ListStep.Count; k++)
                        {
                            StepParam stepParam = cycleParam.ListStep[k];
                            TreeGridRow newRow = new TreeGridRow();
                            newRow.Index = k + tuple.Item1;
                            newRow.Type = DataType.Step;
                            newRow.IsEnableExpand = true;
                            newRow.IsExpand = false;
                            this.TreeGridRows.Add(newRow);
                        }
                    }
                    curRow.IsExpand = true;
                }
                else if (curRow.Type == DataType.Step)
                {
                    curRow.IsExpand = false;
                    this.TreeGridRows.Add(curRow);
                }
            }
        }

        public void OnExpandAllDataNode()
        {
            // Rebuilds from a copy, re-adding each row, while closed cycles and closed steps
            // receive a row for every sequence ID. In each generated run the first row is
            // expandable and expanded, interior rows carry IsExpandedByData, and the last row has
            // neither. That lets the collapse handlers restore the first and last pair.
            List<TreeGridRow> list = new List<TreeGridRow>();
            list.AddRange(this.TreeGridRows);
            this.TreeGridRows.Clear();
            // Holds the step of the latest Step row met in the copy; only the Step branch updates
            // it.
            StepParam preStepParam = null;
            for (int i = 0; i < list.Count; i++)
            {
                TreeGridRow curRow = list[i];
                this.TreeGridRows.Add(curRow);
                if (curRow.Type == DataType.Cycle && !curRow.IsExpand)
                {
                    CycleParam cycleParam = this.CycleList[curRow.Index];
                    Tuple<int, List<StepParam>> tuple = this.DicStepList[cycleParam.CycleID];
                    for (int k = 0; k < cycleParam.ListStep.Count; k++)
                    {
                        StepParam stepParam = cycleParam.ListStep[k];
                        TreeGridRow newRow = new TreeGridRow();
                        newRow.Index = k + tuple.Item1;
                        newRow.Type = DataType.Step;
                        newRow.IsEnableExpand = true;
                        newRow.IsExpand = true;
                        this.TreeGridRows.Add(newRow);
                        for (uint m = stepParam.StartSeqID; m <= stepParam.EndSeqID; m++)
                        {
                            newRow = new TreeGridRow();
                            newRow.Index = (int)m;
                            newRow.Type = DataType.Data;
                            if (m == stepParam.StartSeqID)
                            {
                                newRow.IsEnableExpand = true;
                                newRow.IsExpand = true;
                            }
                            if (m != stepParam.StartSeqID && m != stepParam.EndSeqID)
                            {
                                newRow.IsExpandedByData = true;
                            }
                            this.TreeGridRows.Add(newRow);
                        }
                    }
                    curRow.IsExpand = true;
                }
                else if (curRow.Type == DataType.Step)
                {
                    StepParam stepParam = this.StepList[curRow.Index];
                    if (!curRow.IsExpand)
                    {
                        for (uint j = stepParam.StartSeqID; j <= stepParam.EndSeqID; j++)
                        {
                            TreeGridRow newRow = new TreeGridRow();
                            newRow.Index = (int)j;
                            newRow.Type = DataType.Data;
                            if (j == stepParam.StartSeqID)
                            {
                                newRow.IsEnableExpand = true;
                                newRow.IsExpand = true;
                            }
                            if (j != stepParam.StartSeqID && j != stepParam.EndSeqID)
                            {
                                newRow.IsExpandedByData = true;
                            }
                            this.TreeGridRows.Add(newRow);
                        }
                        curRow.IsExpand = true;
                    }
                    preStepParam = stepParam;
                }
                else if (curRow.Type == DataType.Data && curRow.IsEnableExpand && !curRow.IsExpand)
                {
                    // For a collapsed expandable Data row, the fill runs from its ID plus one up
                    // to, but not including, the next Data row's Index. If no Data row follows,
                    // the limit is preStepParam.EndSeqID, and with no step seen it is 0, which
                    // adds nothing. Row 100 followed by row 250 adds 101 to 249.
                    uint nextSeqID = 0U;
                    if (preStepParam != null)
                    {
                        nextSeqID = preStepParam.EndSeqID;
                    }
                    if (i < list.Count - 1)
                    {
                        TreeGridRow nextRow = list[i + 1];
                        if (nextRow.Type == DataType.Data)
                        {
                            nextSeqID = (uint)nextRow.Index;
                        }
                    }
                    for (uint j = (uint)(curRow.Index + 1); j < nextSeqID; j++)
                    {
                        TreeGridRow newRow = new TreeGridRow();
                        newRow.Index = (int)j;
                        newRow.Type = DataType.Data;
                        newRow.IsExpandedByData = true;
                        this.TreeGridRows.Add(newRow);
                    }
                    curRow.IsExpand = true;
                }
            }
        }

        public void OnCollapseAllDataNode()
        {
            // Drops IsExpandedByData rows, unless that would leave the list empty, then marks
            // every expandable Data row collapsed. Each step's first and last rows remain.
            List<TreeGridRow> list = this.TreeGridRows.Where(delegate (TreeGridRow table)
            {
                return !table.IsExpandedByData;
            }).ToList();
            if (list != null && list.Count > 0)
            {
                this.TreeGridRows = list;
            }
            list = this.TreeGridRows.Where(delegate (TreeGridRow table)
            {
                return table.Type == DataType.Data && table.IsEnableExpand;
            }).ToList();
            if (list != null)
            {
                foreach (TreeGridRow row in list)
                {
                    row.IsExpand = false;
                }
            }
        }

        public void OnExpandCycleRange(List_TreeGridRow listRows, ExpandParam expandParam)
        {
            // Appends every row of listRows to TreeGridRows in order; listRows must be a separate
            // list, because TreeGridRows grows inside the loop. A closed cycle whose CycleID is in
            // ListCycle is followed by its collapsed step rows and marked expanded; every other
            // row is copied as is.
            List<int> listCycleID = expandParam.ListCycle;
            for (int i = 0; i < listRows.Count; i++)
            {
                TreeGridRow curRow = listRows[i];
                if (curRow.Type == DataType.Cycle)
                {
                    this.TreeGridRows.Add(curRow);
                    if (!curRow.IsExpand)
                    {
                        CycleParam cycleParam = this.CycleList[curRow.Index];
                        if (listCycleID.Contains((int)cycleParam.CycleID))
                        {
                            Tuple<int, List<StepParam>> tuple = this.DicStepList[cycleParam.CycleID];
                            for (int k = 0; k < cycleParam.ListStep.Count; k++)
                            {
                                TreeGridRow newRow = new TreeGridRow();
                                newRow.Index = k + tuple.Item1;
                                newRow.Type = DataType.Step;
                                newRow.IsEnableExpand = true;
                                newRow.IsExpand = false;
                                this.TreeGridRows.Add(newRow);
                            }
                            curRow.IsExpand = true;
                        }
                    }
                }
                else
                {
                    this.TreeGridRows.Add(curRow);
                }
            }
        }

        public void OnExpandStepRange(List_TreeGridRow listRows, ExpandParam expandParam)
        {
            // Same walk as OnExpandCycleRange, but it also opens steps. A step qualifies when its
            // StepID is in ListStepID; an existing Step row also needs its CycleID in ListCycle. A
            // qualifying step gets a row per sequence ID with the same flags as
            // OnExpandAllDataNode.
            List<int> listCycleID = expandParam.ListCycle;
            for (int i = 0; i < listRows.Count; i++)
            {
                TreeGridRow curRow = listRows[i];
                this.TreeGridRows.Add(curRow);
                if (curRow.Type == DataType.Cycle)
                {
                    if (!curRow.IsExpand)
                    {
                        CycleParam cycleParam = this.CycleList[curRow.Index];
                        if (listCycleID.Contains((int)cycleParam.CycleID))
                        {
                            Tuple<int, List<StepParam>> tuple = this.DicStepList[cycleParam.CycleID];
                            for (int k = 0; k < cycleParam.ListStep.Count; k++)
                            {
                                TreeGridRow newRow = new TreeGridRow();
                                newRow.Index = k + tuple.Item1;
                                newRow.Type = DataType.Step;
                                newRow.IsEnableExpand = true;
                                newRow.IsExpand = false;
                                this.TreeGridRows.Add(newRow);
                                // The step is read from StepList at the new row's Index, the
                                // position derived from the DicStepList tuple.
                                StepParam stepParam = this.StepList[newRow.Index];
                                if (expandParam.ListStepID.Contains((int)stepParam.StepID))
                                {
                                    newRow.IsExpand = true;
                                    for (uint j = stepParam.StartSeqID; j <= stepParam.EndSeqID; j++)
                                    {
                                        TreeGridRow row = new TreeGridRow();
                                        row.Index = (int)j;
                                        row.Type = DataType.Data;
                                        if (j == stepParam.StartSeqID)
                                        {
                                            row.IsEnableExpand = true;
                                            row.IsExpand = true;
                                        }
                                        if (j != stepParam.StartSeqID && j != stepParam.EndSeqID)
                                        {
                                            row.IsExpandedByData = true;
                                        }
                                        this.TreeGridRows.Add(row);
                                    }
                                }
                            }
                            curRow.IsExpand = true;
                        }
                    }
                }
                else if (curRow.Type == DataType.Step)
                {
                    if (!curRow.IsExpand)
                    {
                        StepParam stepParam = this.StepList[curRow.Index];
                        if (listCycleID.Contains((int)stepParam.CycleID) && expandParam.ListStepID.Contains((int)stepParam.StepID))
                        {
                            curRow.IsExpand = true;
                            for (uint j = stepParam.StartSeqID; j <= stepParam.EndSeqID; j++)
                            {
                                TreeGridRow row = new TreeGridRow();
                                row.Index = (int)j;
                                row.Type = DataType.Data;
                                if (j == stepParam.StartSeqID)
                                {
                                    row.IsEnableExpand = true;
                                    row.IsExpand = true;
                                }
                                if (j != stepParam.StartSeqID && j != stepParam.EndSeqID)
                                {
                                    row.IsExpandedByData = true;
                                }
                                this.TreeGridRows.Add(row);
                            }
                        }
                    }
                }
                else if (curRow.IsEnableExpand && !curRow.IsExpand)
                {
                    // The first call to LookForStep never tests the last step, so the retry with
                    // both bounds at the last index covers it.
                    StepParam stepParam = this.LookForStep(0, this.StepList.Count - 1, (uint)curRow.Index) ?? this.LookForStep(this.StepList.Count - 1, this.StepList.Count - 1, (uint)curRow.Index);
                    if (stepParam != null && listCycleID.Contains((int)stepParam.CycleID) && expandParam.ListStepID.Contains((int)stepParam.StepID))
                    {
                        // The step's start and end rows already exist, so only interior IDs are
                        // added: a step spanning 100 to 250 adds 101 to 249.
                        for (uint j = stepParam.StartSeqID + 1U; j < stepParam.EndSeqID; j++)
                        {
                            TreeGridRow newRow = new TreeGridRow((int)j, DataType.Data, true);
                            this.TreeGridRows.Add(newRow);
                        }
                        curRow.IsExpand = true;
                    }
                }
            }
        }

        public void OnFoldCycleRange(List_TreeGridRow listRows, ExpandParam expandParam)
        {
            // flag is true while rows belong to a cycle being folded. Every Cycle row is kept. An
            // open cycle listed in ListCycle is marked collapsed, and the non-cycle rows after it
            // are skipped until the next Cycle row; all other rows are copied.
            bool flag = false;
            List<int> listCycleID = expandParam.ListCycle;
            for (int i = 0; i < listRows.Count; i++)
            {
                TreeGridRow curRow = listRows[i];
                if (curRow.Type == DataType.Cycle)
                {
                    this.TreeGridRows.Add(curRow);
                    if (curRow.IsExpand)
                    {
                        CycleParam cycleParam = this.CycleList[curRow.Index];
                        if (listCycleID.Contains((int)cycleParam.CycleID))
                        {
                            flag = true;
                            curRow.IsExpand = false;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
                else if (!flag)
                {
                    this.TreeGridRows.Add(curRow);
                }
            }
        }
        #endregion
    }
}
