/*
 * Loads cycle, step and curve data from nda and ndf test files into this object's shared lists,
 * and writes the loaded test out again either as a generated report or as a saved copy.
 * RunOpenNdaThread and RunOpenNdfThread compute cycle statistics, cache them in _allCycleList and
 * _allStepList, and select the cycles to show into _cycleList. They then read detail curves for
 * the sequence range of those cycles and rebuild the per-cycle step index. StartExportThread and
 * StartSaveAsThrad each run their work on a background thread. Both thread bodies report through
 * ResetStatus and SaveAsFinished in a finally block, delete a partly written target when they did
 * not finish, and close the source file when _saveAsPath is set.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using System.IO;

using Common;
using Common.Nda;
using Common.Ndc;
using Common.Ndf;
using CommonCtrl;
using static Common.Nda.Curve;
using static Common.SystemDA;
using System.Drawing;
using BTSDALib.Export;
using ICSharpCode.SharpZipLib.Zip;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;
using ZipInputStream = ICSharpCode.SharpZipLib.Zip.ZipInputStream;
using System.Linq;
using static Common.Step;
using System.Linq.Expressions;

namespace BTSDALib
{
    public partial class BTSData : ITestInfo, Common.IStepDownloadStepGuidFile, IProgressParent
    {
        /// <summary>
        /// Fills listCurveData for the cycles chosen by cycleRange and refreshes _cycleList,
        /// _stepList and _dicStepList. With bReload false and a file already open, the cached cycle
        /// statistics are reused and only the selection and curves are rebuilt. Errors raised by
        /// OpenNdaFile reach the caller as exceptions.
        /// </summary>
        private bool RunOpenNdaThread(bool bReload, ref List<CurveDatas> listCurveData, CycleRangeParam cycleRange)
        {
            if (bReload || ((_nda == null)))
            {
                this.CloseFile();

                _nda = OpenNdaFile(_filePathName);
                if (_nda == null)
                {
                    return false;
                }
            }

            using (new FuncTime($"加载数据{FileName()}"))
            {
                // nda文件数据
                listCurveData = new List<CurveDatas>();
                // loopList receives the cycle-level curves, which GetCurveData and
                // GetCycleCurveData both write into. It is appended to listCurveData only after
                // the detail data are loaded, so those curves come last.
                List<CurveDatas> loopList = new List<CurveDatas>();

                #region 参数信息
                NdcFile.CycleStatisticsCnd cycleStatisticsCnd = new NdcFile.CycleStatisticsCnd();
                GetCurveData(listCurveData, loopList, _sysConfig.SysDA.ListCurve);
                // The Focus-axis curve is inserted at index 0, ahead of every curve GetCurveData
                // added.
                CurveDatas focusData = new CurveDatas(new CurveLineParam() { AxisType = AxisType.Focus });
                listCurveData.Insert(0, focusData);
                #endregion

                #region 循环统计
                using (new FuncTime("CycleStatistics"))
                {
                    // The statistics condition combines the configured cycle mode for this
                    // channel, the step data and, when a channel is known, its voltage and
                    // parallel charge ranges. Aux is off for this pass.
                    cycleStatisticsCnd.CycleMode = _sysConfig.SysDA.GetCycleMode(GetChl(), GetNdaxConfig());
                    cycleStatisticsCnd.Aux = false;
                    cycleStatisticsCnd.SysDa = _sysConfig.SysDA;
                    cycleStatisticsCnd.Step = GetStep();

                    var chl = this.GetChl();
                    if (chl != null)
                    {
                        cycleStatisticsCnd.VoltRange = chl.VoltRange;
                        cycleStatisticsCnd.CurrRange = chl.ChgParalRange;
                    }

                    // Cycle statistics are recomputed only on reload or when no cycles are cached;
                    // otherwise _allCycleList from an earlier load is reused and _allStepList
                    // stays as it was.
                    if (bReload || _allCycleList.Count <= 0)
                    {
                        using (new FuncTime("获取工步信息"))
                        {
                            var list = _nda.CycleStatisticsEx(cycleStatisticsCnd);
                            _allCycleList = list;

                            _allStepList.Clear();
                            // _allStepList is the flat concatenation of every cycle's steps, in
                            // cycle order.
                            foreach (var item in _allCycleList)
                            {
                                _allStepList.AddRange(item.ListStep);
                            }
                        }
                    }

                    if (_allCycleList.Count > 0)
                    {
                        int listIndex = 0;
                        // ListRange holds Points whose X and Y are the first and last cycle
                        // numbers, one-based and inclusive. Example: with 3 cycles and a range
                        // (2,4), i runs 2 to 4, cycles 2 and 3 (indices 1 and 2) are added, and 4
                        // is skipped because it exceeds the count.
                        if (cycleRange.ListRange.Count > 0)
                        {
                            _cycleList.Clear();

                            foreach (Point cycle in cycleRange.ListRange)
                            {
                                for (int i = cycle.X; i <= cycle.Y; i++)
                                {
                                    if (_allCycleList.Count >= i)
                                    {
                                        _cycleList.Add(_allCycleList[i - 1]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without reload, the caller's Min..Max range, one-based and
                            // inclusive, selects the cycles. Example: Min 3 and Max 5 give
                            // GetRange(2, 3), which is cycles 3 to 5. listIndex is kept for the
                            // cycle-curve call below.
                            if (!bReload)
                            {
                                listIndex = (int)cycleRange.Min - 1;
                                int listCount = (int)(cycleRange.Max - cycleRange.Min) + 1;
                                _cycleList = _allCycleList.GetRange(listIndex, listCount);
                            }
                            else if (_sysConfig.SysDA.DisplayCycleCount > 0 && _sysConfig.SysDA.DisplayCycleCount < _allCycleList.Count)
                            {
                                // 只显示最后n个
                                listIndex = _allCycleList.Count - _sysConfig.SysDA.DisplayCycleCount;
                                // Example: 10 cycles with DisplayCycleCount 3 give listIndex 7 and
                                // select cycles 8 to 10.
                                _cycleList = _allCycleList.GetRange(listIndex, _sysConfig.SysDA.DisplayCycleCount);
                            }
                            else
                            {
                                // All cycles are shown when reloading with DisplayCycleCount zero,
                                // or with a value not smaller than the cycle count. listIndex
                                // stays 0, matching the first of them.
                                _cycleList.Clear();
                                _cycleList.AddRange(_allCycleList);
                            }
                        }

                        #region 获取详细曲线数据
                        // 不同的循环
                        if (cycleRange.ListRange.Count > 0)
                        {
                            // Each range is read with its own GetCurveDetailDataEx call into the
                            // same listCurveData. A range whose first cycle lies past the cycle
                            // count is skipped.
                            foreach (Point cycle in cycleRange.ListRange)
                            {
                                if (cycle.X <= _allCycleList.Count)
                                {
                                    int firstCycleIndex = cycle.X - 1;
                                    int lastCycleIndex = cycle.Y - 1;
                                    // A last cycle beyond the count is clamped to the final cycle,
                                    // so a range (2, 99) over 5 cycles reads cycles 2 to 5.
                                    if (lastCycleIndex >= _allCycleList.Count)
                                    {
                                        lastCycleIndex = _allCycleList.Count - 1;
                                    }
                                    uint dataSeqId = _allCycleList[firstCycleIndex].StartSeqID;
                                    // The count spans sequence IDs from the first cycle's start to
                                    // the last cycle's end, both included. Example: StartSeqID 100
                                    // and EndSeqID 250 give 151 records.
                                    uint dataCount = _allCycleList[lastCycleIndex].EndSeqID - dataSeqId + 1;
                                    // maxTime is the LastStepTotalTime of the first step of the
                                    // first cycle in the range, cast to ulong.
                                    ulong maxTime = (ulong)_allCycleList[firstCycleIndex].ListStep[0].LastStepTotalTime;
                                    using (new FuncTime("获取曲线数据"))
                                    {
                                        _nda.GetCurveDetailDataEx(listCurveData, dataSeqId, dataCount, maxTime);
                                    }

                                    using (new FuncTime("获取循环层曲线数据"))
                                    {
                                        // 均值已在获取时算出，此处增加Aux,dvdq,dqdv数据
                                        CycleParam.GetCycleCurveData(_nda, GetChl(), cycleStatisticsCnd, _allCycleList, firstCycleIndex, lastCycleIndex - firstCycleIndex + 1, loopList);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 统一获取当前循环的所有详细数据
                            uint dataSeqId = this._cycleList[0].StartSeqID;
                            // In this branch _cycleList is one contiguous run of cycles, so a
                            // single read from the first cycle's StartSeqID to the last cycle's
                            // EndSeqID covers all of it.
                            uint dataCount = _cycleList[_cycleList.Count - 1].EndSeqID - dataSeqId + 1;
                            ulong maxTime = (ulong)_cycleList[0].ListStep[0].LastStepTotalTime;
                            using (new FuncTime("获取曲线数据"))
                            {
                                _nda.GetCurveDetailDataEx(listCurveData, dataSeqId, dataCount, maxTime);
                            }

                            // listIndex is the offset of _cycleList[0] within _allCycleList, so
                            // GetCycleCurveData reads the same cycles that were selected above.
                            using (new FuncTime("获取循环层曲线数据"))
                            {
                                // 均值已在获取时算出，此处增加Aux,dvdq,dqdv数据
                                CycleParam.GetCycleCurveData(_nda, GetChl(), cycleStatisticsCnd, _allCycleList, listIndex, _cycleList.Count, loopList);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // 当前循环的工步数据
                        _cycleList.Clear();
                        // _allCycleList is empty in this branch, so _cycleList ends up empty and
                        // no curves are read.
                        _cycleList.AddRange(_allCycleList);
                    }

                    // Cycle-level curves are placed after the Focus curve and the detail curves.
                    listCurveData.AddRange(loopList);
                }
                #endregion

                #region 工步统计
                using (new FuncTime("StepStatistics"))
                {
                    // The step tables are rebuilt from scratch out of _cycleList, so they describe
                    // only the selected cycles.
                    _listStepDataSplit.Clear();
                    _stepList.Clear();
                    _dicStepList.Clear();
                    foreach (CycleParam cycle in _cycleList)
                    {
                        // _dicStepList maps a cycle ID to the offset of that cycle's first step in
                        // _stepList, together with its step list. Example: cycles with 3 and 2
                        // steps get offsets 0 and 3, and _stepList holds 5 steps.
                        _dicStepList[cycle.CycleID] = new Tuple<int, List<StepParam>>(_stepList.Count, cycle.ListStep);
                        _stepList.AddRange(cycle.ListStep);
                    }
                }
                #endregion 工步统计
            }

            return true;
        }

        /// <summary>
        /// Opens the file and then reads its header. A failure in either step throws an Exception
        /// carrying the file object's ErrCode, so the method either returns a non-null NdaFile or
        /// throws.
        /// </summary>
        public static NdaFile OpenNdaFile(string strPath)
        {
            NdaFile ndaFile = new NdaFile();
            ndaFile.FilePath = strPath;
            if (!ndaFile.OpenFile(true))
            {
                throw new Exception(ndaFile.ErrCode);
            }

            if (!ndaFile.ReadHead())
            {
                throw new Exception(ndaFile.ErrCode);
            }

            return ndaFile;
        }

        /// <summary>
        /// Runs the same loading sequence as RunOpenNdaThread against _ndf instead of _nda: it
        /// caches cycle statistics, selects cycles, reads detail and cycle curves, and rebuilds the
        /// step tables.
        /// </summary>
        private bool RunOpenNdfThread(bool bReload, ref List<CurveDatas> listCurveData, CycleRangeParam cycleRange)
        {
            if (bReload || ((_ndf == null)))
            {
                this.CloseFile();

                _ndf = OpenNdfFile(_filePathName);
                if (_ndf == null)
                {
                    return false;
                }
            }

            using (new FuncTime($"加载数据{FileName()}"))
            {
                // ndf文件数据
                listCurveData = new List<CurveDatas>();
                List<CurveDatas> loopList = new List<CurveDatas>();

                #region 参数信息
                var cycleStatisticsCnd = new NdcFile.CycleStatisticsCnd();
                GetCurveData(listCurveData, loopList, _sysConfig.SysDA.ListCurve);
                CurveDatas focusData = new CurveDatas(new CurveLineParam() { AxisType = AxisType.Focus });
                listCurveData.Insert(0, focusData);
                #endregion

                #region 循环统计
                using (new FuncTime("CycleStatistics"))
                {
                    cycleStatisticsCnd.CycleMode = _sysConfig.SysDA.GetCycleMode(GetChl(), GetNdaxConfig());
                    cycleStatisticsCnd.Aux = false;
                    cycleStatisticsCnd.SysDa = _sysConfig.SysDA;
                    cycleStatisticsCnd.Step = GetStep();

                    var chl = this.GetChl();
                    if (chl != null)
                    {
                        cycleStatisticsCnd.VoltRange = chl.VoltRange;
                        cycleStatisticsCnd.CurrRange = chl.ChgParalRange;
                    }

                    // As in the nda loader, the ndf cycle statistics are recomputed only on reload
                    // or when no cycles are cached.
                    if (bReload || _allCycleList.Count <= 0)
                    {
                        using (new FuncTime("获取工步信息"))
                        {
                            var list = _ndf.CycleStatisticsEx(cycleStatisticsCnd);
                            _allCycleList = list;

                            _allStepList.Clear();
                            foreach (var item in _allCycleList)
                            {
                                _allStepList.AddRange(item.ListStep);
                            }
                        }
                    }

                    if (_allCycleList.Count > 0)
                    {
                        int listIndex = 0;
                        if (cycleRange.ListRange.Count > 0)
                        {
                            _cycleList.Clear();

                            foreach (Point cycle in cycleRange.ListRange)
                            {
                                // Ranges are one-based and inclusive; cycles past the end of
                                // _allCycleList are skipped.
                                for (int i = cycle.X; i <= cycle.Y; i++)
                                {
                                    if (_allCycleList.Count >= i)
                                    {
                                        _cycleList.Add(_allCycleList[i - 1]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!bReload)
                            {
                                // Example: Min 1 and Max 4 give GetRange(0, 4), which is cycles 1
                                // to 4.
                                listIndex = (int)cycleRange.Min - 1;
                                int listCount = (int)(cycleRange.Max - cycleRange.Min) + 1;
                                _cycleList = _allCycleList.GetRange(listIndex, listCount);
                            }
                            else if (_sysConfig.SysDA.DisplayCycleCount > 0 && _sysConfig.SysDA.DisplayCycleCount < _allCycleList.Count)
                            {
                                // 只显示最后n个
                                listIndex = _allCycleList.Count - _sysConfig.SysDA.DisplayCycleCount;
                                _cycleList = _allCycleList.GetRange(listIndex, _sysConfig.SysDA.DisplayCycleCount);
                            }
                            else
                            {
                                _cycleList.Clear();
                                _cycleList.AddRange(_allCycleList);
                            }
                        }

                        #region 获取详细曲线数据
                        // 不同的循环
                        if (cycleRange.ListRange.Count > 0)
                        {
                            foreach (Point cycle in cycleRange.ListRange)
                            {
                                if (cycle.X <= _allCycleList.Count)
                                {
                                    int firstCycleIndex = cycle.X - 1;
                                    int lastCycleIndex = cycle.Y - 1;
                                    if (lastCycleIndex >= _allCycleList.Count)
                                    {
                                        // Clamping lets a range that ends past the last cycle read
                                        // up to the final cycle.
                                        lastCycleIndex = _allCycleList.Count - 1;
                                    }
                                    uint dataSeqId = _allCycleList[firstCycleIndex].StartSeqID;
                                    // Number of records from the first cycle's start sequence ID
                                    // through the last cycle's end ID, both included.
                                    uint dataCount = _allCycleList[lastCycleIndex].EndSeqID - dataSeqId + 1;
                                    ulong maxTime = (ulong)_allCycleList[firstCycleIndex].ListStep[0].LastStepTotalTime;
                                    using (new FuncTime("获取曲线数据"))
                                    {
                                        _ndf.GetCurveDetailDataEx(listCurveData, dataSeqId, dataCount, maxTime);
                                    }

                                    using (new FuncTime("获取循环层曲线数据"))
                                    {
                                        // 均值已在获取时算出，此处增加Aux,dvdq,dqdv数据
                                        CycleParam.GetCycleCurveData(_ndf, GetChl(), cycleStatisticsCnd, _allCycleList, firstCycleIndex, lastCycleIndex - firstCycleIndex + 1, loopList);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 统一获取当前循环的所有详细数据
                            uint dataSeqId = this._cycleList[0].StartSeqID;
                            uint dataCount = _cycleList[_cycleList.Count - 1].EndSeqID - dataSeqId + 1;
                            ulong maxTime = (ulong)_cycleList[0].ListStep[0].LastStepTotalTime;
                            using (new FuncTime("获取曲线数据"))
                            {
                                _ndf.GetCurveDetailDataEx(listCurveData, dataSeqId, dataCount, maxTime);
                            }

                            // listIndex points at the first selected cycle, so cycle-level curves
                            // cover exactly _cycleList.
                            using (new FuncTime("获取循环层曲线数据"))
                            {
                                // 均值已在获取时算出，此处增加Aux,dvdq,dqdv数据
                                CycleParam.GetCycleCurveData(_ndf, GetChl(), cycleStatisticsCnd, _allCycleList, listIndex, _cycleList.Count, loopList);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // 当前循环的工步数据
                        _cycleList.Clear();
                        _cycleList.AddRange(_allCycleList);
                    }

                    listCurveData.AddRange(loopList);
                }
                #endregion

                #region 工步统计
                using (new FuncTime("StepStatistics"))
                {
                    _listStepDataSplit.Clear();
                    _stepList.Clear();
                    _dicStepList.Clear();
                    foreach (CycleParam cycle in _cycleList)
                    {
                        // The offset in _stepList where this cycle's steps start, paired with
                        // those steps.
                        _dicStepList[cycle.CycleID] = new Tuple<int, List<StepParam>>(_stepList.Count, cycle.ListStep);
                        _stepList.AddRange(cycle.ListStep);
                    }
                }
                #endregion 工步统计
            }

            return true;
        }

        /// <summary>
        /// Opens the ndf file at strPath. A failed OpenFile throws an Exception with ErrCode;
        /// otherwise the opened object is returned. Unlike OpenNdaFile, no separate header read is
        /// called here.
        /// </summary>
        public static NdfFile OpenNdfFile(string strPath)
        {
            NdfFile ndFile = new NdfFile();
            if (!ndFile.OpenFile(strPath))
            {
                throw new Exception(ndFile.ErrCode);
            }

            return ndFile;
        }


        #region 自定义导出winfoxpro格式报表
        /// <summary>
        /// 开始报表导出线程
        /// </summary>
        public void StartExportThread()
        {
            // Progress is reset and listeners are notified before the thread starts.
            _progress = 0;
            if (this.ResetProgress != null)
            {
                this.ResetProgress(this, new ProgressEventArgs());
            }

            // The thread runs in the background, so it does not keep the process alive on exit. It
            // is held only in this local variable, separate from the _threadSaveAs field that
            // StopSaveAs checks.
            Thread _threadSaveAs = new Thread(new ParameterizedThreadStart(RunExportThread));
            _threadSaveAs.IsBackground = true;

            // RunExportThread receives a newly constructed LoadCnd, so an nda load there uses that
            // object's CycleRange.
            LoadCnd loadCnd = new LoadCnd();
            _threadSaveAs.Start(loadCnd);
        }

        /// <summary>
        /// Runs one report export to _saveAsPath. It loads the source when no File object exists,
        /// skips the export when no data lie past ExportMinSeqID, builds the report writer for the
        /// chosen ExportType and, when configured, writes an extra Jm report.
        /// </summary>
        private void RunExportThread(object objLoadCnd)
        {
            this._saveAsStatus = SaveAsStatus.running;
            if (this.ResetStatus != null)
            {
                this.ResetStatus(this, new EventArgs());
            }

            bool bSave = false;
            bool bFinish = false;
            // fileName is the export target. It is used for the in-use check and for deleting a
            // partial result in the finally block.
            string fileName = _saveAsPath;
            try
            {
                LoadCnd loadCnd = (LoadCnd)objLoadCnd;

                // If the target file is locked, the export ends with an error code. The finally
                // block still reports the finish status and closes the source file.
                if (ValueValidate.IsFileUsed(fileName))
                {
                    _saveAsErrCode = string.Format("文件{0}已经被打开，无法访问", fileName);
                    LogFile.LogErr(_saveAsErrCode);
                    return;
                }

                // A missing File triggers a load: nda sources go through RunOpenNdaThread without
                // reload, and every other type goes through OpenNdcFile.
                if (this.File == null)
                {
                    if (_openFileType == OpenFileType.nda)
                    {
                        List<CurveDatas> listCurvesData = null;
                        if (!RunOpenNdaThread(false, ref listCurvesData, loadCnd.CycleRange))
                        {
                            throw new Exception(string.Format(Common.Resource.Resource1.loadFileFailed, FileName()));
                        }
                    }
                    else
                    {
                        if (!this.OpenNdcFile(false, loadCnd.PrgressBar))
                        {
                            throw new Exception(string.Format(Common.Resource.Resource1.loadFileFailed, FileName()));
                        }
                    }
                }

                if (this.DownloadNdcSuccess != null)
                {
                    this.DownloadNdcSuccess(this, new EventArgs());
                }

                // DataCount(0, 0) supplies the current maximum sequence ID. If it is not above
                // ExportMinSeqID there is nothing new, and bFinish is set so the finally block
                // does not delete the target. Example: ExportMinSeqID 500 with MaxSeqID 500 skips
                // the export.
                this.MaxSeqID = this.File.DataCount(0, 0);
                if (MaxSeqID <= ExportMinSeqID)
                {
                    LogFile.LogHit($"导出最小数据序号为{ExportMinSeqID},当前最大数据序号为{MaxSeqID}，无新数据产生，不执行导出操作");
                    bFinish = true;
                    return;
                }

                // From here on a failure deletes the target file, because bSave marks that writing
                // may have begun.
                bSave = true;
                string productInfo = String.Format("BTSDALib {0}({1})(R3)",
                    _ProductVersion,
                    "2023.10.31");

                this._saveAsErrCode = string.Empty;
                ReportBase report = null;

                var exportType = this.ExportType;
                bool isSaveAsJmReport = false;

                // ExportType.Default defers to the configured ReportType.
                if (exportType == ExportType.Default)
                {
                    exportType = _sysConfig.sysSet.ReportType;
                }

                if (_sysConfig.sysSet.SaveAsJmReport)
                {
                    isSaveAsJmReport = true;
                }

                // Custom and Normal choose a CSV or Excel writer by SaveAsCsv. CustomFromat,
                // Simple, Jm and Cycle each have one writer, and any other value falls to
                // ExportLayerExcel.
                if (exportType == ExportType.Custom)
                {
                    if (SaveAsCsv)
                    {
                        report = new ExportCustomCsv();
                    }
                    else
                    {
                        report = new ExportCustomExcel(this._sysConfig);
                    }
                }
                else if (exportType == ExportType.Normal)
                {
                    if (SaveAsCsv)
                    {
                        report = new ExportGeneralCsv();
                    }
                    else
                    {
                        report = new ExportGeneralExcel();
                    }
                }
                else if (exportType == ExportType.CustomFromat)
                {
                    report = new ExportFromatinExcel();
                }
                else if (exportType == ExportType.Simple)
                {
                    report = new ExportSimExcel();
                }
                else if (exportType == ExportType.Jm)
                {
                    report = new ExportJM();
                }
                else if (exportType == ExportType.Cycle)
                {
                    report = new ExportCycleExcel();
                }
                else
                {
                    report = new ExportLayerExcel();
                }

                if (exportType == ExportType.Jm)
                {
                    // For Jm, the generated name is appended directly to _saveAsPath, so
                    // _saveAsPath acts as a prefix here rather than the full file path.
                    report.ReportPath = _saveAsPath + this.GetJmReportFileName();
                }
                else
                {
                    report.ReportPath = _saveAsPath;
                }
                report.CustomReport = this.CustomReport;
                report.ExportAux = this.ExportAux;
                report.ExportMainAuxMerge = this.ExportMainAuxMerge;
                // The main report receives an ExportProgress, and its ErrCode becomes the export
                // error code.
                report.Run(this._sysConfig, this.File, productInfo, this, new ExportProgress(this, 0, 1, 100));
                _saveAsErrCode = report.ErrCode;

                // With SaveAsJmReport set, a Jm report is also written into the directory of
                // _saveAsPath. It gets no progress object, and its ErrCode is not recorded.
                if (isSaveAsJmReport && exportType != ExportType.Jm)
                {
                    report = new ExportJM();
                    report.ReportPath = Path.Combine(Path.GetDirectoryName(_saveAsPath), GetJmReportFileName());
                    report.Run(this._sysConfig, this.File, productInfo, this, null);
                }

                bFinish = true;
            }
            catch (ThreadAbortException)
            {
                // An abort is only logged. bFinish stays false, so the finally block removes a
                // partial target.
                LogFile.LogErr("导出文件中断");
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("导出文件失败：{0}", ex.ToString()));
                // Listeners see failed here and then finish from the finally block.
                this._saveAsStatus = SaveAsStatus.failed;
                _saveAsErrCode = ex.Message;
                if (this.ResetStatus != null)
                {
                    this.ResetStatus(this, new EventArgs());
                }
            }
            finally
            {
                // 删除已经创建的ndc文件
                if (!bFinish)
                {
                    // Deletion requires bSave, so the early returns (file in use, no new data)
                    // leave an existing target alone.
                    if (bSave && System.IO.File.Exists(fileName))
                    {
                        try
                        {
                            LogFile.LogHit(string.Format("删除下载失败的文件:{0}", fileName));
                            System.IO.File.Delete(fileName);
                        }
                        catch (Exception ex)
                        {
                            LogFile.LogErr(string.Format("RunExportCustomThread 删除文件{0}失败:{1}", fileName, ex.Message));
                        }
                    }
                }

                // The status ends as finish here whatever path the try block took.
                this._saveAsStatus = SaveAsStatus.finish;
                if (this.ResetStatus != null)
                {
                    this.ResetStatus(this, new EventArgs());
                }

                if (this.SaveAsFinished != null)
                {
                    this.SaveAsFinished(this, new EventArgs());
                }

                // The source file is closed only when _saveAsPath is set.
                if (string.IsNullOrWhiteSpace(_saveAsPath) == false)
                {
                    this.CloseFile();
                }
            }
        }

        /// <summary>
        /// Builds the Jm report file name from the step file name, the device and channel, and the
        /// test start time. Example: step file "A.stp", a device with no remark and DevUid "U1",
        /// unit "2" and channel "3" give "A_U1_2_3". Then "_" plus the start time as yyyyMMddHHmmss
        /// is added if the time parses, and finally ".xlsx".
        /// </summary>
        private string GetJmReportFileName()
        {
            string fileName = Path.GetFileNameWithoutExtension(this.GetStepFileName());
            var chl = this.GetChl();
            if (chl != null)
            {
                // The separator is added only when a step file name exists, so a nameless test
                // starts directly with the device part.
                if (string.IsNullOrWhiteSpace(fileName) == false)
                {
                    fileName += "_";
                }

                string devRemark = String.Empty;
                // Device remarks are looked up by the key "SvrIP_DevType_DevID"; an empty or
                // missing remark falls back to DevUid.
                string devId = $"{chl.SvrIP}_{chl.DevType}_{chl.DevID}";
                if (_sysConfig.DicDevRemark.ContainsKey(devId))
                {
                    devRemark = _sysConfig.DicDevRemark[devId];
                }

                if (string.IsNullOrWhiteSpace(devRemark) == false)
                {
                    fileName += devRemark;
                }
                else
                {
                    fileName += chl.DevUid;
                }

                fileName += $"_{chl.UnitIDDisplay}_{chl.ChlIDDisplay}";
            }

            // A start time that does not parse leaves the timestamp out instead of failing.
            if(DateTime.TryParse(this.GetStartTime(),out DateTime dtStartTime))
            {
                fileName = fileName + "_" + dtStartTime.ToString("yyyyMMddHHmmss");
            }

            fileName += ".xlsx";

            return fileName;
        }

        #endregion

        #region 另存为
        /// <summary>
        /// Aborts a save-as thread that is still running, resets progress, and starts
        /// RunSaveAsThread with loadCnd on a new background thread. Errors while starting are
        /// logged, not thrown.
        /// </summary>
        public void StartSaveAsThrad(LoadCnd loadCnd)
        {
            try
            {
                if (_threadSaveAs != null && _threadSaveAs.IsAlive)
                {
                    // The aborted thread is handled by the ThreadAbortException branch of
                    // RunSaveAsThread, which sets the status to stop.
                    _threadSaveAs.Abort();
                }

                _progress = 0;
                if (this.ResetProgress != null)
                {
                    this.ResetProgress(this, new ProgressEventArgs());
                }

                _threadSaveAs = new Thread(new ParameterizedThreadStart(RunSaveAsThread));
                _threadSaveAs.IsBackground = true;
                _threadSaveAs.Start(loadCnd);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing when no save-as thread is alive; otherwise it aborts the thread, sets the
        /// status to stop and notifies ResetStatus.
        /// </summary>
        public void StopSaveAs()
        {
            if (this._threadSaveAs != null && this._threadSaveAs.IsAlive)
            {
                this._threadSaveAs.Abort();
                SaveAsStatuss = SaveAsStatus.stop;
                if (this.ResetStatus != null)
                {
                    this.ResetStatus(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Writes the opened test to loadCnd.SaveAsPath. File-based sources with a known path are
        /// copied as they are. Otherwise the ndc data are packed into a zip archive holding the
        /// test info and the main and moved data files.
        /// </summary>
        private void RunSaveAsThread(Object objLoadCnd)
        {
            _saveAsStatus = SaveAsStatus.running;
            if (this.ResetStatus != null)
            {
                this.ResetStatus(this, new EventArgs());
            }

            FileStream fs = null;
            ZipOutputStream zipStream = null;
            bool bFinish = false;
            string fileName = string.Empty;
            bool bSave = false;
            try
            {
                // 装载nda数据
                LoadCnd loadCnd = (LoadCnd)objLoadCnd;

                fileName = loadCnd.SaveAsPath;
                // An empty target returns at once. The finally block still moves the status from
                // running to finish and raises the finish events.
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return;
                }

                // A target that is in use is reported as failed. Since the status is no longer
                // running, the finally block leaves it failed.
                if (ValueValidate.IsFileUsed(fileName))
                {
                    this._saveAsStatus = SaveAsStatus.failed;
                    this._saveAsErrCode = string.Format("文件{0}已经被打开，无法访问", fileName);
                    LogFile.LogErr(this._saveAsErrCode);
                    return;
                }

                if (_openFileType == OpenFileType.ndax
                    || _openFileType == OpenFileType.nda
                    || _openFileType == OpenFileType.ndf)
                {
                    if (!string.IsNullOrWhiteSpace(FilePathName))
                    {
                        // File.Copy without overwrite throws when the target already exists. The
                        // catch records that as failed, and because bSave is still false the
                        // existing target is not deleted.
                        System.IO.File.Copy(FilePathName, fileName);
                        return;
                    }
                }

                // 如果已经从远程下载，直接调用
                if ((_ndc == null)
                    && (!this.OpenNdcFile(false, loadCnd.PrgressBar)))
                {
                    // When OpenNdcFile fails, a still-null _ndc means no data exist; otherwise the
                    // load error names the main ndc file.
                    if (_ndc == null)
                    {
                        throw new Exception(string.Format(Common.Resource.Resource.dataNotExist));
                    }
                    else
                    {
                        throw new Exception(string.Format(Common.Resource.Resource1.loadFileFailed, _ndc.FullFilePathMain));
                    }
                }

                MaxSeqID = _ndc.DataCount(0, 0);

                // bSave is set only after the source is loaded, so only failures from this point
                // on delete the target.
                bSave = true;
                this._saveAsErrCode = string.Empty;

                using (new FuncTime($"保存文件{fileName}", 500))
                {
                    if (this._chl != null)
                    {
                        // The total drives progress: one main file plus the aux and aux DBC files,
                        // multiplied by the number of file sets when moved ndc files exist.
                        // Example: 2 aux files and 1 aux DBC file give 4; with 2 moved files the
                        // total is 4 × 3 = 12.
                        int totalFileCount = 1;
                        totalFileCount += _ndc.GetAuxCount();
                        totalFileCount += _ndc.GetAuxDBCCount();
                        if(_ndc.ListMoveNdcFile.Count > 0)
                        {
                            totalFileCount *= _ndc.ListMoveNdcFile.Count + 1;
                        }

                        int fileCount = 0;
                        // 将要生成的另存为文件
                        fs = System.IO.File.Create(fileName);
                        zipStream = new ZipOutputStream(fs);
                        // Compression level 3 on the zip scale of 0 to 9.
                        zipStream.SetLevel(3);

                        // Test info goes into the archive first, then the main data with index -1,
                        // then each moved ndc file by its index. fileCount is passed by reference,
                        // so progress accumulates across the calls.
                        SaveTestInfoFromService(zipStream, true);
                        SaveDataFromService(zipStream, ref fileCount, totalFileCount, -1, loadCnd);

                        for (int i = 0; i < _ndc.ListMoveNdcFile.Count; i++)
                        {
                            SaveDataFromService(zipStream, ref fileCount, totalFileCount, i, loadCnd);
                        }
                    }
                    else if (Path.GetExtension(this._filePathName).ToLower() == ".ndax")
                    {
                        // Without a channel, only an ndax source is copied. Any other source
                        // writes nothing and still counts as finished.
                        System.IO.File.Copy(this._filePathName, fileName);
                    }
                }

                bFinish = true;
            }
            catch (ThreadAbortException)
            {
                LogFile.LogErr("另存为文件中断");
                // An abort sets stop, which the finally block keeps instead of finish.
                this._saveAsStatus = SaveAsStatus.stop;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("另存为文件{0}失败：{1}", fileName, ex.ToString()));
                this._saveAsStatus = SaveAsStatus.failed;
                this._saveAsErrCode = ex.Message;
                if (this.ResetStatus != null)
                {
                    this.ResetStatus(this, new EventArgs());
                }
            }
            finally
            {
                // 关闭文件
                if (zipStream != null)
                {
                    try
                    {
                        // Finish must run before the stream is closed so the archive is completed.
                        // A failure here, or while closing fs, clears bFinish so the partial file
                        // is deleted below.
                        zipStream.Finish();
                        zipStream.Close();
                        zipStream.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogFile.LogErr(string.Format("另存为文件{0}失败：{1}", fileName, ex.ToString()));
                        bFinish = false;
                        this._saveAsStatus = SaveAsStatus.failed;
                        this._saveAsErrCode = ex.Message;
                    }
                }

                // fs is closed after zipStream because zipStream writes into it.
                if (fs != null)
                {
                    try
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LogFile.LogErr(string.Format("另存为文件{0}失败：{1}", fileName, ex.ToString()));
                        bFinish = false;
                        this._saveAsStatus = SaveAsStatus.failed;
                        this._saveAsErrCode = ex.Message;
                    }
                }

                // 删除已经创建的ndc文件
                if (!bFinish)
                {
                    // Partial output is removed only after writing began (bSave), so failures
                    // before the ndc load leave an existing target untouched.
                    if (bSave && System.IO.File.Exists(fileName))
                    {
                        try
                        {
                            LogFile.LogHit(string.Format("删除下载失败的文件:{0}", fileName));
                            System.IO.File.Delete(fileName);
                        }
                        catch(Exception ex)
                        {
                            LogFile.LogErr(string.Format("RunSaveAsThread 删除文件{0}失败：{1}", fileName, ex.Message));
                        }                        
                    }
                }

                // Only a run still marked running becomes finish; failed and stop are kept.
                if (_saveAsStatus == SaveAsStatus.running)
                {
                    _saveAsStatus = SaveAsStatus.finish;
                }

                if (this.ResetStatus != null)
                {
                    this.ResetStatus(this, new EventArgs());
                }

                if (this.SaveAsFinished != null)
                {
                    this.SaveAsFinished(this, new EventArgs());
                }

                // DownloadNdcSuccess is raised only for a finished run.
                if (_saveAsStatus == SaveAsStatus.finish 
                    && this.DownloadNdcSuccess != null)
                {
                    this.DownloadNdcSuccess(this, new EventArgs());
                }

                // The file is closed based on the _saveAsPath field, not on loadCnd.SaveAsPath.
                if (string.IsNullOrWhiteSpace(_saveAsPath) == false)
                {
                    this.CloseFile();
                }
            }
        }
        #endregion
    }
}
