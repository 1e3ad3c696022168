/*
 * Builds a layered PDF report for one test file: test and channel information, then one row per
 * cycle, one row per step, and one row per stored record. Run sets up the inherited state through
 * base.Run, deletes any earlier file at ReportPath, and opens a BtsPdf writer. It then calls the
 * four Write methods in order, so the sections appear in the PDF in that order. Every section
 * builds a PdfPTable per row and hands it to the writer with AddRow, and the writer is closed in
 * the finally block.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;
using iTextSharp.text.pdf;
using Common.Resource;

namespace BTSDALib.Export
{
    /// <summary>
    /// 分层记录PDF
    /// </summary>
    public class ExportLayerPdf : ExportLayerBase
    {
        /// <summary>
        /// PDF writer shared by all Write methods; it is created and initialised in Run and is only
        /// valid between Init and Close.
        /// </summary>
        private BtsPdf _btsDbf;

        /// <summary>
        /// Errors are not rethrown: a failure is logged and surfaces to the caller only through
        /// _errCode, and the writer is still closed.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Runs before anything else, because the steps that follow read ReportPath,
                // _testInfo, _listCycle and the other inherited members.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // Removes a report left by an earlier export, so the writer opened below starts
                // from an empty file at that path.
                if (File.Exists(ReportPath))
                {
                    Common.LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}",ReportPath));
                    File.Delete(ReportPath);
                }

                // Must run before WriteStep, which reads _allStepType to set that section's
                // columns.
                InitStepDatas();

                _btsDbf = new BtsPdf();
                // Init has to come before WriteHead and the section writers, because they all add
                // content to the document opened here.
                _btsDbf.Init(ReportPath, _productVersion);

                //头
                _btsDbf.WriteHead(_testInfo, 0, false);

                //测试信息
                WriteTestInfo();
                //循环参数
                WriteCycle();
                //工步参数
                WriteStep();
                //详细数据
                WriteDetail();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("ExportLayerExcel {0}", ex.ToString()));
                // An error code that is already set is kept; the exception message is used only
                // when none is recorded yet.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
            finally
            {
                // The separate try means a failure in Close is logged rather than escaping Run
                // through the finally block.
                try
                {
                    _btsDbf.Close();
                }
                catch (Exception ex1)
                {
                    Common.LogFile.LogErr(string.Format("ExportGeneralPdf {0}", ex1.ToString()));
                }
            }
        }

        /// <summary>
        /// Sets the columns and their order for the step section. WriteStep writes one cell per
        /// entry in this order, plus one blank trailing cell, so these 12 entries give a 13-column
        /// table. Adding or reordering entries changes the table directly, and each new type falls
        /// through to StepParam.ToDisplayValueStr unless WriteStep has its own branch for it.
        /// </summary>
        private void InitStepDatas()
        {
            _allStepType = new AxisType[]
            {
                AxisType.ChlNo,

                AxisType.CycleNo,

                AxisType.StepNo,
                AxisType.StepType,

                AxisType.TestTime,
                AxisType.TestAbsTime,

                AxisType.StepChgCap,
                AxisType.StepDChgCap,
                AxisType.CapAccumulate,

                AxisType.StepTimeAccumulate,
                AxisType.AccTestRelTime,
                AxisType.DateTime,
                                };
        }

        /// <summary>
        /// Writes the information block: a bold title, then file name, full path and export time,
        /// each in a one-column row. After that come a 10-column label row and a 10-column value
        /// row. Both rows must hold the same number of cells in the same order, or the labels no
        /// longer line up with their values.
        /// </summary>
        private void WriteTestInfo()
        {
            PdfPTable table;
            table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell(Resource.testInfo, table, _btsDbf.FontTitleBold, 1);
            _btsDbf.AddRow(table);

            table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.exportFileName, Path.GetFileNameWithoutExtension(ReportPath)), table, _btsDbf.FontData);
            _btsDbf.AddRow(table);

            table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.exportPath, ReportPath), table, _btsDbf.FontData);
            _btsDbf.AddRow(table);

            table = _btsDbf.NewFullPdfPTable(1);
            // The export time uses dashes between hours, minutes and seconds, for example 14-05-09
            // for 14:05:09.
            _btsDbf.AddPdfSingleCell(string.Format("{0}:{1}", Resource.exportTime, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")), table, _btsDbf.FontData);
            _btsDbf.AddRow(table);

            //通道信息
            table = _btsDbf.NewFullPdfPTable(10);
            _btsDbf.AddPdfSingleCell(Resource.device, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.unit_lg, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.chl, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.batterySn, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.StepFile, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.StartTime, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.endTime, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.SortingFile, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.grade, table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(Resource.remark, table, _btsDbf.FontData);
            _btsDbf.AddRow(table);

            // Every value cell is written even when data is missing: a null channel or step gives
            // an empty cell, and a blank step file name gives "-". This keeps all ten columns in
            // place.
            table = _btsDbf.NewFullPdfPTable(10);
            Channel chl = _testInfo.GetChl();
            string text = chl == null ? string.Empty : chl.DevID.ToString();
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
            text = chl == null ? string.Empty : chl.UnitIDDisplay.ToString();
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
            text = chl == null ? string.Empty : chl.ChlIDDisplay.ToString();
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
            Step curStep = _testInfo.GetStep();
            text = curStep == null ? string.Empty : curStep.SN;
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);

            text = _testInfo.GetStepFileName();
            if (string.IsNullOrWhiteSpace(text))
            {
                text = "-";
            }
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);

            _btsDbf.AddPdfSingleCell(_testInfo.GetStartTime(), table, _btsDbf.FontData);
            _btsDbf.AddPdfSingleCell(_testInfo.GetEndTime(), table, _btsDbf.FontData);

            //分选文件名
            _btsDbf.AddPdfSingleCell("-", table, _btsDbf.FontData);
            //分选等级
            _btsDbf.AddPdfSingleCell("-", table, _btsDbf.FontData);

            text = curStep == null ? string.Empty : curStep.Remark;
            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
            _btsDbf.AddRow(table);
        }

        /// <summary>
        /// Writes one row per CycleParam in _listCycle. Every row is built with the fixed row
        /// height of 100, and the section title has the form
        /// Cycle_&lt;dev&gt;_&lt;unit&gt;_&lt;chl&gt; when a channel exists.
        /// </summary>
        private void WriteCycle()
        {
            int rowHeight = 100;

            string strDevTitle = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strDevTitle = string.Format("_{0}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }

            PdfPTable table;
            table = _btsDbf.NewFullPdfPTable(1, rowHeight);
            _btsDbf.AddPdfSingleCell("Cycle" + strDevTitle, table, _btsDbf.FontTitleBold, 1);
            _btsDbf.AddRow(table);

            // The table has twice as many columns as _allCycleType, because each title or value
            // cell is followed by an empty cell. For example, 5 cycle types give 10 columns and 10
            // cells per row.
            table = _btsDbf.NewFullPdfPTable(_allCycleType.Count() * 2, rowHeight);
            for (int i = 0; i < _allCycleType.Count(); ++i)
            {
                AxisType type = _allCycleType[i];
                string strTitle = GetTitle(type);
                _btsDbf.AddPdfSingleCell(strTitle, table, _btsDbf.FontData, 2);
                _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
            }
            _btsDbf.AddRow(table);
            foreach (CycleParam cp in _listCycle)
            {
                table = _btsDbf.NewFullPdfPTable(_allCycleType.Count() * 2, rowHeight);
                for (int i = 0; i < _allCycleType.Count(); ++i)
                {
                    AxisType type = _allCycleType[i];
                    Unit.type unitType = Curve.UnitType(type, _rateType);
                    Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(unitType);
                    // ChlNo prints the channel's ChlID, not the ChlIDDisplay used in the title.
                    // Without a channel the cell is left empty, so the column count stays the
                    // same.
                    if (type == AxisType.ChlNo)
                    {
                        if (chl != null)
                        {
                            _btsDbf.AddPdfSingleCell(chl.ChlID.ToString(), table, _btsDbf.FontData, 2);
                        }
                        else
                        {
                            _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
                        }
                    }
                    else if (type == AxisType.CycleNo)
                    {
                        _btsDbf.AddPdfSingleCell(cp.CycleID.ToString(), table, _btsDbf.FontData, 2);
                    }
                    else if (type == AxisType.DChgCapAttenuationRatio)
                    {
                        // The fade rate is computed from the whole cycle list and the attenuation
                        // cycle ID read from the NDAX config. It is shown with two decimals, so
                        // 85.4321 prints as 85.43.
                        double dChgFadingRate = cp.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                        _btsDbf.AddPdfSingleCell(string.Format("{0:F2}", dChgFadingRate), table, _btsDbf.FontData, 2);
                    }
                    else
                    {
                        // All other cycle types are formatted by the CycleParam itself, which is
                        // given the system units, the NDAX config, the current step and the factor
                        // 1000f.
                        string text = cp.ToDisplayValueStr(type, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), 1000f);
                        _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                    }
                    _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
                }

                // The writer is asked about a page break before the row is added, so a row that
                // does not fit is placed on the next page.
                _btsDbf.IsNextPage(table);
                _btsDbf.AddRow(table);
            }
        }
        
        /// <summary>
        /// Writes one row for every step of every cycle, in cycle order and then step order. The
        /// header row holds one title per _allStepType entry plus one blank cell, which matches the
        /// count + 1 column width.
        /// </summary>
        private void WriteStep()
        {
            string strDevTitle = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strDevTitle = string.Format("_{0}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }

            PdfPTable table;
            table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell("Statis" + strDevTitle, table, _btsDbf.FontTitleBold, 1);
            _btsDbf.AddRow(table);


            table = _btsDbf.NewFullPdfPTable(_allStepType.Count() + 1);
            for (int i = 0; i < _allStepType.Count(); ++i)
            {
                AxisType type = _allStepType[i];
                string strTitle = GetTitle(type);
                _btsDbf.AddPdfSingleCell(strTitle, table, _btsDbf.FontData, 2);
            }
            _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
            _btsDbf.AddRow(table);
            foreach (CycleParam cp in _listCycle)
            {
                foreach (StepParam sp in cp.ListStep)
                {
                    table = _btsDbf.NewFullPdfPTable(_allStepType.Count() + 1);
                    for (int i = 0; i < _allStepType.Count(); ++i)
                    {
                        AxisType type = _allStepType[i];
                        Unit.type unitType = Curve.UnitType(type, _rateType);
                        Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(unitType);
                        if (type == AxisType.ChlNo)
                        {
                            if (chl != null)
                            {
                                _btsDbf.AddPdfSingleCell(chl.ChlID.ToString(), table, _btsDbf.FontData, 2);
                            }
                            else
                            {
                                _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
                            }
                        }
                        else if (type == AxisType.CycleNo)
                        {
                            _btsDbf.AddPdfSingleCell(cp.CycleID.ToString(), table, _btsDbf.FontData, 2);
                        }
                        else if (type == AxisType.StepNo)
                        {
                            _btsDbf.AddPdfSingleCell(sp.StepIndex.ToString(), table, _btsDbf.FontData, 2);
                        }
                        else if (type == AxisType.StepType)
                        {
                            string text = StepType.Text(sp.StepTypee);
                            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                        }
                        else if (type == AxisType.StepTimeAccumulate)
                        {
                            string text = SystemUnit.ToDisplayValueStr(
                                    sp.TestTime, Unit.UnitIndex.Time_HMS, NeedRange: 0, bIsShowUnitPrefix: false);
                            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                        }
                        else if (type == AxisType.AccTestRelTime)
                        {
                            // When IsDisplaySignelStepTime is false, the step's time is added to
                            // LastStepTotalTime to give a running total. For example, a TestTime
                            // of 30 with a LastStepTotalTime of 120 displays as 150, shown in
                            // hours:minutes:seconds.
                            double nCurTime = sp.TestTime;
                            if (_sysDA.IsDisplaySignelStepTime == false)
                            {
                                //工步累加时间
                                nCurTime += sp.LastStepTotalTime;
                            }

                            string text = SystemUnit.ToDisplayValueStr(
                                    nCurTime, Unit.UnitIndex.Time_HMS, NeedRange: 0, bIsShowUnitPrefix: false);
                            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                        }
                        else if (type == AxisType.DateTime)
                        {
                            string text;
                            // The StartTimeInLayerReport setting chooses whether this column shows
                            // the step's absolute start time or its absolute end time.
                            if (_sysDA.StartTimeInLayerReport)
                            {
                                text = _sysUnit.ToAbsTimeStr(sp.StartATime, Unit.type.Time_a_by_file);
                            }
                            else
                            {
                                text =_sysUnit.ToAbsTimeStr(sp.EndATime, Unit.type.Time_a_by_file);
                            }
                            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
                        }
                        else
                        {
                            // Step types without their own branch are formatted by StepParam,
                            // using the system units, the NDAX config and the current step.
                            string text = sp.ToDisplayValueStr(type, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                            _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                        }
                    }
                    // Closing blank cell, which fills the extra column added by the count + 1
                    // width.
                    _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
                    _btsDbf.IsNextPage(table, null, null);
                    _btsDbf.AddRow(table);
                }
            }
        }

        /// <summary>
        /// Writes one row per stored record. For each step of each cycle it walks the record
        /// sequence IDs from StartSeqID to EndSeqID, both included, and reads each value from the
        /// record the file is positioned on. A step whose StartSeqID is greater than its EndSeqID
        /// writes no rows.
        /// </summary>
        private void WriteDetail()
        {
            string strDevTitle = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strDevTitle = string.Format("_{0}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }

            PdfPTable table;
            table = _btsDbf.NewFullPdfPTable(1);
            _btsDbf.AddPdfSingleCell("Detail" + strDevTitle, table, _btsDbf.FontTitleBold, 1);
            _btsDbf.AddRow(table);


            table = _btsDbf.NewFullPdfPTable(_allDetailType.Count() + 1);
            for (int i = 0; i < _allDetailType.Count(); ++i)
            {
                AxisType type = _allDetailType[i];
                string strTitle = GetTitle(type);
                _btsDbf.AddPdfSingleCell(strTitle, table, _btsDbf.FontData, 2);
            }
            _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
            _btsDbf.AddRow(table);

            foreach (CycleParam cp in _listCycle)
            {
                foreach (StepParam sp in cp.ListStep)
                {
                    for (uint iSeqID = sp.StartSeqID; iSeqID <= sp.EndSeqID; iSeqID++)
                    {
                        // Positions the file on the record with this sequence ID. All the _file
                        // reads below (TestTime, ATime, Cap, StepChgCount and the generic
                        // formatter) return values from this record.
                        _file.Seek(0, iSeqID);
                        // A record that cannot be read adds no row and no progress update; the
                        // loop simply moves on to the next sequence ID.
                        if (_file.IsOK())
                        {
                            table = _btsDbf.NewFullPdfPTable(_allDetailType.Count() + 1);
                            for (int i = 0; i < _allDetailType.Count(); ++i)
                            {
                                AxisType type = _allDetailType[i];
                                Unit.type unitType = Curve.UnitType(type, _rateType);
                                Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(unitType);
                                if (type == AxisType.StepType)
                                {
                                    string text = StepType.Text(sp.StepTypee);
                                    _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                                }
                                else if (type == AxisType.StepChgCount)
                                {
                                    _btsDbf.AddPdfSingleCell(_file.StepChgCount().ToString(), table, _btsDbf.FontData, 2);
                                }
                                else if (type == AxisType.CycleNo)
                                {
                                    _btsDbf.AddPdfSingleCell(cp.CycleID.ToString(), table, _btsDbf.FontData, 2);
                                }
                                else if (type == AxisType.StepNo)
                                {
                                    _btsDbf.AddPdfSingleCell(sp.StepIndex.ToString(), table, _btsDbf.FontData, 2);
                                }
                                else if (type == AxisType.AccTestRelTime)
                                {
                                    // Uses the record's own test time. As in WriteStep,
                                    // LastStepTotalTime is added unless single-step time display
                                    // is on.
                                    double nCurTime = _file.TestTime();
                                    if (_sysDA.IsDisplaySignelStepTime == false)
                                    {
                                        //工步累加时间
                                        nCurTime += sp.LastStepTotalTime;
                                    }

                                    string text = SystemUnit.ToDisplayValueStr(
                                            nCurTime, Unit.UnitIndex.Time_HMS, NeedRange: 0, bIsShowUnitPrefix: false);
                                    _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                                }
                                else if (type == AxisType.DateTime)
                                {
                                    // Unlike the step section, this always shows the record's own
                                    // absolute time and does not look at StartTimeInLayerReport.
                                    string text = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.Time_a_by_file);
                                    _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData);
                                }
                                else if (type == AxisType.CapAccumulate)
                                {
                                    // The record's capacity is converted to a base Ah value. When
                                    // accumulation is enabled and the step is a charge or
                                    // discharge step, the step's LastStepCap is added. For
                                    // example, 0.5 plus 2.0 gives 2.5. Rest and other step types
                                    // keep only the record's own capacity.
                                    double nCap = _sysUnit.ToBaseValue(_file.Cap(_sysUnit), Unit.type.Cap_Ah);
                                    if (_sysDA.EnableCapAccumulation)
                                    {
                                        if (StepType.IsCharge(sp.StepTypee) ||
                                            StepType.IsDisCharge(sp.StepTypee))
                                        {
                                            nCap += sp.LastStepCap;
                                        }
                                    }

                                    string strText = _sysUnit.ToDisplayValueStr(
                                            nCap, Unit.type.Cap_Ah, NeedRange: _file.CurStepRangeF(), bIsShowUnitPrefix: false);
                                    _btsDbf.AddPdfSingleCell(strText, table, _btsDbf.FontData, 2);
                                }
                                else
                                {
                                    // Types without their own branch are read from the current
                                    // file record as normal (non-auxiliary) data.
                                    string text = Curve.ToDisplayValueStr(_file, type, _sysUnit, false, AuxDataType.type.Normal, NdcDefine.NDC_DATA_TYPE.NDC_DATA_T, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                                    _btsDbf.AddPdfSingleCell(text, table, _btsDbf.FontData, 2);
                                }
                            }

                            _btsDbf.AddPdfSingleCell("", table, _btsDbf.FontData, 2);
                            _btsDbf.IsNextPage(table, null, null);
                            _btsDbf.AddRow(table);

                            // Progress is reported only when a progress sink exists. It is given
                            // the current sequence ID and the file's data count, once for each row
                            // written.
                            if (null != _currProgress)
                            {
                                _currProgress.UpdateProgress(_file.SeqID(true),_file.DataCount(0,0));
                            }
                        }
                    }
                }
            }
        }
    }
}
