/*
 * Builds a PDF test report from an opened data file and the CustomReport options. Run first loads
 * record-level and cycle-level curve data for the selected cycle range into _listCurveData. It
 * then replaces any file at ReportPath, creates the BtsPdf document, writes the header, and calls
 * each chosen section writer: units, test conditions, cycles, steps, records, the optional tables,
 * and curve images. The tabular writers share one stacked-row layout: InitRow sizes up to three
 * tables, AddSingleCell deals cells among them, and AddRow pads the tables and adds them. The
 * record-reading writers move _file with Seek and report progress through _currProgress.
 */
using Common;
using Common.Nda;
using Resource = Common.Resource;
using static Common.Nda.Curve;
using static BTSDALib.Export.ReportBase;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using System.Linq;


using Common.Ndc;
namespace BTSDALib.Export
{
    /// <summary>
    /// Writes a PDF report whose sections are picked by the CustomReport options. Run owns the
    /// whole export: it gathers curve data, opens the document, writes each chosen section in a
    /// fixed order and always closes the document. Sections that read raw records report progress
    /// against a total of DataCount() × _percentCount.
    /// </summary>
    public class ExportCustomPdf : ExportCustomBase
    {
        /// <summary>
        /// Created fresh in each Run. Every Write* method writes into this document, so none of
        /// them may be called before Run has called Init.
        /// </summary>
        BtsPdf _btsDbf = null;
        /// <summary>
        /// The number of record passes that report progress. The record table counts as 1, and each
        /// aux, DBC, SMBUS and custom-variable table that will be written adds 1. This makes the
        /// progress total DataCount() × _percentCount.
        /// </summary>
        int _percentCount = 1;

        /// <summary>
        /// Curve data is loaded before the file is opened so WriteCurve finds it ready in
        /// _listCurveData. Any exception is logged, and the first message is kept in _errCode
        /// instead of being rethrown.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            // One try covers every section, so an exception in any writer skips all the sections
            // after it. Tables already added before the failure stay in the document, and the
            // finally block still closes it.
            try
            {
                LogFile.LogDebug("启动导出");
                // base.Run gets the same arguments and runs before anything below reads _file,
                // _testInfo, _listCycle or CustomReport.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // A new progress reporter is made on every run. Every record pass below (detail,
                // aux, DBC, SMBUS, custom variable and variable parameter) updates this same
                // object.
                _currProgress = new ExportProgress(this);

                // Curve data is prepared only when curves are wanted. Otherwise _listCurveData is
                // not touched here at all.
                if (CustomReport.HasCurve == true)
                {
                    // Record-level and cycle-level curve types are kept in separate lists because
                    // two different queries fill them. They are only joined after both queries
                    // have run.
                    List<CurveDatas> ListLineType = GetAllLineDataType();
                    List<CurveDatas> ListCycleType = GetAllCycleLineDataType();

                    // The sequence-ID axis goes in at index 0, so the record-level curve list
                    // always starts with its x values, ahead of every selected y type.
                    CurveDatas xType = new CurveDatas(new CurveLineParam { AxisType = AxisType.SeqID });
                    ListLineType.Insert(0, xType);

                    // With no cycles the curve lists stay as built, with no detail data loaded.
                    if (_listCycle.Count > 0 && CustomReport.HasCurve == true)
                    {
                        // With AllCycleInRecord only the two IDs are set, so dStartTime stays 0
                        // and curve time is not rebased. Only the partial-range branch can change
                        // it.
                        uint uiStartSeqID = 0;
                        uint uiEndSeqID = 0;
                        double dStartTime = 0;

                        if (CustomReport.AllCycleInRecord == true)
                        {
                            // In this branch the end is an absolute SeqID, the last cycle's
                            // EndSeqID. For example, first start 1 and last end 5000 give 1 and
                            // 5000. The partial branch below passes the end relative to the start
                            // instead.
                            uiStartSeqID = _listCycle[0].StartSeqID;
                            uiEndSeqID = _listCycle[_listCycle.Count - 1].EndSeqID;
                        }
                        else
                        {
                            // CycleFromInRecord is 1-based. A value in range picks that cycle's
                            // start, a negative value falls back to the first cycle, and zero or a
                            // value past the end falls back to the last cycle.
                            if (CustomReport.CycleFromInRecord > 0 && CustomReport.CycleFromInRecord <= _listCycle.Count)
                            {
                                // Example: CycleFromInRecord 3 with five cycles reads
                                // _listCycle[2], the third cycle, and uses its StartSeqID.
                                uiStartSeqID = _listCycle[CustomReport.CycleFromInRecord - 1].StartSeqID;
                            }
                            else if (CustomReport.CycleFromInRecord < 0)
                            {
                                uiStartSeqID = _listCycle[0].StartSeqID;
                            }
                            else
                            {
                                // Reached for zero and for values above _listCycle.Count. With one
                                // cycle this is the same cycle that index 0 would give.
                                uiStartSeqID = _listCycle[_listCycle.Count - 1].StartSeqID;
                            }

                            // Both CycleTo and CycleToInRecord must be positive, and
                            // CycleToInRecord must be in range. If any of these fails, the range
                            // runs to the end of the last cycle.
                            if (CustomReport.CycleTo > 0 && CustomReport.CycleToInRecord > 0 && CustomReport.CycleToInRecord <= _listCycle.Count)
                            {
                                // The end is passed as a count relative to the start, not an
                                // absolute ID. For example, start 500 and cycle end 1200 give 700.
                                uiEndSeqID = _listCycle[CustomReport.CycleToInRecord - 1].EndSeqID - uiStartSeqID;
                            }
                            else
                            {
                                // Fallback end: the last cycle's EndSeqID minus the start. With
                                // start 500 and last end 9000, the query is given 8500.
                                uiEndSeqID = _listCycle[_listCycle.Count - 1].EndSeqID - uiStartSeqID;
                            }

                            // The start time is the TotalTime of the cycle just before the first
                            // selected one, so curve time can be rebased to zero. Selecting cycle
                            // 3 takes index 1, the second cycle. Selecting the first cycle leaves
                            // it at 0.
                            if (CustomReport.CycleFromInRecord > 1 && CustomReport.CycleFromInRecord <= _listCycle.Count)
                            {
                                dStartTime = _listCycle[CustomReport.CycleFromInRecord - 2].TotalTime;
                            }
                            else if (CustomReport.CycleFromInRecord > _listCycle.Count && _listCycle.Count >= 2)
                            {
                                // When CycleFromInRecord is past the end, the start fell back to
                                // the last cycle, so the base time is the TotalTime of the cycle
                                // before it. With only one cycle neither branch runs, and the time
                                // stays 0.
                                dStartTime = _listCycle[_listCycle.Count - 2].TotalTime;
                            }
                        }

                        using (new FuncTime("获取曲线数据"))
                        {
                            // Only NdcFile and NdaFile take the detail query. Any other file type
                            // keeps empty record curves.
                            if (_file is NdcFile)
                            {
                                ((NdcFile)_file).GetCurveDetailDataEx(ListLineType, uiStartSeqID, uiEndSeqID, dStartTime);
                            }
                            else if (_file is NdaFile)
                            {
                                ((NdaFile)_file).GetCurveDetailDataEx(ListLineType, uiStartSeqID, uiEndSeqID, dStartTime);
                            }
                        }

                        // Holds the cycles whose cycle-level curve values are loaded. The
                        // selection rules differ from the record range above, so the two curve
                        // kinds can cover different cycles.
                        List<CycleParam> listUsedCycle;
                        // The cycle-level curves use CycleFrom/CycleTo by CycleID. This is
                        // separate from the record-range indices above.
                        if (CustomReport.AllCycle == true)
                        {
                            // With AllCycle the field's own list is passed on, not a copy, so the
                            // cycle query sees exactly _listCycle.
                            listUsedCycle = _listCycle;
                        }
                        else
                        {
                            listUsedCycle = new List<CycleParam>();
                            foreach (var vCycle in _listCycle)
                            {
                                // Both ends are inclusive. For example, CycleFrom 2 and CycleTo 4
                                // keep the cycles with IDs 2, 3 and 4, whatever their positions in
                                // _listCycle. If no ID matches, the list stays empty.
                                if (vCycle.CycleID >= CustomReport.CycleFrom && vCycle.CycleID <= CustomReport.CycleTo)
                                {
                                    listUsedCycle.Add(vCycle);
                                }
                            }
                        }

                        using (new FuncTime("获取循环层曲线数据"))
                        {
                            // The cycle-level query fills ListCycleType only for the cycles kept
                            // above. It gets the channel from _testInfo and the condition object
                            // _cnd.
                            CycleParam.GetCycleCurveData(_file, _testInfo.GetChl(), _cnd, listUsedCycle, 0, 0, ListCycleType);
                        }
                    }

                    // Cycle-level curve types are appended after the record-level ones. The SeqID
                    // axis stays first.
                    ListLineType.AddRange(ListCycleType);

                    // Clear empties the old list object before the field points to the combined
                    // list. Any other reference to the old list sees it empty after this.
                    _listCurveData.Clear();
                    _listCurveData = ListLineType;
                }

                // Any existing report is removed before BtsPdf.Init writes to the same path.
                if (File.Exists(ReportPath) == true)
                {
                    LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", ReportPath));
                    // File.Delete throws if the file is locked by another process. That ends the
                    // export through the catch below before any document is created.
                    File.Delete(ReportPath);
                }

                // A fresh BtsPdf is made for every run, so nothing written by an earlier export
                // carries over into this one.
                _btsDbf = new BtsPdf();
                // Init opens the report at ReportPath with the product version. Every Write*
                // method below writes into the document it sets up.
                _btsDbf.Init(ReportPath, _productVersion);

                // The header from _testInfo is always written, even when no section option is set.
                _btsDbf.WriteHead(_testInfo, 60, true);

                // Reset on every Run, because the field outlives a single export.
                _percentCount = 1;
                
                // These flags record which optional tables have data in this file. The writing
                // block below reads them again, so the data checks are made only once per run.
                bool hasDbc = false;
                bool hasSmbus = false;
                bool hasCustomVar = false;
                bool hasDfParam = false;
                
                // This only counts the passes and detects which optional tables have data. Writing
                // happens later, so _percentCount is final before the first progress update.
                if (CustomReport.HasAux == true)
                {
                    // The aux table pass is counted whenever any aux channel exists. This is the
                    // same condition under which WriteAux is called below.
                    if (_listAuxDataType.Count > 0)
                    {
                        _percentCount++;
                    }

                    if (_file is NdcFile)
                    {
                        NdcFile ndc = _file as NdcFile;
                        // hasDbc depends only on the file's data. Whether DBC is chosen is a
                        // separate test, applied both when counting and when writing.
                        if (Grouping.GetAllDbcReadCount(ndc.ListDbc) > 0)
                        {
                            hasDbc = true;
                        }

                        // A null Smbus or CusVarGroup counts as "no data" rather than an error.
                        if (ndc.Smbus != null && ndc.Smbus.GetReadCount() > 0)
                        {
                            hasSmbus = true;
                        }

                        if (ndc.CusVarGroup != null && ndc.CusVarGroup.ListCusGroup.Count > 0)
                        {
                            hasCustomVar = true;
                        }

                        if (hasDbc == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DBC) == true)
                        {
                            _percentCount++;
                        }

                        if (hasSmbus == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.Smbus) == true)
                        {
                            _percentCount++;
                        }

                        if (hasCustomVar == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.CustomVar) == true)
                        {
                            _percentCount++;
                        }
                    }

                    // DfParam tables exist only for files that report Is9s(). They are not tied to
                    // NdcFile.
                    if (_file != null  && _file.Is9s())
                    {
                        // hasDfParam is only set inside the HasAux block. So without HasAux the
                        // variable-parameter table is never written, even for an Is9s file with
                        // parameters.
                        List<Tuple<AxisType, string[], DfParam>> list = _file.GetDfParam9s();
                        if (list != null && list.Count > 0)
                        {
                            hasDfParam = true;
                        }
                    }
                }

                // Sections follow the header in a fixed order: units, test conditions, cycles,
                // steps, records, the aux tables, then curves. Each one is written only when its
                // CustomReport flag is set.
                if (CustomReport.HasUnit == true)
                {
                    // The unit list reads only _sysUnit and resources, not the data file, so it
                    // cannot fail on file content.
                    WriteUnit();
                }

                if (CustomReport.HasChlInfo == true)
                {
                    // Test conditions come from _testInfo, plus the cycle count taken from
                    // _listCycle.
                    WriteTest();
                }

                if (CustomReport.HasCycle == true)
                {
                    // The cycle and step tables run with EnableTmpBuf on. The record-level passes
                    // below turn it off before reading records one by one.
                    _file.EnableTmpBuf = true;
                    WriteCycle();
                }

                if (CustomReport.HasStep == true)
                {
                    // Set again here because the step table can be chosen without the cycle table.
                    _file.EnableTmpBuf = true;
                    WriteStep();
                }

                if (CustomReport.HasRecord == true)
                {
                    // Turned off before any per-record pass. The aux block sets it again, because
                    // it can run without the record table.
                    _file.EnableTmpBuf = false;
                    WriteDetail();
                }

                if (CustomReport.HasAux == true)
                {
                    _file.EnableTmpBuf = false;
                    if (_listAuxDataType.Count > 0)
                    {
                        // WriteAux runs whenever aux channels exist, even if none of their kinds
                        // is chosen. In that case its rows hold only the sequence ID, the time and
                        // the custom items.
                        WriteAux();
                    }

                    if (_file is NdcFile)
                    {
                        NdcFile ndc = _file as NdcFile;
                        // Each optional table needs both data in the file and its type chosen in
                        // ListAuxDataType. This mirrors the counting above, so the progress total
                        // matches the passes actually run.
                        if (hasDbc == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DBC) == true)
                        {
                            WriteDbc();
                        }

                        if (hasSmbus == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.Smbus) == true)
                        {
                            WriteSmbus();
                        }

                        if (hasCustomVar == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.CustomVar) == true)
                        {
                            WriteCustomVar();
                        }
                    }

                    // The VarParam type must be chosen just as for the NdcFile tables, but this
                    // table does not need an NdcFile.
                    if ( hasDfParam == true && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.VarParam))
                    {
                        WriteDfParam();
                    }
                }

                if (CustomReport.HasCurve)
                {
                    // Curves come last and add images to the document rather than table rows.
                    WriteCurve();
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to the log. Only ex.Message is
                // kept in _errCode for the caller.
                LogFile.LogErr(string.Format("ExportGeneralTxt {0}", ex.ToString()));

                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
            finally
            {
                // Close gets its own try so a failure while closing is logged and cannot hide the
                // original error.
                try
                {
                    // Close runs on success and on failure alike, so every path that reached Init
                    // ends with a Close call.
                    _btsDbf.Close();
                }
                catch (Exception ex)
                {
                    // A failure while closing is only logged. It does not change _errCode.
                    LogFile.LogErr(string.Format("ExportGeneralPdf {0}", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Writes the title and two 9-column rows: quantity names, then their current display units
        /// in brackets. The two rows must list the quantities in the same order.
        /// </summary>
        void WriteUnit()
        {
            // Each section starts with a one-column table holding its bold, centered title, added
            // as its own row.
            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 单元清单
            _btsDbf.AddPdfSingleCell(Resource.Resource.unitList, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            
            _btsDbf.AddRow(pt);

            // The names row and the units row are two separate 9-column tables. A tenth quantity
            // would need both 9s raised and a cell added to each row, at the same position.
            pt = _btsDbf.NewFullPdfPTable(9);
            // Names and units are added left to right. The nth name here pairs with the nth unit
            // in the row below.
            _btsDbf.AddPdfSingleCell(Resource.Resource.time, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.curr, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.volt, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.cap, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.eng, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.pow, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.ir, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.temp, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(Resource.Resource.airPressure, pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            pt = _btsDbf.NewFullPdfPTable(9);
            // Every unit comes from _sysUnit, so the printed units follow its current display
            // settings and are wrapped in brackets. Time uses HourTimeMs here.
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.HourTimeMs)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Current)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Voltage)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Capacity)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Energy)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            // The power column takes its unit from Unit.type.Energy2, and the energy column before
            // it uses Unit.type.Energy.
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Energy2)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Resistance1)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Temperature1)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddPdfSingleCell(string.Format("({0})", _sysUnit.GetUnitStr(Unit.type.Pressure)), pt, _btsDbf.FontData, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);
        }

        /// <summary>
        /// Writes the test-condition block as 3 items per row. NextCell flushes each full row, and
        /// the tail below flushes a partial last row. A missing step or channel shows "-" instead
        /// of a value.
        /// </summary>
        void WriteTest()
        {
            // nCol counts the cells in the current row. It is shared by reference with NextCell,
            // which resets it to 0 whenever a row is flushed.
            int nMaxColCount = 3;
            int nCol = 0;

            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 测试条件
            _btsDbf.AddPdfSingleCell(Resource.Resource.testInfo, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            // Step and channel info are read once and reused by every item below. Either one can
            // be null.
            Step stepInfo = _testInfo.GetStep();
            Channel chlInfo = _testInfo.GetChl();
            string strData = string.Empty;
            // The cell table is made before the first item. Every NextCell call may swap it for a
            // new one, which is why pt is passed by ref.
            pt = _btsDbf.NewFullPdfPTable(nMaxColCount);

            // Each block runs only if its item is in ListChlInfo. The items fill cells in the
            // order of the blocks here, not the order of that list.
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.StartStep))
            {
                // 起始工步
                strData = Resource.Resource.startStep;
                if (stepInfo != null)
                {
                    // The start step ID comes from the step plan, not from the data file.
                    strData += ": " + stepInfo.StartStepID.ToString();
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltH))
            {
                // 充电电压上限
                strData = Resource.Resource.VoltH;
                // Limits and record settings are taken from the first step's protection data only.
                // An empty or whitespace value shows "-".
                if (stepInfo != null && stepInfo.ListStep.Count > 0  && String.IsNullOrWhiteSpace(stepInfo.ListStep[0].Prt.prtVoltH) == false)
                {
                    // The stored protection string is converted to display units, and the voltage
                    // unit text is appended with no space.
                    strData += ": " + _sysUnit.ToDisplayVoltStr(stepInfo.ListStep[0].Prt.prtVoltH) + _sysUnit.GetUnitStr(Unit.type.Voltage);
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.BatterySn))
            {
                // 电池SN号
                strData = Resource.Resource.batterySn + ":" + _testInfo.GetSn();
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.CycleCount))
            {
                // 循环次数
                strData = Resource.Resource.cycleCount + ": " + _listCycle.Count().ToString();
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltH))
            {
                // 充电电压下限
                strData = Resource.Resource.VoltL;
                if (stepInfo != null && stepInfo.ListStep.Count > 0  && !String.IsNullOrWhiteSpace(stepInfo.ListStep[0].Prt.prtVoltL))
                {
                    strData += ": " + _sysUnit.ToDisplayVoltStr(stepInfo.ListStep[0].Prt.prtVoltL) + _sysUnit.GetUnitStr(Unit.type.Voltage);
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.Creator))
            {
                // 创建人
                strData = Resource.Resource.creator;
                if (stepInfo != null)
                {
                    // Creator is used as stored on the step object. If stepInfo exists, an empty
                    // creator shows just the label and ": ".
                    strData += ": " + stepInfo.Creator;
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.Record))
            {
                // 记录设置
                strData = Resource.Resource.record + ": ";
                if (stepInfo != null && stepInfo.ListStep.Count > 0)
                {
                    // The record interval uses ToDisplayTimeStr here. Its unit below is TimeMs,
                    // while the unit list row uses HourTimeMs for time.
                    string strTmp = _sysUnit.ToDisplayTimeStr(stepInfo.ListStep[0].Prt.recordTime);
                    // An empty converted value is shown as "0", so the three parts of the
                    // "time/volt/curr" line always stay present.
                    if (String.IsNullOrWhiteSpace(strTmp))
                    {
                        strData += "0";
                    }
                    else
                    {
                        strData += strTmp;
                    }
                    strData += _sysUnit.GetUnitStr(Unit.type.TimeMs) + "/";

                    // The voltage and current parts follow the same rule as the time part: an
                    // empty converted string becomes "0" and the unit is always appended.
                    strTmp = _sysUnit.ToDisplayVoltStr(stepInfo.ListStep[0].Prt.recordVolt);
                    if (String.IsNullOrWhiteSpace(strTmp))
                    {
                        strData += "0";
                    }
                    else
                    {
                        strData += strTmp;
                    }
                    strData += _sysUnit.GetUnitStr(Unit.type.Voltage) + "/";

                    strTmp = _sysUnit.ToDisplayCurrStr(stepInfo.ListStep[0].Prt.recordCurr);
                    if (String.IsNullOrWhiteSpace(strTmp))
                    {
                        strData += "0";
                    }
                    else
                    {
                        strData += strTmp;
                    }
                    strData += _sysUnit.GetUnitStr(Unit.type.Current);
                }
                else
                {
                    // Without step info the whole record setting is one "-", not three parts.
                    strData += "-";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltH))
            {
                // 充电电流上限
                strData = Resource.Resource.currH;
                if (stepInfo != null && stepInfo.ListStep.Count > 0  && !String.IsNullOrWhiteSpace(stepInfo.ListStep[0].Prt.prtCurrH))
                {
                    strData += ": " + _sysUnit.ToDisplayCurrStr(stepInfo.ListStep[0].Prt.prtCurrH) + _sysUnit.GetUnitStr(Unit.type.Current);
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.Remark))
            {
                //备注
                strData = Resource.Resource.remark;
                if (stepInfo != null)
                {
                    // Remark is used as stored. If stepInfo exists, an empty remark shows just the
                    // label and ": ".
                    strData += ": " + stepInfo.Remark;
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltageRange))
            {
                // 电压量程
                strData = Resource.Resource.VoltageRange;
                if (chlInfo != null)
                {
                    // VoltRange is first put into base units with the VoltChgParal index.
                    // ToDisplayVolt then converts it back, so the range prints in the user's
                    // voltage unit.
                    strData += ": " + String.Format("{0}{1}", _sysUnit.ToDisplayVolt(SystemUnit.ToBaseValue(chlInfo.VoltRange, Unit.UnitIndex.VoltChgParal)), _sysUnit.GetUnitStr(Unit.type.Voltage));
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltH))
            {
                // 充电电流下限
                strData = Resource.Resource.currL;
                if (stepInfo != null && stepInfo.ListStep.Count > 0 && !String.IsNullOrWhiteSpace(stepInfo.ListStep[0].Prt.prtCurrL))
                {
                    strData += ": " + _sysUnit.ToDisplayCurrStr(stepInfo.ListStep[0].Prt.prtCurrL) + _sysUnit.GetUnitStr(Unit.type.Current);
                }
                else
                {
                    strData += ": -";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.VoltageRange))
            {
                // 电流量程
                strData = Resource.Resource.currRange + ": ";
                if (chlInfo != null)
                {
                    // The channel builds the current-range text itself, from the _sysUnit passed
                    // to it.
                    strData += chlInfo.GetCurrRangeStr(_sysUnit);
                }
                else
                {
                    strData += "-";
                }
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
           
           // 开始时间
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.StartTime))
            {
                // The start time text is used as _testInfo returns it, with no unit or format
                // conversion.
                strData = Resource.Resource.StartTime + ": " + _testInfo.GetStartTime();
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.Barcode))
            {
                // 条码
                strData =  Resource.Resource.barcode + ": " + _testInfo.GetBarcode();
                _btsDbf.AddPdfSingleCell(strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.BatteryMas))
            {
                // 电池质量
                strData = string.Empty;
                if (stepInfo != null)
                {
                    // The mass is read for this step's plan. A null step leaves the empty string,
                    // which then shows "-".
                    strData = _testInfo.GetBatteryMass(stepInfo);
                }

                if (String.IsNullOrWhiteSpace(strData) == true)
                {
                    strData = "-";
                }
                else
                {
                    // The mass unit depends on the rate type of the step, so the same raw value
                    // can show in different units between tests.
                    strData = SystemUnit.ToDisplayValueStr(strData, Step.GetBatteryMassUnit(_testInfo.GetRateType(stepInfo)), 1000, true, 0)
                        + Unit.GetUnit(Step.GetBatteryMassUnit(_testInfo.GetRateType(stepInfo)));
                }

                _btsDbf.AddPdfSingleCell(Resource.Resource.batteryMas  + ": " + strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }
            
            if (CustomReport.ListChlInfo.Contains(CustomReportParam.ChlInfo.CapMult))
            {
                // 额定容量
                strData = string.Empty;
                if (stepInfo != null)
                {
                    // MultCap is a string. An empty or whitespace value shows "-", and anything
                    // else is converted as a Capacity value with its unit appended.
                    strData = stepInfo.MultCap;
                }
                if (String.IsNullOrWhiteSpace(strData) == true)
                {
                    strData = "-";
                }
                else
                {
                    strData = _sysUnit.ToDisplayValueStr(strData, Unit.type.Capacity, 1000, true, 0) + _sysUnit.GetUnitStr(Unit.type.Capacity);
                }
                _btsDbf.AddPdfSingleCell(Resource.Resource.capMult + ": " + strData, pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                NextCell(nMaxColCount, ref pt, ref nCol);
            }

            // A partial row is padded with blank cells so it fills out before AddRow. If every row
            // was already full (nCol == 0), nothing more is written.
            if(nCol != 0){
                // Blank cells are added after the last item so the open row has enough cells to be
                // completed before it is added.
                for (int i = 0; i < nMaxColCount; i++)
                {
                    _btsDbf.AddPdfSingleCell(" ", pt, _btsDbf.FontData, 0, Element.ALIGN_CENTER);
                }
                _btsDbf.AddRow(pt);
            }
        }

        /// <summary>
        /// Moves to the next cell. When nColCount cells are filled, it adds the row and replaces
        /// the table through ref. After the call, callers must use the returned table.
        /// </summary>
        void NextCell(int nColCount, ref PdfPTable table, ref int nCol)
        {
            // Example with three columns: the third call raises nCol to 3, adds the full table as
            // a row and resets nCol to 0.
            nCol ++;
            if (nCol >= nColCount)
            {
                _btsDbf.AddRow(table);
                // The new table has the same column count, so the following items stay on the same
                // grid.
                table = _btsDbf.NewFullPdfPTable(nColCount);
                nCol = 0;
            }
        }

        /// <summary>
        /// Sets up up to three stacked tables for one logical row of nColCount items. It returns
        /// the per-row item count that callers then pass as nMaxColCount. Each item uses two PDF
        /// columns (text plus an empty spacer), so the tables are nData × 2 wide. Rows 2 and 3
        /// begin with one and two blank 2-span cells, which staggers them.
        /// </summary>
        int InitRow(int nMaxColCount, int nColCount, ref PdfPTable table1, ref PdfPTable table2, ref PdfPTable table3, ref int nRowCount)
        {
            // Both extra tables are cleared and the row count reset first. A caller that reuses
            // its variables for each data row therefore never keeps tables from an earlier row.
            table2 = null;
            table3 = null;
            nRowCount = 1;
            // More than nMaxColCount items take 2 rows. More than twice that take 3, and there are
            // never more than 3.
            if (nColCount > nMaxColCount) // 超出一行
            {
                nRowCount = 2;
            }
            if (nColCount > nMaxColCount * 2) // 超出二行
            {
                nRowCount = 3;
            }

            // Example with nMaxColCount 10: 25 items give 3 rows and 25/3 + 1 = 9 items per row,
            // which is 18 columns. 12 items give 2 rows and 12/2 + 1 = 7, which is raised to 6
            // because it is under 8, giving 12 columns.
            int nData = (nColCount / nRowCount) + 1;
            if (nData < 8)
            {
                nData = 6;
            }

            // table1 is always made, while table2 and table3 stay null unless the item count needs
            // them. With one row, index % 1 is always 0, so AddSingleCell never reaches the null
            // tables.
            table1 = _btsDbf.NewFullPdfPTable(nData * 2);
            if (nColCount > nMaxColCount) // 超出一行
            {
                table2 = _btsDbf.NewFullPdfPTable(nData * 2);

                // The leading 2-span blank shifts table2's items right by one item width. Callers
                // set nCol2 to 1 and nCol3 to 2 before each row, alongside these leading blanks.
                _btsDbf.AddPdfSingleCell(" ", table2, _btsDbf.FontData, 2, Element.ALIGN_CENTER);
            }

            if (nColCount > nMaxColCount * 2) // 超出二行
            {
                table3 = _btsDbf.NewFullPdfPTable(nData * 2);

                _btsDbf.AddPdfSingleCell(" ", table3, _btsDbf.FontData, 2, Element.ALIGN_CENTER);
                _btsDbf.AddPdfSingleCell(" ", table3, _btsDbf.FontData, 2, Element.ALIGN_CENTER);
            }

            // Later calls for data rows pass this value back in. This keeps the row split and
            // table widths the same as the header.
            return nData;
        }

        /// <summary>
        /// Spreads items round-robin across the stacked rows. With 3 rows, items 0, 3, 6… go to
        /// table1, 1, 4, 7… to table2, and 2, 5, 8… to table3. Each item adds a text cell and an
        /// empty spacer, and advances that row's column counter through ref.
        /// </summary>
        void AddSingleCell(string str, int index, int nRowCount, int nMaxColCount,
            ref int nCol1, ref int nCol2, ref int nCol3,
            PdfPTable table1, PdfPTable table2, PdfPTable table3)
        {
            // With 2 rows, index % 2 chooses only table1 or table2, so the else branch reaches
            // table3 only when nRowCount is 3. Example with 3 rows: item 24 gives 24 % 3 = 0, so
            // it goes to table1.
            if (index % nRowCount == 0)
            {
                // The width passed is nMaxColCount × 2, which must equal the nData × 2 width that
                // InitRow gave the table.
                _btsDbf.AddPdfSingleCell(ref nCol1, nMaxColCount * 2, str, table1, _btsDbf.FontData, Element.ALIGN_RIGHT);
                _btsDbf.AddPdfSingleCell(ref nCol1, nMaxColCount * 2, "", table1, _btsDbf.FontData, Element.ALIGN_RIGHT);
            }
            else if (index % nRowCount == 1)
            {
                _btsDbf.AddPdfSingleCell(ref nCol2, nMaxColCount * 2, str, table2, _btsDbf.FontData, Element.ALIGN_RIGHT);
                _btsDbf.AddPdfSingleCell(ref nCol2, nMaxColCount * 2, "", table2, _btsDbf.FontData, Element.ALIGN_RIGHT);
            }
            else
            {
                _btsDbf.AddPdfSingleCell(ref nCol3, nMaxColCount * 2, str, table3, _btsDbf.FontData, Element.ALIGN_RIGHT);
                _btsDbf.AddPdfSingleCell(ref nCol3, nMaxColCount * 2, "", table3, _btsDbf.FontData, Element.ALIGN_RIGHT);
            }
        }

        /// <summary>
        /// Pads each row with empty cells up to nMaxColCount × 2. It then lets IsNextPage look at
        /// all three tables before any are added, and adds only as many tables as nRowCount says
        /// are in use.
        /// </summary>
        void AddRow(int nRowCount, int nMaxColCount,
            ref int nCol1, ref int nCol2, ref int nCol3, PdfPTable table1, PdfPTable table2, PdfPTable table3)
        {
            {
                // Each padding loop runs from the counter's current value up to the full width,
                // adding one empty cell per step. Example: width 12 and nCol1 at 8 give 4 empty
                // cells.
                for (int i = nCol1; i < nMaxColCount*2 ; i++)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol1, nMaxColCount*2, "", table1, _btsDbf.FontData, Element.ALIGN_LEFT);
                }
                for (int i = nCol2; i < nMaxColCount * 2; i++)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol2, nMaxColCount*2, "", table2, _btsDbf.FontData, Element.ALIGN_LEFT);
                }
                for (int i = nCol3; i < nMaxColCount * 2; i++)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol3, nMaxColCount*2, "", table3, _btsDbf.FontData, Element.ALIGN_LEFT);
                }
                _btsDbf.IsNextPage(table1, table2, table3);
                // table1 is always added. table2 and table3 are added only when the row count from
                // InitRow says they are in use.
                _btsDbf.AddRow(table1);
                if (nRowCount >= 2)
                {
                    _btsDbf.AddRow(table2);
                }
                if (nRowCount >= 3)
                {
                    _btsDbf.AddRow(table3);
                }
            }
        }

        /// <summary>
        /// Counts the columns a cycle table will have. An aux axis type expands to one column per
        /// aux channel whose unit type matches it, so one setting can give zero or many columns.
        /// This count must match how WriteCycle emits the header.
        /// </summary>
        int GetColCount(List<AxisType> listDisplay)
        {
            // Example: one ordinary type plus one aux temperature type, with three aux channels of
            // which two have the temperature unit, gives 1 + 2 = 3 columns.
            int num = 0;
            foreach (AxisType item in CustomReport.ListCycleDisplay)
            {
                if (Curve.IsAuxData(item))
                {
                    Unit.type ut = Curve.UnitType(item, _rateType);
                    foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                    {
                        Unit.type tmpUt = AuxDataType.UnitType(i.AuxDataTypee);
                        if (ut == tmpUt)
                        {
                            // A channel is counted once for every aux display type whose unit
                            // matches it. The same channel can therefore give several columns.
                            num++;
                        }
                    }
                    // continue skips the num++ below, so an aux type with no matching channel adds
                    // no column.
                    continue;
                }

                num++;
            }
            return num;
        }


        /// <summary>
        /// Writes the cycle table: a header row, then one logical row per selected cycle. The nCol
        /// counters restart at 0, 1, 2 for every row, and InitRow rebuilds the tables each time, so
        /// no row carries cells over from the last.
        /// </summary>
        void WriteCycle()
        {
            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 循环层
            _btsDbf.AddPdfSingleCell(Resource.Resource.cycleLayer, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
           
            _btsDbf.AddRow(pt);

            // The header counters start at 0, 1 and 2, just as every data row does.
            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            // 10 items is the per-row limit that InitRow splits against for the header.
            int nMaxColCount = 10;

            // The count includes the per-channel aux expansion. This is the total the header and
            // every data row are split by.
            int nColCount = GetColCount(CustomReport.ListCycleDisplay);

            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;
            // From here nMaxColCount holds the per-row item count from InitRow, not 10.
            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            {
                int index = 0;
                foreach (AxisType t in CustomReport.ListCycleDisplay)
                {
                    if (Curve.IsAuxData(t))
                    {
                        Unit.type ut = Curve.UnitType(t, _rateType);
                        foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                        {
                            Unit.type tmpUt = AuxDataType.UnitType(i.AuxDataTypee);
                            if (ut == tmpUt)
                            {
                                // The title is built from the display type, the matching channel
                                // and the custom titles in DicCycleDisplayTitle.
                                string strTitle = this.GetTitle(t, i, CustomReport.DicCycleDisplayTitle);
                                this.AddSingleCell(strTitle, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                            }
                        }
                        continue;
                    }

                    {
                        string strTitle = this.GetTitle(t, CustomReport.DicCycleDisplayTitle);
                        this.AddSingleCell(strTitle, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                }
                // One AddRow adds all the stacked header tables together, after padding each one
                // to the full width.
                this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }
          
            // 1000 is the range used when the test has no channel info.
            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                // The channel's parallel charge range replaces the 1000 default and is passed to
                // every value formatted in this table.
                fRange = chl.ChgParalRange;
            }

            // Per-cycle aux summaries are only looked up when at least one aux column is shown.
            // Otherwise every row gets an empty dictionary.
            bool bHasAuxData = false;
            foreach (AxisType item in CustomReport.ListCycleDisplay)
            {
                if (Curve.IsAuxData(item))
                {
                    bHasAuxData = true;
                    break;
                }
            }

            foreach (CycleParam cycle in _listCycle)
            {
                // The same CycleID filter as the curve data. With AllCycle every cycle is written.
                if (CustomReport.AllCycle == true || (cycle.CycleID >= CustomReport.CycleFrom && cycle.CycleID <= CustomReport.CycleTo))
                {
                    Dictionary<long, AuxStepParam> dicAuxData = new Dictionary<long, AuxStepParam>();
                    if (bHasAuxData == true)
                    {
                        // Aux summaries are fetched for each cycle using its own StartSeqID and
                        // EndSeqID, so each row's aux values cover only that cycle.
                        dicAuxData = this.GetAuxData(cycle.StartSeqID,  cycle.EndSeqID);
                    }

                    nCol1 = 0;
                    nCol2 = 1;
                    nCol3 = 2;
                    // InitRow's return is not stored again here. nMaxColCount keeps the value the
                    // header got for the whole table.
                    this.InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

                    int index = 0;
                    foreach (AxisType t in CustomReport.ListCycleDisplay)
                    {
                        // index is passed by ref so that an aux type writing several cells keeps
                        // the later cells in their places.
                        this.WriteSingleCycle(t, cycle, chl, fRange, ref index, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3,
                            table1, table2, table3, dicAuxData);
                    }

                    this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                }
            }
        }

        /// <summary>
        /// Writes the cells of one display type for one cycle. An aux type writes one cell per
        /// matching aux channel, in the same order as the header. Other types write exactly one
        /// cell.
        /// </summary>
        void WriteSingleCycle(AxisType t, CycleParam cycle, Channel chl, float fRange, ref int index, int nRowCount, int nMaxColCount,
            ref int nCol1, ref int nCol2, ref int nCol3, PdfPTable table1, PdfPTable table2, PdfPTable table3, Dictionary<long, AuxStepParam> dicAuxCycleData)
        {
            string str = String.Empty;

            // Ut decides which aux channels match this type, and also the unit used to format each
            // aux value.
            Unit.type Ut = Curve.UnitType(t, _rateType);
            Unit.UnitIndex Ui = _sysUnit.GetUnitIndex(Ut);

            if (Curve.IsAuxData(t))
            {
                // Channels are walked in _listAuxDataType order with the same unit test as the
                // header, so each value lands under its own title.
                foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                {
                    Unit.type tmpUt = AuxDataType.UnitType(i.AuxDataTypee);
                    if (Ut == tmpUt)
                    {
                        AuxStepParam aux = null;
 
                        // These aux kinds are stored under AuxID and then by NdcDataType inside
                        // DicCustomValue. Kinds above 1000 are looked up by AuxKey. All other
                        // kinds are looked up by AuxID alone.
                        if (i.AuxDataTypee == AuxDataType.type.InnerTempercature || i.AuxDataTypee == AuxDataType.type.EnviTempercature || i.AuxDataTypee == AuxDataType.type.PowerEquipmentTemper || i.AuxDataTypee == AuxDataType.type.PowerEquipmentVoltage
                            || i.AuxDataTypee == AuxDataType.type.PowerEquipmentCurrent || i.AuxDataTypee == AuxDataType.type.PowerEquipmentCapacity)
                        {
                            // Both levels are checked before indexing, because the dictionary
                            // indexer throws KeyNotFoundException for a missing key.
                            if (dicAuxCycleData.ContainsKey((long)i.AuxID) && dicAuxCycleData[(long)i.AuxID].DicCustomValue.ContainsKey(i.NdcDataType))
                            {
                                aux = dicAuxCycleData[(long)i.AuxID].DicCustomValue[i.NdcDataType];
                            }
                        }
                        else if ((int)i.AuxDataTypee > 1000) // 自定义类型
                        {
                            // Custom kinds use the channel's AuxKey itself as the dictionary key,
                            // not its AuxID.
                            if (dicAuxCycleData.ContainsKey(i.AuxKey))
                            {
                                aux = dicAuxCycleData[i.AuxKey];
                            }
                        }
                        else
                        {
                            if (dicAuxCycleData.ContainsKey((long)i.AuxID))
                            {
                                aux = dicAuxCycleData[(long)i.AuxID];
                            }
                        }

                        // A channel with no summary for this cycle shows 0, so the column stays in
                        // place.
                        double accessValue = 0;
                        // Any display type this chain does not list keeps the 0 set above.
                        if (aux != null)
                        {
                            if (t == AxisType.MaxVolt)   // 最大电压 
                            {
                                accessValue = aux.MaxVolt;
                            }
                            else if (t == AxisType.MinVolt)    // 最小电压  
                            { 
                                accessValue = aux.MinVolt;
                            }
                            else if (t == AxisType.BeginVolt)   // 起始电压 
                            {
                                accessValue = aux.StartVolt;
                            }
                            else if (t == AxisType.EndVolt)   // 结束电压  
                            {
                                accessValue = aux.EndVolt; 
                            }
                            else if (t == AxisType.MaxTemp )   // 最大温度
                            {
                                accessValue = aux.MaxTemp;
                            }
                            else if (t == AxisType.MinTemp)    // 最小温度  
                            { 
                                accessValue = aux.MinTemp;
                            }
                            else if (t == AxisType.BeginTemp)   // 起始温度  
                            {
                                accessValue = aux.StartTemp;
                            }
                            else if (t == AxisType.EndTemp)   // 结束温度 
                            {
                                accessValue = aux.EndTemp;
                            }
                            else if (t == AxisType.ChgMaxAuxTemperature)   // 充电最大温度 
                            {
                                accessValue = aux.ChgMaxTemp;
                            }
                            else if (t == AxisType.ChgMinAuxTemperature)    // 充电最小温度 
                            {
                                accessValue = aux.ChgMinTemp;
                            }
                            else if (t == AxisType.DChgMaxAuxTemperature)   // 放电最大温度
                            {
                                accessValue = aux.DChgMaxTemp;
                            }
                            else if (t == AxisType.DChgMinAuxTemperature)    // 放电最小温度 
                            {
                                accessValue = aux.DChgMinTemp;
                            }
                            else if (t == AxisType.EndAuxIR)   // 结束内阻 
                            {
                                accessValue = aux.EndIR;
                            }
                            else if (t == AxisType.MaxPressure)   // 最大气压  
                            {
                                accessValue = aux.MaxPressure;
                            }
                            else if (t == AxisType.MinPressure)   // 最小气压  
                            {
                                accessValue = aux.MinPressure;
                            }
                        }

                        // Double.MaxValue or Double.MinValue is an extreme that was never updated,
                        // so it is shown as 0 instead of a huge number.
                        if (accessValue == Double.MaxValue || accessValue == Double.MinValue)
                        {
                            accessValue = 0;
                        }

                        // Aux values use fRange, the channel's parallel range or 1000, together
                        // with the unit type of the display column.
                        str = _sysUnit.ToDisplayValueStr(accessValue, Ut, fRange, false, 0);
                        this.AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                }
            }
            else
            {
                string strValue = string.Empty;
                if (t == AxisType.ChgDChgEff)
                {
                    // The same efficiency settings feed ChgDChgEff and EngEff, and both are shown
                    // with two decimals.
                    double dVal = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    // Efficiency prints as a plain two-decimal number with no unit.
                    strValue = string.Format("{0:F2}", dVal); // 充放电效率
                }
                else if (t == AxisType.EngEff)  // 能量效率
                {
                    double dVal = cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    strValue = string.Format("{0:F2}", dVal);
                }
                else if (t == AxisType.CCap)
                {
                    double dVal = 0;
                    if (chl != null)
                    {
                        // Without a channel there is no VoltRange to pass, so CCap shows 0 in
                        // capacity units.
                        dVal = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                    }
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Capacity, fRange, false, 0);
                }
                else if (t == AxisType.CEff)  // 容量效率
                {
                    double dVal = 0;
                    if (chl != null)
                    {
                        // Shown as a percentage of the cycle capacity. For example, 0.9 against
                        // 1.0 shows 90.00. A zero capacity leaves it at 0.00.
                        double dCcap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        double dCap = cycle.CCap;
                        if (!BTS.IsZero(dCap))
                        {
                            dVal = dCcap * 100 / dCap;
                        }
                    }
                    strValue = string.Format("{0:F2}", dVal);
                }
                else if (t == AxisType.PlatformCap)
                {
                    // Platform values are computed from the file together with the system settings
                    // and the test's NDAX config.
                    double dVal = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Capacity, fRange, false, 0);  // 平台容量
                }
                else if (t == AxisType.PlatTime)   // 平台时间  
                {
                    double dVal = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());
                    // Platform time is formatted as HourTimeMs with range 1000, not with the
                    // channel range.
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.HourTimeMs, 1000, true, 0);
                }
                else if (t == AxisType.PlatCapacityRate) // 平台容量百分比
                {
                    // The platform capacity is converted with the Cap unit index before GetRateStr
                    // formats it.
                    strValue = Curve.GetRateStr(SystemUnit.ToDisplayValue(cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()), Unit.UnitIndex.Cap), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false);
                }
                else if (t == AxisType.PlatCaacityTotal)  // 平台容量百分比
                {
                    // Platform capacity as a percentage of the cycle's platform total. A zero
                    // total gives 0.00 instead of dividing by zero.
                    double dVal = 0;
                    double dTotal = cycle.GetPlatTotalCap(_sysDA);
                    if (!BTS.IsZero(dTotal))
                    {
                        dVal = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100 / dTotal;
                    }
                    strValue = string.Format("{0:F2}", dVal);
                }
                else if (t == AxisType.ChgSupperCap)   // 充电超级电容容量 
                {
                    double dVal = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.SupperCap, fRange, false, 0);  // 充电超级电容容量
                }
                else if (t == AxisType.DChgSupperCep)    // 放电超级电容容量  
                {
                    double dVal = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.SupperCap, fRange, false, 0);  // 超级电容容量
                }
                else if (t == AxisType.MidVolt)   // 中值电压  
                {
                    double dVal = cycle.GetMidVolt(_file);
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Voltage, fRange, false, 0);  // 中值电压
                }
                else if (t == AxisType.DischargeFadingRate)   // 放电容量保持率  
                {
                    // The fading rate is computed over the whole _listCycle, against the cycle ID
                    // that GetAttCycleID returns for the test's config.
                    double dVal = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                    strValue = string.Format("{0:F2}", dVal);
                }
                else if (t == AxisType.BeginTime) // 开始时间
                {
                    // Start and end times are absolute timestamps formatted by _sysUnit.
                    strValue = _sysUnit.ToAbsTimeStr(cycle.StartATime);
                }
                else if (t == AxisType.EndTime) // 结束时间
                {
                    strValue = _sysUnit.ToAbsTimeStr(cycle.EndATime);
                }
                else if (t == AxisType.ChgIR)  // 充电内阻  
                {
                    double dVal = cycle.GetChgIR(_listCycle, _file);
                    // Charge and discharge IR use the whole cycle list and the file, and are
                    // formatted as Resistance1.
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Resistance1, fRange, true, 0);
                }
                else if (t == AxisType.DChgIR) // 放电内阻 
                {
                    double dVal = cycle.GetDChgIR(_listCycle, _file);
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Resistance1, fRange, true, 0);
                }
                else
                {
                    // Every type not handled above falls to the cycle's own formatter, with the
                    // test's config and step plan.
                    strValue = cycle.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                }

                // A non-aux type writes exactly one cell, matching its single header title.
                this.AddSingleCell(strValue, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }
        }



        /// <summary>
        /// Writes the step table. It uses the same stacked-row layout as the cycle table, and steps
        /// can be filtered by index and by charge/discharge type.
        /// </summary>
        void WriteStep()
        {
            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);

            // 工步层
            _btsDbf.AddPdfSingleCell(Resource.Resource.stepLayer, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // Unlike the cycle table, this count is the raw number of display types. Aux types are
            // not expanded per channel here.
            int nColCount = CustomReport.ListStepDisplay.Count;
            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;
            // The header split uses the raw display-type count, while the header loop below adds
            // one title for every matching aux channel.
            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
            
            {
                int index = 0;
                foreach (AxisType t in CustomReport.ListStepDisplay)
                {
                    if (Curve.IsAuxData(t))
                    {
                        Unit.type ut = Curve.UnitType(t, _rateType);
                        foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                        {
                            Unit.type tmpUt = AuxDataType.UnitType(i.AuxDataTypee);
                            if (ut == tmpUt)
                            {
                                // Step aux titles come from the step title map
                                // DicStepDisplayTitle, not the cycle one.
                                string strTitle = this.GetTitle(t, i, CustomReport.DicStepDisplayTitle);
                                this.AddSingleCell(strTitle, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                            }
                        }
                        continue;
                    }

                    {
                        string strTitle = this.GetTitle(t, CustomReport.DicStepDisplayTitle);
                        this.AddSingleCell(strTitle, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                }

                this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                // Same fallback as the cycle table: 1000 without a channel, or else the channel's
                // parallel charge range.
                fRange = chl.ChgParalRange;
            }

            bool bHasAuxData = false;
            foreach (AxisType item in CustomReport.ListStepDisplay)
            {
                if (Curve.IsAuxData(item))
                {
                    bHasAuxData = true;
                    break;
                }
            }

            // Holds the last step that was actually written. Steps filtered out never become
            // lastStep, so StepDCIR pairs each row with the previous written row.
            StepParam lastStep = null;  
            // Steps are taken cycle by cycle in _listCycle order, so rows follow the order of the
            // test.
            foreach (var cycle in _listCycle)
            {
                foreach (StepParam step in cycle.ListStep)
                {
                    // StepIndex is tested inclusively. StepFrom 3 and StepTo 5 keep indices 3, 4
                    // and 5 in every cycle that has them.
                    if (CustomReport.AllStep == true || (step.StepIndex >= CustomReport.StepFrom && step.StepIndex <= CustomReport.StepTo))
                    {
                        // When not all types are chosen, only charge and discharge steps can pass,
                        // and each only if its flag is set. Every other step type is always
                        // skipped.
                        if (!CustomReport.AllStepType)
                        {
                            if (StepType.IsCharge(step.StepTypee))
                            {
                                if (!CustomReport.ChgStepType)
                                {
                                    continue;
                                }
                            }
                            else if (StepType.IsDisCharge(step.StepTypee))
                            {
                                if (!CustomReport.DChgStepType)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }


                        Dictionary<long, AuxStepParam> dicAuxData = new Dictionary<long, AuxStepParam>();
                        if (bHasAuxData == true)
                        {
                            // Aux summaries are limited to this step's SeqID span.
                            dicAuxData = this.GetAuxData(step.StartSeqID, step.EndSeqID);
                        }

                        nCol1 = 0;
                        nCol2 = 1;
                        nCol3 = 2;
                        int index = 0;
                        // Each data row rebuilds its tables with the header's per-row count, so
                        // cells from one step never reach the next.
                        this.InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

                        foreach (AxisType t in CustomReport.ListStepDisplay)
                        {
                            // Each display type may add one cell, or several for aux types, and
                            // index carries the position across types.
                            WriteSingleStepData(step, lastStep, t, fRange, ref index, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3,
                                table1, table2, table3, dicAuxData);
                        }

                        this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

                        lastStep = step;

                    }
                }
            }              
        }

        /// <summary>
        /// Writes one step's cells for one display type. Aux lookup follows the same key rules as
        /// the cycle version, without the charge/discharge temperature cases.
        /// </summary>
        void WriteSingleStepData(StepParam stepData, StepParam lastStep, AxisType t, float fRange, ref int index, int nRowCount, int nMaxColCount,
            ref int nCol1, ref int nCol2, ref int nCol3, PdfPTable table1, PdfPTable table2, PdfPTable table3, Dictionary<long, AuxStepParam> dicAuxStepData)
        {
            string str = String.Empty;

            // This unit type selects the matching aux channels and the format of aux values, as in
            // the cycle version.
            Unit.type Ut = Curve.UnitType(t, _rateType);  // 计算列的类型
            Unit.UnitIndex Ui = _sysUnit.GetUnitIndex(Ut);

            if(Curve.IsAuxData(t))
            {
                foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                {
                    Unit.type tmpUt = AuxDataType.UnitType(i.AuxDataTypee);
                    if (Ut == tmpUt)
                    {
                        AuxStepParam aux = null;
                        
                        if (i.AuxDataTypee == AuxDataType.type.InnerTempercature || i.AuxDataTypee == AuxDataType.type.EnviTempercature || i.AuxDataTypee == AuxDataType.type.PowerEquipmentTemper || i.AuxDataTypee == AuxDataType.type.PowerEquipmentVoltage
                            || i.AuxDataTypee == AuxDataType.type.PowerEquipmentCurrent || i.AuxDataTypee == AuxDataType.type.PowerEquipmentCapacity)
                        {
                            // Checked at both levels before indexing, so a missing key leaves aux
                            // null and the cell shows 0.
                            if (dicAuxStepData.ContainsKey((long)i.AuxID) && dicAuxStepData[(long)i.AuxID].DicCustomValue.ContainsKey(i.NdcDataType))
                            {
                                aux = dicAuxStepData[(long)i.AuxID].DicCustomValue[i.NdcDataType];
                            }
                        }
                        else if ((int)i.AuxDataTypee > 1000) // 自定义类型
                        {
                            if (dicAuxStepData.ContainsKey(i.AuxKey))
                            {
                                aux = dicAuxStepData[i.AuxKey];
                            }
                        }
                        else
                        {
                            if (dicAuxStepData.ContainsKey((long)i.AuxID))
                            {
                                aux = dicAuxStepData[(long)i.AuxID];
                            }
                        }

                        double accessValue = 0;
                        if (aux != null)
                        {
                            if (t == AxisType.MaxVolt)   // 最大电压 
                            {
                                accessValue = aux.MaxVolt;
                            }
                            else if (t == AxisType.MinVolt)    // 最小电压  
                            {
                                accessValue = aux.MinVolt;
                            }
                            else if (t == AxisType.BeginVolt)   // 起始电压 
                            {
                                accessValue = aux.StartVolt;
                            }
                            else if (t == AxisType.EndVolt)   // 结束电压  
                            {
                                accessValue = aux.EndVolt;
                            }
                            else if (t == AxisType.MaxTemp)   // 最大温度
                            {
                                accessValue = aux.MaxTemp;
                            }
                            else if (t == AxisType.MinTemp)    // 最小温度  
                            {
                                accessValue = aux.MinTemp;
                            }
                            else if (t == AxisType.BeginTemp)   // 起始温度  
                            {
                                accessValue = aux.StartTemp;
                            }
                            else if (t == AxisType.EndTemp)   // 结束温度 
                            {
                                accessValue = aux.EndTemp;
                            }
                            else if (t == AxisType.EndAuxIR)   // 结束内阻 
                            {
                                accessValue = aux.EndIR;
                            }
                            else if (t == AxisType.MaxPressure)   // 最大气压  
                            {
                                accessValue = aux.MaxPressure;
                            }
                            else if (t == AxisType.MinPressure)   // 最小气压  
                            {
                                accessValue = aux.MinPressure;
                          
                            }
                        }

                        // Untouched extremes are shown as 0 here too, as in the cycle table.
                        if (accessValue == Double.MaxValue || accessValue == Double.MinValue)
                        {
                            accessValue = 0;
                        }

                        str = _sysUnit.ToDisplayValueStr(accessValue, Ut, fRange, false, 0);
                        this.AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                }
            }
            else
            {
                string strValue = string.Empty;
                if (t == AxisType.StepType)
                {
                    // The step type is shown as text, not as its numeric value.
                    strValue = StepTypeText(stepData.StepTypee);  // 工步类型
                }
                else if (t == AxisType.SupperCapStepCap)   // 超级电容工步容量  
                {
                    double dVal = stepData.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.SupperCap, fRange, false, 0);  // 超级电容容量
                }
                else if (t == AxisType.ChargeMidVolt)   // 充电中值电压 
                {
                    double dVal = stepData.GetChgMidVolt(_file);
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Voltage, fRange, false, 0); // 中值电压
                }
                else if (t == AxisType.DischargeMidVolt)   // 放电中值电压 
                {
                    double dVal = stepData.GetDChgMidVolt(_file);
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Voltage, fRange, false, 0); // 中值电压
                }
                else if (t == AxisType.StepState) // 工步状态
                {
                    // StepState and EndMode both use the step's own formatter. They differ only in
                    // the third argument, true for state and false for end mode.
                    strValue = stepData.ToDisplayValueStr(t, _sysUnit, true, _testInfo.GetNdaxConfig());
                }
                else if (t == AxisType.EndMode) // 工步终止状态
                {
                    strValue = stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig());
                }
                else if (t == AxisType.BeginTime) // 开始时间
                {
                    // Absolute start and end times of the step, formatted by _sysUnit.
                    strValue = _sysUnit.ToAbsTimeStr(stepData.StartATime);
                }
                else if (t == AxisType.EndTime) // 结束时间
                {
                    strValue = _sysUnit.ToAbsTimeStr(stepData.EndATime);
                }
                else if (t == AxisType.StepDCIR) // 工步直流内阻
                {
                    // DCIR needs a previous step, so the first written step shows 0.
                    double dVal = 0;
                    if (lastStep != null)
                    {
                        // Both Dcr settings come from GetDcirConfig and the step plan from
                        // _testInfo. The DCIR field of the result is the value shown.
                        dVal = DcirCalculation.MackSingleDcir(_file, lastStep, stepData, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep()).DCIR;
                    }
                    strValue = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Resistance1, fRange, true, 0);
                }
                else
                {
                    // Any other step type goes to the step's own formatter with the config and
                    // step plan.
                    strValue = stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                }

                this.AddSingleCell(strValue, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }
        }

        /// <summary>
        /// Writes one row per record that passes EnableRecord. The record pass owns the first
        /// DataCount() share of the progress.
        /// </summary>
        void WriteDetail()
        {
            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);

            // 记录层
            _btsDbf.AddPdfSingleCell(Resource.Resource.recordLayer, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // Record columns map one to one onto ListDetailDisplay, with no aux expansion, so the
            // header loop can use i directly as the cell index.
            int nColCount = CustomReport.ListDetailDisplay.Count;
            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;
            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            {
                for (int i = 0; i < nColCount; i++)
                {
                    string strTitle = this.GetTitle(CustomReport.ListDetailDisplay[i], CustomReport.DicDetailDisplayTitle);
                    this.AddSingleCell(strTitle, i, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                }

                this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            // Both start at 0 for this pass and are passed by ref to EnableRecord for every valid
            // record.
            int nRecordCount = 0;
            int nLastSeqID = 0;
            Channel chl = _testInfo.GetChl();

            // Holds a copy of the previous record for DQ and DQ/dV. It is refreshed after each
            // written row, and also before seeking when its SeqID no longer matches, so it stays
            // one record behind _file.
            IBTSFile fileStep = null;

            // Puts _file on record 1 before the loop, so the first Clone makes fileStep a copy of
            // record 1. The first record is then paired with itself for DQ.
            _file.Seek(0, 1);

            // Record positions are 1-based and include DataCount().
            for (uint ui = 1; ui <= _file.DataCount(); ui++)
            {
                if (fileStep == null)
                {
                    fileStep = _file.Clone() as IBTSFile;
                }
                else if (fileStep.SeqID() != _file.SeqID())
                {
                    _file.Clone(fileStep);
                }

                // Key 0 selects the main record at position ui. Positions that are not valid are
                // skipped with no row and no progress update.
                _file.Seek(0,ui);
                if (_file.IsOK())  
                {
                    // Records that EnableRecord rejects also get no row and no progress update.
                    if (this.EnableRecord(ref nRecordCount, ref nLastSeqID))
                    {
                        // A zero range on the current step falls back to the channel's parallel
                        // charge range. With no channel it stays zero.
                        float fRange = _file.CurStepRangeF();
                        if (BTS.IsZero(fRange) && chl != null)
                        {
                            // 如果为0,就从通道中提取电压量程
                            fRange = chl.ChgParalRange;
                        }

                        nCol1 = 0;
                        nCol2 = 1;
                        nCol3 = 2;
                        // The tables are rebuilt for every record, with the per-row count computed
                        // for the header.
                        this.InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

                        for (int t = 0; t < CustomReport.ListDetailDisplay.Count; t++)
                        {
                            AxisType i = CustomReport.ListDetailDisplay[t];

                            string str = string.Empty;
                            if (i == AxisType.StepType)
                            {
                                // The raw step type from the record is cast to the StepType enum
                                // before being turned into text.
                                str = StepTypeText((Common.StepType.type)_file.StepType());  // 工步类型
                            }
                            else if (i == AxisType.PointType)
                            {
                                // PointType in the first column is always "0". Otherwise it is 0
                                // at a step's first record, 1 at its last, and empty in between.
                                if (t == 0)
                                {
                                    str = "0";
                                }
                                else
                                {

                                    // The step containing the current SeqID decides whether the
                                    // record is its first or last point.
                                    StepParam sp = LookForStep(_file.SeqID());
                                    if  (sp != null && sp.StartSeqID == _file.SeqID())
                                    {
                                        str = "0";
                                    }
                                    else if (sp != null && sp.EndSeqID == _file.SeqID())
                                    {
                                        str = "1";
                                    }
                                    else
                                    {
                                        str = "";
                                    }
                                }
                            }
                            else if (i == AxisType.ATime) // 采集时间
                            {
                                str = _sysUnit.ToAbsTimeStr(_file.ATime()); // 采集时间
                            }
                            else if (i == AxisType.ReverseCapacity) // 反向容量
                            {
                                double dVal = 0;
                                // In accumulation mode, charge and discharge records add the
                                // capacity carried over from earlier steps (LastStepCap), so
                                // capacity keeps growing across steps.
                                if (_sysDA.EnableCapAccumulation)
                                {
                                    // Capacity is read in Cap units, so the carried LastStepCap is
                                    // converted with the same Cap index before being added.
                                    dVal = Curve.ToDisplayValue(_file, AxisType.Capacity, Unit.UnitIndex.Cap);
                                    if (StepType.IsCharge((StepType.type)_file.StepType()) || StepType.IsDisCharge((StepType.type)_file.StepType()))
                                    {
                                        StepParam steptData = LookForStep(_file.SeqID());
                                        if (steptData != null)
                                        {
                                            dVal += SystemUnit.ToDisplayValue(steptData.LastStepCap, Unit.UnitIndex.Cap);
                                        }
                                    }
                                }
                                else
                                {
                                    dVal = Curve.ToDisplayValue(_file, AxisType.Capacity, Unit.UnitIndex.Cap);
                                }

                                // GetRateStr formats the capacity using the test's config and step
                                // plan.
                                str = Curve.GetRateStr(dVal, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false);
                            }
                            else if (i == AxisType.ChgCap) // 充电容量
                            {
                                // Charge and discharge capacities come straight from the record in
                                // Cap units, with no carry-over added.
                                str = Curve.GetRateStr(_file.CCap(Unit.UnitIndex.Cap), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false);
                            }
                            else if (i == AxisType.DchgCap) // 放电容量
                            {
                                str = Curve.GetRateStr(_file.DCap(Unit.UnitIndex.Cap), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true, false);
                            }
                            else if (i == AxisType.TotalEng) // 总能量
                            {
                                // Energy columns pass false as the fifth GetRateStr argument,
                                // where the capacity columns pass true.
                                str = Curve.GetRateStr(_file.Eng(Unit.UnitIndex.Eng), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                            }
                            else if (i == AxisType.ChgEng) // 充电能量
                            {
                                str = Curve.GetRateStr(_file.CEng(Unit.UnitIndex.Eng), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                            }
                            else if (i == AxisType.DchgEng) // 放电能量
                            {
                                str = Curve.GetRateStr(_file.DEng(Unit.UnitIndex.Eng), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                            }
                            else if (i == AxisType.DQ) // 充放电DQ
                            {
                                // DQ compares the current record with fileStep, the previous
                                // record.
                                double dDQ = Curve.GetDQDV(_file, fileStep, _testInfo.GetNdaxConfig());
                                str = string.Format("{0:F4}", dDQ);
                            }
                            else if (i == AxisType.DQdivDV) // 充放电DQdDV
                            {
                                // DQ/dV also passes the step plan, and both values print with four
                                // decimals.
                                double dDQ = Curve.GetDQDV(_file, fileStep, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                                str = string.Format("{0:F4}", dDQ);
                            }
                            else if (i == AxisType.ContactIR)  // 交流内阻  
                            {
                                double dIr = Curve.GetContactIR(_file);
                                // Contact IR is formatted with the record's step range, or the
                                // channel range when that is zero.
                                str = _sysUnit.ToDisplayValueStr(dIr, Unit.type.Resistance1, fRange, true, 0);
                            }
                            else if (i == AxisType.CycleID)  // 当前循环
                            {
                                // The cell stays empty when no cycle contains the record's SeqID.
                                CycleParam cycle = LookForCycle(_file.SeqID());
                                if (cycle != null)
                                {
                                    str = cycle.CycleID.ToString();
                                }
                            }
                            else if (i == AxisType.SwitchStatus) // 开关状态
                            {
                                // Bit 0 of IR() holds the switch state and bit 4 (16) holds
                                // polarity protection. A clear bit shows close or positive.
                                if ((_file.IR() & 1) == 0)
                                {
                                    str = Resource.Resource.close;
                                }
                                else
                                {
                                    str = Resource.Resource.Open;
                                }
                            }
                            else if (i == AxisType.PolarProtectStatus) // 极性保护状态
                            {
                                if ((_file.IR() & 16) == 0)
                                {
                                    str = Resource.Resource.positive;
                                }
                                else
                                {
                                    str = Resource.Resource.negative;
                                }
                            }
                            else if (i == AxisType.Capacity) // 精密计算
                            {
                                double dVal = 0.0;
                                if (_sysDA.EnableCapAccumulation)  // 使用累工模式 
                                {
                                    // In accumulation mode the displayed capacity is turned back
                                    // into base units. The base-unit LastStepCap is added, and the
                                    // sum is formatted once.
                                    dVal = _sysUnit.ToBaseValue(Curve.ToDisplayValue(_file,i, _sysUnit), Unit.type.Capacity); // 容量
                                    if (StepType.IsCharge((StepType.type)_file.StepType()) || StepType.IsDisCharge((StepType.type)_file.StepType()))
                                    {
                                        StepParam step = LookForStep(_file.SeqID());
                                        if (step != null)
                                        {
                                            dVal += step.LastStepCap;
                                        }
                                    }
                                    
                                    str = _sysUnit.ToDisplayValueStr(dVal, Unit.type.Capacity, fRange, true, 0);
                                }
                                else
                                {
                                    // Without accumulation, capacity goes through the same general
                                    // formatter as the unlisted types.
                                    str = Curve.ToDisplayValueStr(_file, i, _sysUnit);
                                }
                            }
                            else if (i == AxisType.CapacityPercent) // 容量百分比
                            {
                                double dPercent = 0.0;
                                // One step lookup serves both modes. A null step leaves the
                                // percentage at 0.00.
                                StepParam step = LookForStep(_file.SeqID());   
                                if (_sysDA.EnableCapAccumulation)   // 使用累工模式 
                                {
                                    // Accumulation mode: (record capacity + carried capacity) as a
                                    // percentage of the cycle's accumulated capacity. For example,
                                    // 0.5 + 1.5 of 4.0 gives 50.00. A zero denominator leaves
                                    // 0.00.
                                    if (step != null && !BTS.IsZero(step.AccumulationCapInCycle)) // 防止出现除0的错误
                                    {
                                        double dCap = 0.0;
                                        // The record's capacity is chosen by step type. A step
                                        // that is neither charge nor discharge contributes only
                                        // its carried capacity.
                                        if (StepType.IsCharge((StepType.type)_file.StepType()))
                                        {
                                            dCap = _file.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                                        }
                                        else if (StepType.IsDisCharge((StepType.type)_file.StepType()))
                                        {
                                            dCap = _file.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                                        }
                                        else
                                        {
                                            dCap = _sysUnit.ToDisplayCap(step.LastStepCap);
                                        }
                                    
                                        dPercent = dCap * 100 / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);

                                    }
                                }
                                else if( step != null && !BTS.IsZero(step.Cap)) // 防止出现除0的错误
                                {
                                    // Plain mode divides by the step's own charge or discharge
                                    // capacity. A rest step stays at 0.00.
                                    if (StepType.IsCharge((StepType.type)_file.StepType()))
                                    {
                                        // Example: 0.8 charged against a step CCap of 2.0 gives
                                        // 40.00.
                                        dPercent = _file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.CCap);
                                    }
                                    else if (StepType.IsDisCharge((StepType.type)_file.StepType()))
                                    {
                                        dPercent = _file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.DCap);
                                    }
                                }
                                str = String.Format("{0:F2}", dPercent);
                            }
                            else if (i == AxisType.RealTimeDCIR) // 实时直流内阻
                            {
                                float fDCIR = 0.0f;
                                StepParam step = LookForStep(_file.SeqID());
                                // RealTimeDCIR shows five decimals when GetGittValue provides a
                                // value, and an empty cell otherwise.
                                if (GetGittValue(_listStep, step, _file.SeqID(), ref fDCIR))
                                {
                                    str = fDCIR.ToString("f5");
                                }
                                else
                                {
                                    str = "";
                                }
                            }
                            else
                            {
                                // Every type not listed above uses Curve's general formatter for
                                // the current record.
                                str = Curve.ToDisplayValueStr(_file, i, _sysUnit);
                            }

                            // The column position t is also the cell index, which keeps it in line
                            // with the header.
                            this.AddSingleCell(str, t, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        }

                        // Copies the record just written into fileStep, so the next record's DQ
                        // uses it as the previous point.
                        _file.Clone(fileStep);

                        // All stacked tables for this record are padded and added before the
                        // progress update below.
                        this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

                        // The progress total is DataCount() × _percentCount. The record pass
                        // covers the first DataCount() of it.
                        _currProgress.UpdateProgress(ui, _file.DataCount() * _percentCount);
                    }
                }                
            }
        }

        /// <summary>
        /// Writes sequence ID, absolute time and one column per aux channel of a chosen kind, custom
        /// item and custom D item for every valid record. A missing value writes an empty cell so
        /// later columns do not shift.
        /// </summary>
        void WriteAux()
        {
            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 辅助数据
            _btsDbf.AddPdfSingleCell(Resource.Resource.auxData, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // The 2 is for the sequence-ID and time columns.
            int nColCount = _listAuxDataType.Count + _listCustomItem.Count + _listCustomDItem.Count + 2;

            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;

            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            int index = 0;
            // Sequence ID and absolute time always take the first two item slots of the aux table.
            AddSingleCell(Resource.Resource.seqID, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            AddSingleCell(Resource.Resource.absTime, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            foreach (AuxDataTypeWithFlag i in _listAuxDataType)
            {
                // Kinds that map to NONE never get a title, and neither do kinds not chosen in
                // ListAuxDataType.
                AuxDataType.DataType type = AuxDataType.TypeToDataType(i.AuxDataTypee);
                // The header only includes aux kinds that map to a DataType chosen in
                // ListAuxDataType.
                if (type != AuxDataType.DataType.NONE && CustomReport.ListAuxDataType.Contains(type) == true)
                {
                    String str = AuxDataType.Text(i, true);
                    Unit.type ut = AuxDataType.UnitType(i.AuxDataTypee);
                    // The unit in brackets appears only when the kind has a unit and UnitInTable
                    // is set.
                    if (ut != Unit.type.None && CustomReport.UnitInTable == true)
                    {
                        str += "(" + _sysUnit.GetUnitStr(ut) + ")";
                    }

                    AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                }
            }
            foreach (DataFlag.CustomItem i in _listCustomItem)
            {
                // The title key is built with AuxKey.GetKey from the item's AuxID and custom type.
                AddSingleCell(AuxDataType.Text(DataFlag.ToAuxDataType(i.T), AuxKey.GetKey(i.AuxID, 0, 0, i.CustomType)), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }
            foreach (DataFlag.CustomDItem i in _listCustomDItem)
            {
                AddSingleCell(AuxDataType.Text(DataFlag.ToAuxDataType(i.T), AuxKey.GetKey(i.AuxID, 0, 0, i.CustomType)), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

            // Unlike WriteDetail, every valid record gets a row here. EnableRecord is not
            // consulted.
            for (uint ui = 1; ui <= _file.DataCount(); ui++)
            {
                _file.Seek(0,ui);
                if (_file.IsOK())  
                {
                    nCol1 = 0;
                    nCol2 = 1;
                    nCol3 = 2;
                    InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
                    index = 0;
                    AddSingleCell(_file.SeqID().ToString(), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    // The time uses hyphens between hours, minutes and seconds.
                    AddSingleCell(_file.ATime().ToString("yyyy-MM-dd HH-mm-ss"), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    foreach (AuxDataTypeWithFlag i in _listAuxDataType)
                    {
                        string str = String.Empty;
                        double dVal = 0.0;
                        // Only the kinds the header has titled are written.
                        AuxDataType.DataType type = AuxDataType.TypeToDataType(i.AuxDataTypee);
                        if (type == AuxDataType.DataType.NONE || CustomReport.ListAuxDataType.Contains(type) == false)
                        {
                            continue;
                        }
                        
                        // Kinds from 60000 to 69999 are read from the main record through
                        // GetAuxData9s and shown with range 1000. Other kinds need a seek to their
                        // own AuxKey first.
                        if((int)i.AuxDataTypee > 60000 && (int)i.AuxDataTypee < 69999)
                            {
                                // Seeks the main record again, because an earlier aux cell in this
                                // row may have moved _file to another key.
                                _file.Seek(0, ui);
                                if (!_file.IsOK())
                                {
                                    str = "";
                                    AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                                    continue;
                                }
                                 // The axis type is derived from the kind and the channel's
                                 // AuxKey, and the value is read at the main record.
                                 dVal =_file.GetAuxData9s(AuxDataType.TypeToAxisType9(i.AuxDataTypee,(int)i.AuxKey));
                               
                                Unit.type Ut9 = AuxDataType.UnitType(i.AuxDataTypee);
                                str = _sysUnit.ToDisplayValueStr(dVal, Ut9, 1000, false, 0);
                                AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                                continue;
                               
                            }

                            // This seek moves _file off the main record. Later cells seek again by
                            // their own key, and the next record starts with Seek(0, ui).
                            _file.Seek(i.AuxKey, ui);
                        if (!_file.IsOK())
                        {
                            str = "";
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                            continue;
                        }
                        // The value is read for the channel's kind and data type at the key just
                        // sought.
                        dVal = Curve.GetAuxValue(_file, i.AuxDataTypee, i.NdcDataType);
						
                        Unit.type Ut = AuxDataType.UnitType(i.AuxDataTypee);
                        str = _sysUnit.ToDisplayValueStr(dVal, Ut, _file.CurStepRangeF(), false, 0);
                        AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);                        
                    }

                    foreach (DataFlag.CustomItem i in _listCustomItem)
                    {

                        AuxDataType.DataType tmp = DataFlag.ToDataType(i.T);
                        // Custom items are sought by their AuxID, not by an AuxKey, at the same
                        // record position.
                        _file.Seek(i.AuxID, ui);
                        if (!_file.IsOK())
                        {
                            string str = "";
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                            continue;
                        }
                        {
                            Unit.type Ut = AuxDataType.UnitType(DataFlag.ToAuxDataType(i.T));
                            // The value is read by the item's custom type and the DataType mapped
                            // from its T.
                            double dVal = _file.GetCustomValue(i.CustomType, tmp);
                            string str = _sysUnit.ToDisplayValueStr(dVal, Ut, _file.CurStepRangeF(), false, 0);
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        }
                    }

                    foreach (DataFlag.CustomDItem i in _listCustomDItem)
                    {
                        AuxDataType.DataType tmp = DataFlag.ToDataType(i.T);
                        // Custom D items are sought the same way, by AuxID at position ui.
                        _file.Seek(i.AuxID, ui);
                        if (!_file.IsOK())
                        {
                            string str = "";
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                            continue;
                        }
                        {
                            Unit.type Ut = AuxDataType.UnitType(DataFlag.ToAuxDataType(i.T));
                            double dVal = _file.GetCustomD(i.CustomType);
                            // Custom D values are first converted to base units from their item's
                            // unit, then shown in display units.
                            string str = _sysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(dVal,DataFlag.GetUnit(i.T)), Ut, _file.CurStepRangeF(), true, 0);
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        }


                    }
                    // The row is added even if some cells were left empty by failed seeks, so
                    // every valid record keeps its row.
                    this.AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    // The aux pass reports in the second DataCount() share.
                    _currProgress.UpdateProgress(ui + _file.DataCount(), _file.DataCount() * _percentCount);
                }
            }
        }
        
        /// <summary>
        /// Writes one column per DBC signal. It returns without writing anything if the file is not
        /// an NdcFile or has no readable DBC data.
        /// </summary>
        void WriteDbc()
        {
            if (!(_file is NdcFile))
            {
                return;
            }
            NdcFile ndc = _file as NdcFile;
            if (ndc.ListDbc == null)
            {
                return;
            }
            if (Grouping.GetAllDbcReadCount(ndc.ListDbc) <= 0)
            {
                return;
            }

            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // DBC
            _btsDbf.AddPdfSingleCell("DBC", pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // Two extra items for the sequence-ID and time columns, as in the aux table.
            int nColCount = Grouping.GetAllDbcReadCount(ndc.ListDbc) + 2;

            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;

            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            int index = 0;
            AddSingleCell(Resource.Resource.seqID, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            AddSingleCell(Resource.Resource.absTime, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            // The signal list is fetched once and reused for the header and every row, so the
            // columns stay in the same order.
            List<Tuple<AxisType,string[],DBCSignal>> list = ndc.GetAllDbc();
            foreach (var tuple in list)
            {
                string strUnitName = tuple.Item3.strName;
                if (!string.IsNullOrWhiteSpace(tuple.Item3.Unit))
                {
                    // The unit is appended in brackets only when the signal has one.
                    strUnitName = strUnitName + "(" + tuple.Item3.Unit + ")";
                }
                AddSingleCell(strUnitName, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

            for (uint ui = 1; ui <= _file.DataCount(); ui++)
            {
                // Each record starts from the main record at position ui before the signal seeks.
                _file.Seek(0,ui);
                if (_file.IsOK())  
                {
                    nCol1 = 0;
                    nCol2 = 1;
                    nCol3 = 2;
                    index = 0;
                    InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
                    AddSingleCell(_file.SeqID().ToString(), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    AddSingleCell(_file.ATime().ToString("yyyy-MM-dd HH-mm-ss"), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    foreach (Tuple<AxisType, string[], DBCSignal> tuple in list)
                    {
                        // Each signal is read after a seek to its DBC key for the same record.
                        _file.Seek(AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ui);
                        // The signal value is printed with its default ToString, with no unit
                        // conversion.
                        string str = ndc.DbcValue(tuple.Item3).ToString();;
                        AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                    AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    // DBC, SMBUS, custom-variable and DfParam passes all report from 2 ×
                    // DataCount() upward.
                    _currProgress.UpdateProgress(ui + (int)_file.DataCount() * 2, (int)_file.DataCount() * _percentCount);
                }
            }
        }

        /// <summary>
        /// Same layout as WriteDbc. Errors are logged here and not passed up, so a failure leaves
        /// the rest of the report to be written.
        /// </summary>
        void WriteSmbus()
        {
            try
            {
                if (!(_file is NdcFile))
                {
                    return;
                }
                NdcFile ndc = _file as NdcFile;
                if (ndc.Smbus == null)
                {
                    return;
                }
                if (ndc.Smbus.GetReadCount()  <= 0)
                {
                    return;
                }

                PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
                // SMBUS
                _btsDbf.AddPdfSingleCell("SMBUS", pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
                _btsDbf.AddRow(pt);

                int nCol1 = 0;
                int nCol2 = 1;
                int nCol3 = 2;
                int nMaxColCount = 10;

                // Two extra items for sequence ID and time, as in the other record tables.
                int nColCount = ndc.Smbus.GetReadCount() + 2;

                int nRowCount = 1;
                PdfPTable table1 = null;
                PdfPTable table2 = null;
                PdfPTable table3 = null;

                nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

                int index = 0;
                AddSingleCell(Resource.Resource.seqID, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                AddSingleCell(Resource.Resource.absTime, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                // The register list is fetched once, so the header and the rows use the same
                // order.
                List<Tuple<AxisType, string[], BitRegister>> list = ndc.GetAllSmbus();
                foreach (var tuple in list)
                {
                    string strUnitName = tuple.Item3.Name;
                    if (!string.IsNullOrWhiteSpace(tuple.Item3.Unit))
                    {
                        strUnitName = strUnitName + "(" + tuple.Item3.Unit + ")";
                    }
                    AddSingleCell(strUnitName, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                }

                AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

                for (uint ui = 1; ui <= _file.DataCount(); ui++)
                {
                    _file.Seek(0, ui);
                    if (_file.IsOK())
                    {
                        nCol1 = 0;
                        nCol2 = 1;
                        nCol3 = 2;
                        index = 0;
                        InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
                        AddSingleCell(_file.SeqID().ToString(), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        AddSingleCell(_file.ATime().ToString("yyyy-MM-dd HH-mm-ss"), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        foreach (Tuple<AxisType, string[], BitRegister> tuple in list)
                        {
                            // SMBUS registers are found with the same key function as DBC signals.
                            _file.Seek(AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ui);
                            // The register value is printed with its default ToString, with no
                            // unit conversion.
                            string str = ndc.SmbusValue(tuple.Item3).ToString(); ;
                            AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        }
                        AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                        // Reports progress in the same window as the DBC pass, starting at 2 ×
                        // DataCount().
                        _currProgress.UpdateProgress(ui + (int)_file.DataCount() * 2, (int)_file.DataCount() * _percentCount);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// One column per custom variable. It returns if the file is not an NdcFile or has no
        /// groups.
        /// </summary>
        void WriteCustomVar()
        {
            if (!(_file is NdcFile))
            {
                return;
            }
            NdcFile ndc = _file as NdcFile;
            if (ndc.CusVarGroup == null)
            {
                return;
            }
            if (ndc.CusVarGroup.ListCusGroup.Count <= 0)
            {
                return;
            }

            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 自定义变量
            _btsDbf.AddPdfSingleCell(Resource.Resource.CustomVar, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // One column per custom variable group entry, plus sequence ID and time.
            int nColCount = ndc.CusVarGroup.ListCusGroup.Count + 2;

            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;

            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            int index = 0;
            AddSingleCell(Resource.Resource.seqID, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            AddSingleCell(Resource.Resource.absTime, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            // The variable list is fetched once and reused for the header and every row.
            List<Tuple<AxisType, string[], CustomVar>> list = ndc.GetAllCustomVar();
            foreach (var tuple in list)
            {
                string strUnitName = tuple.Item3.Name;
                if (!string.IsNullOrWhiteSpace(tuple.Item3.Unit))
                {
                    strUnitName = strUnitName + "(" + tuple.Item3.Unit + ")";
                }
                AddSingleCell(strUnitName, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

            for (uint ui = 1; ui <= _file.DataCount(); ui++)
            {
                _file.Seek(0, ui);
                if (_file.IsOK())
                {
                    nCol1 = 0;
                    nCol2 = 1;
                    nCol3 = 2;
                    index = 0;
                    InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
                    AddSingleCell(_file.SeqID().ToString(), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    AddSingleCell(_file.ATime().ToString("yyyy-MM-dd HH-mm-ss"), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    foreach (Tuple<AxisType, string[], CustomVar> tuple in list)
                    {
                        // Custom variables are also located with GetDBCKey on their AuxID, for the
                        // same record position.
                        _file.Seek(AuxKey.GetDBCKey((int)tuple.Item3.AuxID), ui);
                        // The value is printed with its default ToString, with no unit conversion.
                        string str = ndc.CustomVarValue(tuple.Item3).ToString();; 
                        AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                    AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    _currProgress.UpdateProgress(ui + (int)_file.DataCount() * 2, (int)_file.DataCount() * _percentCount);
                }
            }
        }
        
        /// <summary>
        /// Writes the variable-parameter table for files that report Is9s(). Every value is read at
        /// the main record (key 0).
        /// </summary>
        void WriteDfParam()
        {
            if (_file == null || !_file.Is9s())
            {
                return;
            }
            // The parameter list is fetched again here, separately from the check in Run.
            List< Tuple<AxisType, string[], DfParam>> list  = _file.GetDfParam9s();
            if (list == null  || list.Count <= 0)
            {
                return;
            }

            PdfPTable pt = _btsDbf.NewFullPdfPTable(1);
            // 变量参数
            _btsDbf.AddPdfSingleCell(Resource.Resource.VarParam, pt, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);
            _btsDbf.AddRow(pt);

            int nCol1 = 0;
            int nCol2 = 1;
            int nCol3 = 2;
            int nMaxColCount = 10;

            // Two extra items for sequence ID and time.
            int nColCount = list.Count + 2;

            int nRowCount = 1;
            PdfPTable table1 = null;
            PdfPTable table2 = null;
            PdfPTable table3 = null;

            nMaxColCount = InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);

            int index = 0;
            AddSingleCell(Resource.Resource.seqID, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            AddSingleCell(Resource.Resource.absTime, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            foreach (Tuple<AxisType, string[], DfParam> tuple in list)
            {
                // Header text is the parameter's TypeName, with UnitText in brackets when present.
                string strUnitName = tuple.Item3.TypeName;
                if (!string.IsNullOrWhiteSpace(tuple.Item3.UnitText))
                {
                    strUnitName = strUnitName + "(" + tuple.Item3.UnitText + ")";
                }
                AddSingleCell(strUnitName, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
            }

            AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);

            for (uint ui = 1; ui <= _file.DataCount(); ui++)
            {
                _file.Seek(0, ui);
                if (_file.IsOK())
                {
                    nCol1 = 0;
                    nCol2 = 1;
                    nCol3 = 2;
                    index = 0;
                    InitRow(nMaxColCount, nColCount, ref table1, ref table2, ref table3, ref nRowCount);
                    AddSingleCell(_file.SeqID().ToString(), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    AddSingleCell(_file.ATime().ToString("yyyy-MM-dd HH-mm-ss"), index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    foreach (Tuple<AxisType, string[], DfParam> tuple in list)
                    {
                        _file.Seek(0, ui);
                        // Values are looked up by the tuple's AxisType (Item1), not by the DfParam
                        // object.
                        string str = _file.GetDfParamValueStr(tuple.Item1);
                        AddSingleCell(str, index++, nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    }
                    AddRow(nRowCount, nMaxColCount, ref nCol1, ref nCol2, ref nCol3, table1, table2, table3);
                    // Reports progress in the same window as the DBC pass.
                    _currProgress.UpdateProgress(ui + (int)_file.DataCount() * 2, (int)_file.DataCount() * _percentCount);
                }
            }
        }

        /// <summary>
        /// Draws each chosen curve to a bitmap the page width minus 60 by 400 high, and adds it as
        /// an image after a blank spacer row.
        /// </summary>
        void WriteCurve()
        {
            // The width follows the document's page size, so a wider page gives a wider image. The
            // int cast drops any fraction.
            int width = (int)_btsDbf.Doc.PageSize.Width - 60;  // 曲线宽度
            int height = 400;

            foreach (var curve in CustomReport.ListCurve)
            {
                // A one-cell blank row separates each curve image from whatever was added before
                // it.
                PdfPTable pt1 = _btsDbf.NewFullPdfPTable(1);
                _btsDbf.AddPdfSingleCell(" ", pt1, _btsDbf.FontTitleBold, 1, Element.ALIGN_CENTER);

                _btsDbf.AddRow(pt1);

               
                global::Curve.CurverItem ci;
                global::Curve.MultiYDemo multiYDemo;
                // InitCurve builds the curve item and the graph object for this curve at the image
                // size. Both are returned through out parameters.
                InitCurve(curve, width, height,out ci,out multiYDemo);

                var dUnitScale = 1.0;

                // A new CurveDisplay is made for each y line. The scale passed to ResetScale is
                // taken from the last y line, so with no y lines it stays 1.0.
                for (int j = 0; j < curve.ListYLine.Count; j++)
                {
                    // Each display object adds one y line to the shared graph. Later objects draw
                    // into the same multiYDemo rather than into a new graph.
                    CurveDisplay curveControl = new CurveDisplay(curve, multiYDemo, ci);
                    curveControl.CustomReport = CustomReport;
                    // The y line index j tells UpdateSingleLine which entry of ListYLine to plot.
                    this.UpdateSingleLine(curveControl, j);

                    dUnitScale = AuxDataType.GetAuxDataScale9(curve.ListYLine[j].AuxDataType);
                    
                }

                // The unit magnitude comes from the curve item's unit index, and is set before the
                // scale is reset.
                multiYDemo.UnitMag = GetUnitMag(ci.UnitIndex);

                multiYDemo.ResetScale(true, true, -1, dUnitScale);

                // Axes and panes are laid out before DrawToBitmap, so the image shows the final
                // scale.
                multiYDemo.BTSGraphControl.AxisChange();
                multiYDemo.BTSGraphControl.ResizeMasterPane();
                multiYDemo.BTSGraphControl.Invalidate();

                // The bitmap matches the rectangle drawn, so the whole graph control area is
                // captured at width by height.
                Bitmap bitMap = new Bitmap(width, height);
                multiYDemo.BTSGraphControl.DrawToBitmap(bitMap, new System.Drawing.Rectangle(0, 0, width, height));

                // The bitmap is turned into bytes and iText builds an image from them. The image
                // goes straight into Doc, not into a table row.
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(Common.BitmapToXXX.BitmapToBytes(bitMap));
                _btsDbf.Doc.Add(image);

               
            }
        }
    }
}
