/*
 * Writes a user-configured CSV report for a battery test file in one of three layouts: per-cycle
 * summaries, per-step summaries, or per-record detail, chosen by CustomReport.CustomTxtType. Run
 * deletes any old report and creates the CsvStreamWriter. CreateHead then writes the title row and
 * an optional unit row, and Run calls the one data writer that matches the layout. Each writer
 * fills the shared _csv grid by row and column, appends it to the file every 999 rows, and appends
 * once more at the end for a partial batch. Cells are placed only by position, so the column order
 * in each data writer must match the order CreateHead produced.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;

using static BTSDALib.Export.ReportBase;

using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;
namespace BTSDALib.Export
{
    /// <summary>
    /// Custom CSV exporter on top of ExportCustomBase. It works on state it does not declare
    /// itself, such as CustomReport, _file, _testInfo, _listCycle, _listAuxDataType and _sysUnit,
    /// and adds only the CSV writer and the logic for each layout.
    /// </summary>
    public class ExportCustomCsv : ExportCustomBase
    {
        /// <summary>
        /// One-based row and column cell buffer that holds at most one batch of rows. It is created
        /// once per Run for ReportPath and reused across batches through Save and Clear.
        /// </summary>
        private CsvStreamWriter _csv;

        /// <summary>
        /// Entry point for one export. Every exception is caught and logged. The first error
        /// message goes into _errCode unless a code is already set, so a caller sees a failure only
        /// through that field and never through an exception.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Called before ReportPath, CustomReport, _file and _testInfo are used in the rest
                // of this method.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // A new tracker over 0..100 is created on each run. The data writers report into
                // it through UpdateProgress(done, total).
                _currProgress = new ExportProgress(this, 0, 100);

                // Any existing report is deleted first so the batched appends below start from an
                // empty file.
                if (File.Exists(ReportPath))
                {
                    LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", ReportPath));
                    File.Delete(ReportPath);
                }

                // Opened after the old file is gone. The header is written through it before any
                // data row.
                _csv = new CsvStreamWriter(ReportPath);

                CreateHead();

                // Any type other than Cycle or Step, including an unexpected value, goes to the
                // detail export.
                if (CustomReport.CustomTxtType == DataType.Cycle)
                {
                    // Cycle and step exports use the file's temporary buffer. Detail export turns
                    // it off, since it seeks record by record.
                    _file.EnableTmpBuf = true;
                    WriteCycleData();
                }
                else if (CustomReport.CustomTxtType == DataType.Step)
                {
                    _file.EnableTmpBuf = true;
                    WriteStepData();
                }
                else
                {
                    _file.EnableTmpBuf = false;
                    // The detail export's work scales with the number of records in the file
                    // rather than with the number of cycles or steps.
                    WriteDetailData();
                }
            }
            catch (Exception e)
            {
                // The full exception text is logged. The partly written report file is left on
                // disk.
                LogFile.LogErr(string.Format("ExportGeneralTxt {0}", e.ToString()));
                // Only the first error is kept. A code that is already set is not overwritten by a
                // later exception.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = e.Message;
                }
            }
        }

        /// <summary>
        /// Writes the header at the start row configured for the chosen layout: titles go in nRow
        /// and, when units have their own row, units go in nRow + 1. Columns start at 1 and advance
        /// once per title, so the final nCol - 1 is the number of cells each data row must fill.
        /// </summary>
        private void CreateHead()
        {
            // This default of 1 is always replaced by one of the three branches below.
            int nRow = 1;
            if (CustomReport.CustomTxtType == DataType.Cycle)
            {
                // Each layout has its own start row, so the header can sit lower in the sheet.
                // This class never writes the cells above it.
                nRow = CustomReport.CycleDataStartRow;
            }
            else if (CustomReport.CustomTxtType == DataType.Step)
            {
                nRow = CustomReport.StepDataStartRow;
            }
            else
            {
                nRow = CustomReport.DetailDataStartRow;
            }

            // Passed to UnitType so an axis unit can depend on the current step's rate type. The
            // single-row writers derive it the same way, so the unit matching in the header and in
            // the data agrees.
            Step.RateType eRateType = _testInfo.GetRateType(_testInfo.GetStep());

            // Header column counter. Data rows restart at column 1 and must end on the same count.
            int nCol = 1;
            if (CustomReport.CustomTxtType == DataType.Cycle) //循环数据
            {
                // Each auxiliary column expands into one column per auxiliary channel of the same
                // unit type. Non-auxiliary columns take exactly one. The unit row goes one row
                // below the title only when units are shown in the table and are not appended to
                // the title.
                foreach (AxisType t in CustomReport.ListCycleDisplay)
                {
                    if (IsAuxData(t))
                    {
                        // Auxiliary channels are matched to the column by unit type only. A column
                        // whose unit matches two channels produces two columns, each titled for
                        // its channel, and a column that matches no channel produces none.
                        Unit.type cyc_type_unit = UnitType(t, eRateType);
                        foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                        {
                            Unit.type auxdatatype_unit = Common.AuxDataType.UnitType(adt.AuxDataTypee);

                            if (cyc_type_unit == auxdatatype_unit)
                            {
                                _csv[nRow, nCol] = GetTitle(t, adt, CustomReport.DicCycleDisplayTitle);
                                if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                                {
                                    // The unit cell of each expanded auxiliary column uses the
                                    // unit of the column's axis, taken from t, not a unit looked
                                    // up from the channel.
                                    _csv[nRow + 1, nCol] = GetUnit(t, true);
                                }
                                nCol++;
                            }
                        }
                    }
                    else
                    {
                        _csv[nRow, nCol] = GetTitle(t, CustomReport.DicCycleDisplayTitle);
                        if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = GetUnit(t, true);
                        }
                        nCol++;
                    }
                }
            }
            else if (CustomReport.CustomTxtType == DataType.Step)  //工步数据
            {
                // Uses the same expansion as the cycle header, but over ListStepDisplay and the
                // step title dictionary. It must stay in step with WriteSingleStepData.
                foreach (AxisType t in CustomReport.ListStepDisplay)
                {
                    if (IsAuxData(t))
                    {
                        Unit.type cyc_type_unit = UnitType(t, eRateType);
                        foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                        {
                            Unit.type auxdatatype_unit = Common.AuxDataType.UnitType(adt.AuxDataTypee);

                            if (cyc_type_unit == auxdatatype_unit)
                            {
                                _csv[nRow, nCol] = GetTitle(t, adt, CustomReport.DicStepDisplayTitle);
                                if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                                {
                                    _csv[nRow + 1, nCol] = GetUnit(t, true);
                                }
                                nCol++;
                            }
                        }
                    }
                    else
                    {
                        _csv[nRow, nCol] = GetTitle(t, CustomReport.DicStepDisplayTitle);
                        if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = GetUnit(t, true);
                        }
                        nCol++;
                    }
                }
            }
            else
            {
                // In the detail layout, axis types are not expanded: each listed axis gives
                // exactly one column, and the auxiliary channels are appended after all of them.
                foreach (AxisType t in CustomReport.ListDetailDisplay) //详细数据
                {
                    _csv[nRow, nCol] = GetTitle(t, CustomReport.DicDetailDisplayTitle);
                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        _csv[nRow + 1, nCol] = GetUnit(t, true);
                    }
                    nCol++;
                }

                //补充辅助通道的数据
                foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                {
                    // A channel whose type maps to UnKnown, or whose data type was not selected,
                    // gets no column. WriteDetailData applies the same test, so the cells line up
                    // with these titles.
                    Common.AuxDataType.DataType ad_type = Common.AuxDataType.TypeToDataType(adt.AuxDataTypee);
                    //如果当前辅助通道存在，且在列表中
                    if (ad_type != Common.AuxDataType.DataType.UnKnown && CustomReport.ListAuxDataType.Contains(ad_type))
                    {
                        // Here the unit is added by this method rather than by GetTitle. It is
                        // either appended in parentheses or written to the unit row, never both,
                        // because the two tests differ only in UnitAppendTitle.
                        string strTitle = Common.AuxDataType.Text(adt, true);
                        Unit.type t_type = Common.AuxDataType.UnitType(adt.AuxDataTypee);
                        // Types with an unknown unit get no unit suffix and no unit cell.
                        if (t_type != Unit.type.UNKNOWN && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            strTitle += "(" + _sysUnit.GetUnitStr(t_type) + ")";
                        }

                        _csv[nRow, nCol] = strTitle;
                        if (t_type != Unit.type.UNKNOWN && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = _sysUnit.GetUnitStr(t_type);
                        }
                        nCol++;
                    }
                }

                // DBC, SMBus and custom-variable columns exist only when the source is an NdcFile.
                // Each signal gets one column in the order GetAllDbc returns, and the detail
                // writer walks that same list again for the values.
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DBCAux) && _file is NdcFile) //DBC
                {
                    NdcFile nFile = (NdcFile)_file;
                    foreach (Tuple<AxisType, string[], DBCSignal> dt in nFile.GetAllDbc())
                    {
                        string tmpStr = dt.Item3.strName;
                        // A blank or whitespace unit leaves the title bare and the unit cell
                        // unwritten, as in the SMBus and custom-variable blocks below.
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            tmpStr = tmpStr + "(" + dt.Item3.Unit + ")";
                        }
                        _csv[nRow, nCol] = tmpStr;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = dt.Item3.Unit;
                        }
                        nCol++;
                    }
                }

                // SMBus register columns come first, then the SMBus string registers. Both groups
                // are switched on by the single SMBusData selection.
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.SMBusData) && _file is NdcFile) //SMBus数据列
                {
                    NdcFile nFile = (NdcFile)_file;
                    foreach (Tuple<AxisType, string[], BitRegister> dt in nFile.GetAllSmbus())
                    {
                        string tmpStr = dt.Item3.Name;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            tmpStr = tmpStr + "(" + dt.Item3.Unit + ")";
                        }
                        _csv[nRow, nCol] = tmpStr;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = dt.Item3.Unit;
                        }
                        nCol++;
                    }

                    //SMBusString
                    foreach (BitRegister bR in nFile.GetAllSmbusString())
                    {
                        // String registers take the name and unit from the register itself instead
                        // of from a tuple.
                        string tmpStr = bR.Name;
                        if (!string.IsNullOrWhiteSpace(bR.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            tmpStr = tmpStr + "(" + bR.Unit + ")";
                        }
                        _csv[nRow, nCol] = tmpStr;
                        if (!string.IsNullOrWhiteSpace(bR.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = bR.Unit;
                        }
                        nCol++;
                    }
                }


                //CustomVar自定义数据
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.CustomVar) && _file is NdcFile)
                {
                    NdcFile nFile = (NdcFile)_file;
                    // One column per custom variable, with the title and unit handled the same way
                    // as for DBC signals.
                    foreach (Tuple<AxisType, string[], CustomVar> dt in nFile.GetAllCustomVar())
                    {
                        string tmpStr = dt.Item3.Name;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            tmpStr = tmpStr + "(" + dt.Item3.Unit + ")";
                        }
                        _csv[nRow, nCol] = tmpStr;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.Unit) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = dt.Item3.Unit;
                        }
                        nCol++;
                    }
                }
                // DF parameter columns depend on Is9s rather than on the file being an NdcFile,
                // and this block also tests _file for null.
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DFParam) && _file != null && _file.Is9s())
                {
                    // Titles come from TypeName. The detail writer later reads each value by the
                    // tuple's axis type, Item1, in the same order.
                    foreach (Tuple<AxisType, string[], DfParam> dt in _file.GetDfParam9s())
                    {
                        string tmpStr = dt.Item3.TypeName;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.UnitText) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            // Tests UnitText for emptiness but appends Unit.ToString() to the
                            // title, whereas the unit row writes UnitText.
                            tmpStr = tmpStr + "(" + dt.Item3.Unit.ToString() + ")";
                        }
                        _csv[nRow, nCol] = tmpStr;
                        if (!string.IsNullOrWhiteSpace(dt.Item3.UnitText) && CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            _csv[nRow + 1, nCol] = dt.Item3.UnitText;
                        }
                        nCol++;
                    }
                }
            }

            // Writes the title and unit rows first. Save(false) presumably begins the file, and
            // the data batches use Save(true) to append after it. Clear resets the row numbering
            // so the data can start again at row 1.
            _csv.Save(false);
            _csv.Clear();
        }

        /// <summary>
        /// Writes one row per selected cycle of _listCycle, in list order. Each row is built by
        /// calling WriteSingleCycleData once per display axis. That method advances nCol itself, so
        /// one auxiliary axis can fill several columns.
        /// </summary>
        private void WriteCycleData()
        {
            // The range defaults to 1000 when no channel is known. Otherwise the channel's charge
            // parallel range is used for value formatting.
            float fRange = 1000;
            // The channel is read once and used for every row. With a null channel the CC capacity
            // columns show 0 and the CV time and CV capacity cells stay empty.
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // Computed once before the loop, since the display list does not change during the
            // export.
            bool bHasAuxData = false;
            foreach (AxisType t in CustomReport.ListCycleDisplay)
            {
                if (IsAuxData(t))
                {
                    bHasAuxData = true;
                    break;
                }
            }

            int nRow = 1;
            // Progress uses i over the whole list count. Cycles outside the range write no row and
            // move the bar only when a later selected cycle is written.
            for (int i = 0; i < _listCycle.Count; i++)
            {
                CycleParam cycle = _listCycle[i];

                // The cycle range is inclusive at both ends. With AllCycle set, the range is
                // ignored.
                if (CustomReport.AllCycle || cycle.CycleID >= CustomReport.CycleFrom && cycle.CycleID <= CustomReport.CycleTo)
                {
                    // The auxiliary summary is looked up only when some chosen column is
                    // auxiliary, which avoids a per-cycle scan otherwise. With no auxiliary
                    // columns the dictionary stays empty.
                    Dictionary<long, AuxStepParam> dicAuxCycleData = new Dictionary<long, AuxStepParam>();
                    if (bHasAuxData)
                    {
                        // Looked up over the cycle's sequence span. WriteSingleCycleData reads the
                        // result by AuxID or by AuxKey, depending on the channel type.
                        dicAuxCycleData = GetAuxData(cycle.StartSeqID, cycle.EndSeqID);
                    }
                    int nCol = 1;
                    foreach (AxisType t in CustomReport.ListCycleDisplay)
                    {
                        // nCol is passed by ref, so each call continues from where the previous
                        // axis stopped.
                        WriteSingleCycleData(t, cycle, chl, fRange, nRow, ref nCol, dicAuxCycleData);
                    }

                    // Reported before the batch check, so it counts rows placed in the buffer, not
                    // rows already saved.
                    _currProgress.UpdateProgress(i, _listCycle.Count);
                    // nRow counts rows within the current batch, not within the whole report.
                    nRow++;

                    // The writer buffers at most about 1000 rows. Every 999 rows it appends them
                    // to the file and clears, and nRow goes back to 1. For example, row 1000 of
                    // the report is written as buffer row 1 of the second batch.
                    if (nRow >= 1000)
                    {
                        _csv.Save(true);
                        _csv.Clear();
                        nRow = 1;
                    }
                }
            }

            // Saves any partial batch left over. When nRow is 1 the buffer was already saved, or
            // no rows were written.
            if (nRow > 1) _csv.Save(true);
        }
    
        /// <summary>
        /// Writes the cell or cells for one axis of one cycle row and moves nCol past them. An
        /// auxiliary axis writes one cell per channel with a matching unit. Every other axis writes
        /// exactly one cell, even when it is empty, so the column positions hold.
        /// </summary>
        private void WriteSingleCycleData(AxisType t, CycleParam cycle, Channel chl, float fRange, int nRow, ref int nCol, Dictionary<long, AuxStepParam> dicAuxCycleData)
        {
            // The rate type and unit are recomputed for every cell, the same way CreateHead
            // derives them, so that channel matching by unit agrees with the header.
            Step.RateType eRateType = _testInfo.GetRateType(_testInfo.GetStep());
            Unit.type t_type = UnitType(t, eRateType);
            // t_index is used only by the CV time branch, to choose between numeric and string
            // formatting.
            Unit.UnitIndex t_index = _sysUnit.GetUnitIndex(t_type);

            if (IsAuxData(t))
            {
                // One column is written per auxiliary channel whose unit matches the column's
                // unit. This has to stay in step with the matching loop in CreateHead, or the
                // values shift out of line with their titles.
                foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                {
                    Unit.type auxdatatype_unit = Common.AuxDataType.UnitType(adt.AuxDataTypee);
                    if (t_type == auxdatatype_unit)
                    {
                        // Reset for each channel, so one channel's summary never carries into the
                        // next cell.
                        AuxStepParam sCurrentAux = null;
                        // These auxiliary types keep their values in DicCustomValue under the NDC
                        // data type. Type codes above 1000 are keyed by AuxKey, and all others by
                        // AuxID.
                        if (adt.AuxDataTypee == Common.AuxDataType.type.engTemp || adt.AuxDataTypee == Common.AuxDataType.type.SupperCap ||
                            adt.AuxDataTypee == Common.AuxDataType.type.EngEff || adt.AuxDataTypee == Common.AuxDataType.type.DBCTemp ||
                            adt.AuxDataTypee == Common.AuxDataType.type.DBCVolt || adt.AuxDataTypee == Common.AuxDataType.type.PressureAux)
                        {
                            // Both the channel entry and its per-type custom value must exist.
                            // Otherwise sCurrentAux stays null and the cell shows 0.
                            if (dicAuxCycleData.ContainsKey(adt.AuxID) && dicAuxCycleData[adt.AuxID].DicCustomValue.ContainsKey(adt.NdcDataType))
                            {
                                sCurrentAux = dicAuxCycleData[adt.AuxID].DicCustomValue[adt.NdcDataType];
                            }
                        }
                        else if ((int)adt.AuxDataTypee > 1000)
                        {
                            if (dicAuxCycleData.ContainsKey(adt.AuxKey))
                            {
                                sCurrentAux = dicAuxCycleData[adt.AuxKey];
                            }
                        }
                        else
                        {
                            if (dicAuxCycleData.ContainsKey(adt.AuxID))
                            {
                                sCurrentAux = dicAuxCycleData[adt.AuxID];
                            }
                        }

                        // The default of 0 also covers a channel with no summary and an axis type
                        // that none of the fields below matches.
                        double Auxvalue = 0;
                        if (sCurrentAux != null)
                        {
                            // Maps the column's axis to the matching field of the channel's
                            // summary. The cycle writer also maps charge and discharge
                            // temperatures and pressure, which the step writer does not.
                            if (t == AxisType.MaxVolt) Auxvalue = sCurrentAux.MaxVolt;
                            else if (t == AxisType.MinVolt) Auxvalue = sCurrentAux.MinVolt;
                            else if (t == AxisType.StartVolt) Auxvalue = sCurrentAux.StartVolt;
                            else if (t == AxisType.EndVolt) Auxvalue = sCurrentAux.EndVolt;
                            else if (t == AxisType.MaxTemp) Auxvalue = sCurrentAux.MaxTemp;
                            else if (t == AxisType.MinTemp) Auxvalue = sCurrentAux.MinTemp;
                            else if (t == AxisType.StartTemp) Auxvalue = sCurrentAux.StartTemp;
                            else if (t == AxisType.EndTemp) Auxvalue = sCurrentAux.EndTemp;
                            else if (t == AxisType.ChgMaxTemp) Auxvalue = sCurrentAux.ChgMaxTemp;
                            else if (t == AxisType.ChgMinTemp) Auxvalue = sCurrentAux.ChgMinTemp;
                            else if (t == AxisType.DChgMaxTemp) Auxvalue = sCurrentAux.DChgMaxTemp;
                            else if (t == AxisType.DChgMinTemp) Auxvalue = sCurrentAux.DChgMinTemp;
                            else if (t == AxisType.EndIR) Auxvalue = sCurrentAux.EndIR;
                            else if (t == AxisType.MaxPressure) Auxvalue = sCurrentAux.MaxPressure;
                            else if (t == AxisType.MinPressure) Auxvalue = sCurrentAux.MinPressure;

                        }
                        // A MaxValue or MinValue sentinel means no sample was recorded for that
                        // channel, so the column shows 0.
                        if (Auxvalue == double.MaxValue || Auxvalue == double.MinValue)
                        {
                            Auxvalue = 0;
                        }
                        // Auxiliary values are formatted with the last flag false, while most
                        // computed cycle columns below pass true.
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(Auxvalue, t_type, fRange, false);
                    }
                }
            }
            else
            {
                if (t == AxisType.Eff)//效率
                {
                    // The efficiency settings come from the channel and the NDAX configuration.
                    // The result is written as a plain number with two decimals, without unit
                    // conversion.
                    double dEff = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    _csv[nRow, nCol++] = string.Format("{0:F2}", dEff);
                }
                else if (t == AxisType.EngEff)
                {
                    // Energy efficiency uses the same settings object as Eff and the same
                    // two-decimal format.
                    double dEngEff = cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
                    _csv[nRow, nCol++] = String.Format("{0:F2}", dEngEff);
                }
                else if (t == AxisType.CCCap)
                {
                    double dCap = 0;
                    if (chl != null)
                    {
                        // CC capacity needs the channel's voltage range. Without a channel the
                        // cell is 0, formatted as Ah.
                        dCap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                    }

                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(dCap, Unit.type.AH, fRange, true);
                }
                else if (t == AxisType.CCap_Percent)
                {
                    double dCap_Percent = 0;
                    if (chl != null)
                    {
                        double dtmpCCCap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        double dtmpDCCap = cycle.CCap;
                        // The ratio is charge CC capacity over the cycle's CCap, in percent, e.g.
                        // 800 / 1000 gives 80.00. A zero denominator leaves the value at 0.
                        if (!BTS.IsZero(dtmpDCCap))
                        {
                            dCap_Percent = dtmpCCCap * 100 / dtmpDCCap;
                        }
                    }

                    _csv[nRow, nCol++] = string.Format("{0:F2}", dCap_Percent);
                }
                else if (t == AxisType.PlatCap)
                {
                    // Plateau capacity is computed from the file and the analysis settings each
                    // time it is needed. PlatRate and PlatPercent make the same call again.
                    double platCap = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(platCap, Unit.type.AH, fRange, true);
                }
                else if (t == AxisType.PlatTime)
                {
                    double platTiime = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(platTiime, Unit.type.S, fRange, true);
                }
                else if (t == AxisType.PlatRate)//平台倍率
                {
                    double platCap = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    // The plateau capacity is first converted with the ma unit index, then
                    // GetRateStr turns it into the rate text.
                    _csv[nRow, nCol++] = GetRateStr(SystemUnit.ToDisplayValue(platCap, Unit.UnitIndex.ma), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
                }
                else if (t == AxisType.PlatPercent)
                {
                    double platRate = 0;
                    double dt_plat_total_cap = cycle.GetPlatTotalCap(_sysDA);
                    // The plateau percentage is plateau capacity times 100 over the total plateau
                    // capacity. A zero total gives 0.
                    if (!BTS.IsZero(dt_plat_total_cap))
                    {
                        platRate = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100 / dt_plat_total_cap;
                    }

                    _csv[nRow, nCol++] = string.Format("{0:F2}", platRate);
                }
                else if (t == AxisType.SupPlatCap)
                {
                    double platCap = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    // Both SupPlatCap columns are formatted as mAh, while PlatCap and CCCap use
                    // Ah.
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(platCap, Unit.type.mAH, fRange, true);
                }
                else if (t == AxisType.SupPlatCap_DChg)
                {
                    double platCap = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(platCap, Unit.type.mAH, fRange, true);
                }
                else if (t == AxisType.MidPointV)
                {
                    double midVoltage = cycle.GetMidVolt(_file);
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(midVoltage, Unit.type.V, fRange, true);
                }
                else if (t == AxisType.FadingRate)
                {
                    // The fading rate is taken relative to the cycle that GetAttCycleID selects,
                    // and it receives the whole cycle list, not only this cycle.
                    double fadingRate = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                    _csv[nRow, nCol++] = string.Format("{0:F2}", fadingRate);
                }
                else if (t == AxisType.StartTime)
                {
                    // Absolute times are rendered in the unit system's date-time format. EndTime
                    // below does the same.
                    string strStartTime = _sysUnit.ToAbsTimeStr(cycle.StartATime, Unit.type.DATE_TIME);
                    _csv[nRow, nCol++] = strStartTime;
                }
                else if (t == AxisType.EndTime)
                {
                    string strEndTime = _sysUnit.ToAbsTimeStr(cycle.EndATime, Unit.type.DATE_TIME);
                    _csv[nRow, nCol++] = strEndTime;
                }
                else if (t == AxisType.PlatEndV)
                {
                    string strValue = "";
                    uint cycleEndSeqID = 0;

                    // Steps are searched in cycle order. If the cycle has no discharge step,
                    // cycleEndSeqID stays 0 and the cell is empty.
                    foreach (StepParam sItem in cycle.ListStep)
                    {
                        if (StepType.IsDisCharge(sItem.StepTypee))
                        {
                            // A discharge step whose start and end sequence are equal has no
                            // second point, so the column stays empty.
                            if (sItem.StartSeqID == sItem.EndSeqID) break;

                            // Reads the record one after the first discharge step's start. Only
                            // the first discharge step in the cycle is examined.
                            cycleEndSeqID = sItem.StartSeqID + 1;
                            break;
                        }
                    }

                    if (cycleEndSeqID != 0)
                    {
                        // Saves the file cursor (aux key and sequence) before reading the first
                        // discharge point, and restores it afterwards so the caller's position is
                        // unchanged.
                        long lTempKey = _file.CurrAuxKey();
                        uint uiTempSeqID = _file.SeqID();

                        // Aux key 0 selects the main-channel record. If that record is not valid,
                        // the cell stays empty, but the cursor is still restored.
                        _file.Seek(0, cycleEndSeqID);
                        if (_file.IsOK())
                        {
                            // VoltStr formats the voltage of that record through the unit system.
                            strValue = _file.VoltStr(_sysUnit, false);
                        }
                        _file.Seek(lTempKey, uiTempSeqID);
                    }

                    _csv[nRow, nCol++] = strValue;
                }
                else if (t == AxisType.CV_Time)
                {
                    if (chl != null)
                    {
                        // CV time is always formatted with a fixed range of 1000 rather than
                        // fRange.
                        double cvTime = cycle.GetCVTime(_testInfo.GetStep(), _file, chl.VoltRange);

                        if (t_index == Unit.UnitIndex.Second || t_index == Unit.UnitIndex.Minute)
                        {
                            string strCVTime = _sysUnit.ToDisplayValueStr(cvTime, Unit.type.S, 1000, true);
                            _csv[nRow, nCol++] = strCVTime;
                        }
                        else
                        {
                            // For time units other than seconds or minutes the value is passed as
                            // a string, with the formatter's last flag false.
                            _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(cvTime.ToString(), Unit.type.S, 1000, false);
                        }
                    }
                    else
                    {
                        // Without a channel the column is still advanced and left empty, so later
                        // columns keep their positions.
                        nCol++;
                    }
                }
                else if (t == AxisType.CV_Cap)
                {
                    if (chl != null)
                    {
                        double cvCap = cycle.GetCVCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        // CV capacity is formatted as text against the channel's charge current
                        // range, not through the generic Ah formatter.
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayCapStr(cvCap.ToString(), chl.ChgCurrRange);
                    }
                    else
                    {
                        nCol++;
                    }
                }
                else if (t == AxisType.ChgIR)
                {
                    // Charge and discharge IR receive the whole cycle list as well as the file.
                    double dChgIR = cycle.GetChgIR(_listCycle, _file);
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(dChgIR, Unit.type.Res, fRange, true);
                }
                else if (t == AxisType.DChgIR)
                {
                    double dDChgIR = cycle.GetDChgIR(_listCycle, _file);
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(dDChgIR, Unit.type.Res, fRange, true);
                }
                else
                {
                    // Any other axis is formatted by the cycle itself, with a fixed range of 1000.
                    _csv[nRow, nCol++] = cycle.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), 1000);
                }
            }
        }

        /// <summary>
        /// Writes one row per step that passes the index and type filters, walking the cycles in
        /// order and the steps within each cycle. It batches rows the same way as WriteCycleData.
        /// lastStep is kept across cycle boundaries, so the first written step of a cycle is paired
        /// with the last written step of the previous cycle.
        /// </summary>
        private void WriteStepData()
        {
            // Same range fallback as the cycle export: 1000 when there is no channel.
            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            bool bHasAuxData = false;
            foreach (AxisType t in CustomReport.ListStepDisplay)
            {
                if (IsAuxData(t))
                {
                    bHasAuxData = true;
                    break;
                }
            }

            // Lives across all cycles and is not reset per cycle.
            StepParam lastStep = null;
            int nRow = 1;
            // A cycle whose steps all fail the filters is still walked, but writes nothing.
            for (int i = 0; i < _listCycle.Count; i++)
            {
                CycleParam cycle = _listCycle[i];

                for (int j = 0; j < cycle.ListStep.Count; j++)
                {
                    StepParam stepData = cycle.ListStep[j];

                    // Step filtering is by StepIndex, not by cycle, so a StepFrom..StepTo range
                    // selects those steps in every cycle.
                    if (CustomReport.AllStep || (stepData.StepIndex >= CustomReport.StepFrom && stepData.StepIndex <= CustomReport.StepTo))
                    {
                        // When not all step types are chosen, only charge and discharge steps can
                        // pass the filter, each gated by its own flag. Rest and every other step
                        // type are always skipped.
                        if (!CustomReport.AllStepType)
                        {
                            if (StepType.IsCharge(stepData.StepTypee))
                            {
                                if (!CustomReport.ChgStepType) continue;
                            }
                            else if (StepType.IsDisCharge(stepData.StepTypee))
                            {
                                if (!CustomReport.DChgStepType) continue;
                            }
                            else
                            {
                                continue;
                            }
                        }

                        // Empty unless an auxiliary column is selected, as in the cycle export.
                        // The lookup covers the step's own sequence span.
                        Dictionary<long, AuxStepParam> dicAuxStepData = new Dictionary<long, AuxStepParam>();
                        if (bHasAuxData)
                        {
                            dicAuxStepData = GetAuxData(stepData.StartSeqID, stepData.EndSeqID);
                        }

                        int nCol = 1;
                        foreach (AxisType t in CustomReport.ListStepDisplay)
                        {
                            // The previous written step is passed for the DCIR column. The other
                            // columns ignore it.
                            WriteSingleStepData(stepData, lastStep, t, fRange, nRow, ref nCol, dicAuxStepData);
                        }

                        // The row counter advances only for steps that were written.
                        nRow++;

                        if (nRow >= 1000)
                        {
                            _csv.Save(true);
                            _csv.Clear();
                            nRow = 1;
                        }

                        // Step progress is computed from the current cycle's step count. When
                        // cycles have different step counts the value is only approximate, and it
                        // is overwritten by the per-cycle update after the inner loop.
                        _currProgress.UpdateProgress(i + cycle.ListStep.Count + j, _listCycle.Count * cycle.ListStep.Count);
                        // lastStep is updated only for steps that passed the filters, so DCIR
                        // pairs each written step with the previous written step, not the previous
                        // step in the file.
                        lastStep = stepData;
                    }
                }

                _currProgress.UpdateProgress(i, _listCycle.Count);
            }

            // Saves the last partial batch, as in the cycle export.
            if (nRow > 1) _csv.Save(true);
        }

        /// <summary>
        /// Step-row counterpart of WriteSingleCycleData. An auxiliary axis writes one cell per
        /// unit-matched channel from the step's summary, and every other axis writes exactly one
        /// cell. It maps fewer summary fields than the cycle version, so charge and discharge
        /// temperature and pressure axes show 0 here.
        /// </summary>
        private void WriteSingleStepData(StepParam stepData, StepParam lastStep, AxisType t, float fRange, int nRow, ref int nCol, Dictionary<long, AuxStepParam> dicAuxStepData)
        {
            Step.RateType eRateType = _testInfo.GetRateType(_testInfo.GetStep());
            Unit.type t_type = UnitType(t, eRateType);
            Unit.UnitIndex t_index = _sysUnit.GetUnitIndex(t_type);

            if (IsAuxData(t))
            {
                foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                {
                    Unit.type auxdatatype_unit = Common.AuxDataType.UnitType(adt.AuxDataTypee);
                    if (t_type == auxdatatype_unit)
                    {
                        AuxStepParam sCurrentAux = null;
                        // Channels are looked up under the same three cases as in the cycle
                        // writer: a custom value under NdcDataType, AuxKey for codes above 1000,
                        // and AuxID otherwise.
                        if (adt.AuxDataTypee == Common.AuxDataType.type.engTemp || adt.AuxDataTypee == Common.AuxDataType.type.SupperCap ||
                            adt.AuxDataTypee == Common.AuxDataType.type.EngEff || adt.AuxDataTypee == Common.AuxDataType.type.DBCTemp ||
                            adt.AuxDataTypee == Common.AuxDataType.type.DBCVolt || adt.AuxDataTypee == Common.AuxDataType.type.PressureAux)
                        {
                            if (dicAuxStepData.ContainsKey(adt.AuxID) && dicAuxStepData[adt.AuxID].DicCustomValue.ContainsKey(adt.NdcDataType))
                            {
                                sCurrentAux = dicAuxStepData[adt.AuxID].DicCustomValue[adt.NdcDataType];
                            }
                        }
                        else if ((int)adt.AuxDataTypee > 1000)
                        {
                            if (dicAuxStepData.ContainsKey(adt.AuxKey))
                            {
                                sCurrentAux = dicAuxStepData[adt.AuxKey];
                            }
                        }
                        else
                        {
                            if (dicAuxStepData.ContainsKey(adt.AuxID))
                            {
                                sCurrentAux = dicAuxStepData[adt.AuxID];
                            }
                        }
                        double Auxvalue = 0;
                        if (sCurrentAux != null)
                        {
                            if (t == AxisType.MaxVolt) Auxvalue = sCurrentAux.MaxVolt;
                            else if (t == AxisType.MinVolt) Auxvalue = sCurrentAux.MinVolt;
                            else if (t == AxisType.StartVolt) Auxvalue = sCurrentAux.StartVolt;
                            else if (t == AxisType.EndVolt) Auxvalue = sCurrentAux.EndVolt;
                            else if (t == AxisType.MaxTemp) Auxvalue = sCurrentAux.MaxTemp;
                            else if (t == AxisType.MinTemp) Auxvalue = sCurrentAux.MinTemp;
                            else if (t == AxisType.StartTemp) Auxvalue = sCurrentAux.StartTemp;
                            else if (t == AxisType.EndTemp) Auxvalue = sCurrentAux.EndTemp;
                            else if (t == AxisType.EndIR) Auxvalue = sCurrentAux.EndIR;

                        }
                        // Sentinel values become 0, as they do for cycles.
                        if (Auxvalue == double.MaxValue || Auxvalue == double.MinValue)
                        {
                            Auxvalue = 0;
                        }
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(Auxvalue, t_type, fRange, false);
                    }
                }
            }
            else
            {
                if (t == AxisType.StepType)
                {
                    // Uses the same StepTypeText helper as the detail export.
                    _csv[nRow, nCol++] = StepTypeText(stepData.StepTypee);
                }
                else if (t == AxisType.StepPlatCap)
                {
                    // Step plateau capacity comes from GetSupperCap and is shown in mAh.
                    double platCap = stepData.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(platCap, Unit.type.mAH, fRange, true);
                }
                else if (t == AxisType.StepMidPointV)
                {
                    double midVolt = stepData.GetChgMidVolt(_file);
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(midVolt, Unit.type.V, fRange, true);
                }
                else if (t == AxisType.StepMidPointV_DChg)
                {
                    double midVolt = stepData.GetDChgMidVolt(_file);
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(midVolt, Unit.type.V, fRange, true);
                }
                else if (t == AxisType.StepTime)
                {
                    double iValue = stepData.TestTime;
                    // Unless single-step time is chosen, the step time includes the accumulated
                    // time of the earlier steps.
                    if (!_sysDA.IsDisplaySignelStepTime)
                    {
                        // For example, a step time of 120 with 3600 accumulated before it is
                        // written as 3720, before unit conversion.
                        iValue += stepData.LastStepTotalTime;
                    }
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(iValue, Unit.type.S, 1000, false);
                }
                else if (t == AxisType.StepCycleID)
                {
                    // The cycle ID is formatted by the step without the step argument that the
                    // default branch passes.
                    _csv[nRow, nCol++] = stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig());
                }
                else if (t == AxisType.StepStartTime)
                {
                    _csv[nRow, nCol++] = _sysUnit.ToAbsTimeStr(stepData.StartATime, Unit.type.DATE_TIME);
                }
                else if (t == AxisType.StepEndTime)
                {
                    _csv[nRow, nCol++] = _sysUnit.ToAbsTimeStr(stepData.EndATime, Unit.type.DATE_TIME);
                }
                else if (t == AxisType.StepDCIR1)
                {
                    double dDcir_1 = 0;
                    // The first written step has no predecessor, so its DCIR is written as 0.
                    if (lastStep != null)
                    {
                        // DCIR is computed from the previous and the current written step, using
                        // the Dcr1 and Dcr2 values of the DCIR configuration.
                        DcirParam dr = DcirCalculation.MackSingleDcir(_file, lastStep, stepData, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, _testInfo.GetStep());
                        dDcir_1 = dr.DCIR;
                    }
                    _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(dDcir_1, Unit.type.Res, fRange, true);
                }
                else
                {
                    // All remaining axes are formatted by the step itself.
                    _csv[nRow, nCol++] = stepData.ToDisplayValueStr(t, _sysUnit, false, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                }
            }
        }

        /// <summary>
        /// Writes one row per record of the file, from sequence 1 to DataCount, for each record
        /// that passes EnableRecord. Each row first gets the main-channel axes from the record at
        /// aux key 0. The code then seeks, at the same sequence, to each selected auxiliary, DBC,
        /// SMBus, custom-variable and DF source. prvFile holds the previous main record, so dQ/dV
        /// can be taken between consecutive points.
        /// </summary>
        private void WriteDetailData()
        {
            // Filter state passed to EnableRecord by ref. It persists from record to record.
            int currPercent = 0;
            int percentCount = 0;

            int nRow = 1;
            // Clone of the previous main-channel record. It is created on the first pass and
            // overwritten in place after that.
            IBTSFile prvFile = null;
            // Used only as the range fallback for a record whose step range is zero.
            Channel chl = _testInfo.GetChl();

            // Rewinds to the first main-channel record (aux key 0, sequence 1) before the loop;
            // records are addressed from 1, so uiIndex runs from 1 to DataCount inclusive.
            _file.Seek(0, 1);
            // Computed once, so every detail row uses the same rate type for its unit lookup.
            Step.RateType eRateType = _testInfo.GetRateType(_testInfo.GetStep());

            // DataCount is evaluated again on each pass. A record that fails to seek is skipped
            // and gets no row.
            for (uint uiIndex = 1; uiIndex <= _file.DataCount(); uiIndex++)
            {
                //保留上一条记录的指针
                if (prvFile == null)
                {
                    // On the first pass the clone copies the record at sequence 1, so the first
                    // row's previous point is that row itself.
                    prvFile = _file.Clone();
                }
                else
                {
                    // prvFile is refreshed here only when the sequence changed and _file still
                    // sits on the main channel (aux key 0), so an auxiliary seek left over from
                    // the last row never becomes the previous point.
                    if (prvFile.SeqID() != _file.SeqID() && _file.CurrAuxKey() == 0)
                    {
                        _file.Clone(prvFile);
                    }
                }

                // Each row starts by seeking the main-channel record at this index, which undoes
                // any auxiliary seeks from the previous row.
                _file.Seek(0, uiIndex);
                if (!_file.IsOK()) continue;

                #region 过滤数据
                // A record rejected here writes no row and leaves nRow unchanged.
                if (!EnableRecord(ref currPercent, ref percentCount)) continue;
                #endregion

                //测试数据
                float fRange = _file.CurStepRangeF();
                // A record with a zero step range falls back to the channel's charge parallel
                // range, when a channel exists.
                if (BTS.IsZero(_file.CurStepRangeF()) && chl != null) fRange = chl.ChgParalRange;

                int nCol = 1;
                foreach (AxisType t in CustomReport.ListDetailDisplay)
                {
                    // t_index comes from Curve.UnitType here and is used only by the TestTime
                    // column.
                    Unit.UnitIndex t_index = _sysUnit.GetUnitIndex(Curve.UnitType(t, eRateType));

                    if (t == AxisType.StepType)
                    {
                        _csv[nRow, nCol++] = StepTypeText((StepType.type)_file.StepType());
                    }
                    else if (t == AxisType.StepStart)
                    {
                        // uiIndex starts at 1, so this branch is never taken here; every row goes
                        // through the step lookup below.
                        if (uiIndex == 0)
                        {
                            _csv[nRow, nCol++] = "0";
                        }
                        else
                        {
                            // A record outside every listed step leaves the column empty.
                            StepParam step = LookForStep(_file.SeqID());
                            if (step != null && step.StartSeqID == _file.SeqID())
                            {
                                // A record at the step's first sequence is marked 0 and one at its
                                // last sequence 1. A single-record step passes the start test
                                // first, so it is marked 0.
                                _csv[nRow, nCol++] = "0";
                            }
                            else if (step != null && step.EndSeqID == _file.SeqID())
                            {
                                _csv[nRow, nCol++] = "1";
                            }
                            else
                            {
                                _csv[nRow, nCol++] = "";
                            }
                        }
                    }
                    else if (t == AxisType.AbsTime)
                    {
                        _csv[nRow, nCol++] = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.DATE_TIME);
                    }
                    else if (t == AxisType.Cap)
                    {
                        double capValue = 0;
                        if (_sysDA.EnableCapAccumulation)
                        {
                            // This display value uses ma units, and LastStepCap is converted to
                            // the same units before it is added. The Caps column instead adds in
                            // base units.
                            capValue = Curve.ToDisplayValue(_file, AxisType.Caps, Unit.UnitIndex.ma);
                            // Earlier step capacity is added only for charge and discharge
                            // records. Other step types show the raw record capacity.
                            if (StepType.IsCharge((StepType.type)_file.StepType()) || StepType.IsDisCharge((StepType.type)_file.StepType()))
                            {
                                // The step is looked up by sequence number. With no step found, no
                                // accumulated capacity is added.
                                StepParam curStep = LookForStep(_file.SeqID());
                                if (curStep != null)
                                {
                                    capValue += SystemUnit.ToDisplayValue(curStep.LastStepCap, Unit.UnitIndex.ma);
                                }
                            }
                        }
                        else
                        {
                            capValue = Curve.ToDisplayValue(_file, AxisType.Caps, Unit.UnitIndex.ma);
                        }

                        // The capacity is formatted by GetRateStr together with the NDAX
                        // configuration and the current step.
                        _csv[nRow, nCol++] = GetRateStr(capValue, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    }
                    else if (t == AxisType.CCap)
                    {
                        _csv[nRow, nCol++] = GetRateStr(_file.CCap(Unit.UnitIndex.ma), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    }
                    else if (t == AxisType.DCap)
                    {
                        _csv[nRow, nCol++] = GetRateStr(_file.DCap(Unit.UnitIndex.ma), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit);
                    }
                    else if (t == AxisType.Eng)
                    {
                        // The energy columns pass two false flags to GetRateStr, while the
                        // capacity columns use its defaults.
                        _csv[nRow, nCol++] = GetRateStr(_file.Eng(Unit.UnitIndex.mwh), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                    }
                    else if (t == AxisType.CEng)
                    {
                        _csv[nRow, nCol++] = GetRateStr(_file.CEng(Unit.UnitIndex.mwh), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                    }
                    else if (t == AxisType.DEng)
                    {
                        _csv[nRow, nCol++] = GetRateStr(_file.DEng(Unit.UnitIndex.mwh), _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false, false);
                    }
                    else if (t == AxisType.DQDV)
                    {
                        // dQ/dV is taken between this record and prvFile. The step variant below
                        // also passes the current step.
                        double dDQDV = Curve.GetDQDV(_file, prvFile, _testInfo.GetNdaxConfig());
                        _csv[nRow, nCol++] = string.Format("{0:F4}", dDQDV);
                    }
                    else if (t == AxisType.DQDV_Step)
                    {
                        double dDQDV = Curve.GetDQDV(_file, prvFile, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                        _csv[nRow, nCol++] = string.Format("{0:F4}", dDQDV);
                    }
                    else if (t == AxisType.ContactIR)
                    {
                        double contactIR = Curve.GetContactIR(_file);
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(contactIR, Unit.type.Res, fRange, true);
                    }
                    else if (t == AxisType.CycleID)
                    {
                        // A record outside every listed cycle gets an empty cycle cell.
                        CycleParam cycle = LookForCycle(_file.SeqID());
                        if (cycle != null)
                        {
                            _csv[nRow, nCol++] = cycle.CycleID.ToString();
                        }
                        else
                        {
                            _csv[nRow, nCol++] = "";
                        }
                    }
                    else if (t == AxisType.pauseOnOff)
                    {
                        // Bit 0 of the IR field gives the pause state, and bit 4 (value 16) the
                        // current direction.
                        if ((_file.IR() & 0x01) == 0)
                        {
                            _csv[nRow, nCol++] = Common.Resource.Resource.close;
                        }
                        else
                        {
                            _csv[nRow, nCol++] = Common.Resource.Resource.Open;
                        }
                    }
                    else if (t == AxisType.CurrDir)
                    {
                        if ((_file.IR() & 16) == 0) //最高位为0表示正（x0x,x16x）
                        {
                            _csv[nRow, nCol++] = Common.Resource.Resource.positive;
                        }
                        else
                        {
                            _csv[nRow, nCol++] = Common.Resource.Resource.negative;
                        }
                    }
                    else if (t == AxisType.Caps)
                    {
                        double capValue = 0;
                        if (_sysDA.EnableCapAccumulation)
                        {
                            // The ma-unit capacity is converted back to base units, so LastStepCap
                            // can be added without conversion.
                            capValue = SystemUnit.ToBaseValue(_file.Cap(Unit.UnitIndex.ma), Unit.UnitIndex.ma);
                            if (StepType.IsCharge((StepType.type)_file.StepType()) || StepType.IsDisCharge((StepType.type)_file.StepType()))
                            {
                                StepParam curStep = LookForStep(_file.SeqID());
                                if (curStep != null)
                                {
                                    capValue += curStep.LastStepCap;
                                }
                            }
                        }
                        else
                        {
                            capValue = SystemUnit.ToBaseValue(_file.Cap(Unit.UnitIndex.ma), Unit.UnitIndex.ma);
                        }

                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(capValue, Unit.type.AH, fRange, true);
                    }
                    else if (t == AxisType.TestTime)
                    {
                        ulong stepTime = 0;
                        // The file type decides the source. One kind records total time directly,
                        // while the other adds LastStepTotalTime to the step's test time.
                        if (_file.Is9s())
                        {
                            if (!_sysDA.IsDisplaySignelStepTime)
                            {
                                stepTime = _file.TotalTime();
                            }
                            else
                            {
                                stepTime = _file.TestTime();
                            }
                        }
                        else
                        {
                            stepTime = _file.TestTime();
                            if (!_sysDA.IsDisplaySignelStepTime)
                            {
                                StepParam curStep = LookForStep(_file.SeqID());
                                if (curStep != null)
                                {
                                    stepTime += (ulong)curStep.LastStepTotalTime;
                                }
                            }
                        }
                        // Formatted by the static SystemUnit helper with the unit index of this
                        // axis. WorkTime, by contrast, always formats seconds through _sysUnit.
                        _csv[nRow, nCol++] = SystemUnit.ToDisplayValueStr(stepTime, t_index, fRange, true);
                    }
                    else if (t == AxisType.StepCap)
                    {
                        double dStepCapPer = 0;

                        // Looked up once for both accumulation branches. A null step leaves the
                        // percentage at 0.
                        StepParam curStep = LookForStep(_file.SeqID());
                        if (_sysDA.EnableCapAccumulation)
                        {
                            // With capacity accumulation on, the percentage is the point's charge
                            // or discharge capacity plus earlier accumulated capacity, taken over
                            // the cycle's accumulated capacity. Other step types use the
                            // accumulated part only. A zero denominator gives 0.
                            if (curStep != null && !BTS.IsZero(curStep.AccumulationCapInCycle))
                            {
                                double dCapValue;
                                if (StepType.IsCharge((StepType.type)_file.StepType()))
                                {
                                    dCapValue = _file.CCap(_sysUnit) + _sysUnit.ToDisplayCap(curStep.LastStepCap);
                                }
                                else if (StepType.IsDisCharge((StepType.type)_file.StepType()))
                                {
                                    dCapValue = _file.DCap(_sysUnit) + _sysUnit.ToDisplayCap(curStep.LastStepCap);
                                }
                                else
                                {
                                    dCapValue = _sysUnit.ToDisplayCap(curStep.LastStepCap);
                                }
                                // For example, 30 in this step plus 20 accumulated before it, over
                                // 200 accumulated in the cycle, gives 25.00.
                                dStepCapPer = dCapValue * 100 / _sysUnit.ToDisplayCap(curStep.AccumulationCapInCycle);
                            }
                        }
                        else
                        {
                            if (curStep != null && !BTS.IsZero(curStep.Cap))
                            {
                                // Without accumulation, only charge and discharge points get a
                                // percentage against the step's own CCap or DCap. Others stay at
                                // 0.
                                if (StepType.IsCharge((StepType.type)_file.StepType()))
                                {
                                    // For example, 500 charged so far against a step CCap of 2000
                                    // gives 25.00.
                                    dStepCapPer = _file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(curStep.CCap);
                                }
                                else if (StepType.IsDisCharge((StepType.type)_file.StepType()))
                                {
                                    dStepCapPer = _file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(curStep.DCap);
                                }
                            }

                        }
                        _csv[nRow, nCol++] = string.Format("{0:F2}", dStepCapPer);
                    }
                    else if (t == AxisType.GITTPulseTime)
                    {
                        float fGITTPulseTime = 0;
                        // GetGittValue receives the full step list, the current step and the
                        // sequence, and fills fGITTPulseTime only when it returns true.
                        StepParam curStep = LookForStep(_file.SeqID());
                        // If no GITT value exists for this point, the column is empty. Otherwise
                        // it is written to 5 decimals.
                        if (GetGittValue(_listStep, curStep, _file.SeqID(), ref fGITTPulseTime))
                        {
                            _csv[nRow, nCol++] = fGITTPulseTime.ToString("f5");
                        }
                        else
                        {
                            _csv[nRow, nCol++] = "";
                        }
                    }
                    else if (t == AxisType.WorkTime)
                    {
                        // Work time ignores the single-step display setting: 9s files use total
                        // time, and other files always add the time of earlier steps.
                        ulong stepTime = 0;
                        if (_file.Is9s())
                        {
                            stepTime = _file.TotalTime();
                        }
                        else
                        {
                            stepTime = _file.TestTime();

                            StepParam curStep = LookForStep(_file.SeqID());
                            if (curStep != null)
                            {
                                stepTime += (ulong)curStep.LastStepTotalTime;
                            }
                        }
                        // Uses the record's own step range, not the fallback held in fRange.
                        _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr((double)stepTime, Unit.type.S, _file.CurStepRangeF(), false);
                    }
                    else
                    {
                        // Any other axis goes through Curve's generic formatter while the file
                        // sits on the main record.
                        _csv[nRow, nCol++] = Curve.ToDisplayValueStr(_file, t, _sysUnit, false, 0, 0);
                    }

                }

                // Copies the current record into prvFile before the auxiliary, DBC, SMBus and
                // custom-variable seeks below move _file, so the next row's dQ/dV has this
                // main-channel record as its previous point.
                _file.Clone(prvFile);
                //辅助通道数据
                foreach (AuxDataTypeWithFlag adt in _listAuxDataType)
                {
                    // Uses the same channel filter as CreateHead, so each auxiliary cell lands
                    // under its title. An unreadable record writes an empty cell, which keeps the
                    // columns aligned.
                    Common.AuxDataType.DataType TmpAuxDataType_Index = Common.AuxDataType.TypeToDataType(adt.AuxDataTypee);
                    if (TmpAuxDataType_Index != Common.AuxDataType.DataType.UnKnown && CustomReport.ListAuxDataType.Contains(TmpAuxDataType_Index))
                    {
                        double value = 0;
                        // Extension types whose code lies strictly between 60000 and 69999 are
                        // read from the main record (aux key 0) through GetAuxData9s. All other
                        // types seek to their own auxiliary key.
                        if ((int)adt.AuxDataTypee > 60000 && (int)adt.AuxDataTypee < 69999)  //新的扩展数据
                        {
                            // Seeks the main record again, because an earlier channel in this loop
                            // may have moved the cursor.
                            _file.Seek(0, uiIndex);
                            if (!_file.IsOK())
                            {
                                _csv[nRow, nCol++] = "";
                            }
                            else
                            {
                                // These values are formatted with a fixed range of 1000 rather
                                // than fRange.
                                value = _file.GetAuxData9s(Common.AuxDataType.TypeToAxisType9(adt.AuxDataTypee, (int)adt.AuxKey));
                                Unit.type t_type = Common.AuxDataType.UnitType(adt.AuxDataTypee);
                                _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, t_type, 1000, true);
                            }
                        }
                        else
                        {
                            // Seeks to the channel's own key at the same sequence number.
                            _file.Seek(adt.AuxKey, uiIndex);
                            if (!_file.IsOK())
                            {
                                _csv[nRow, nCol++] = "";
                            }
                            else
                            {
                                // A non-zero range read from the auxiliary record replaces the
                                // row's range, and stays in use for the auxiliary columns that
                                // follow in this row.
                                if (!BTS.IsZero(_file.CurStepRangeF()))
                                {
                                    fRange = _file.CurStepRangeF();
                                }
                                //本行有辅助数据
                                value = Curve.GetAuxValue(_file, adt.AuxDataTypee, adt.NdcDataType);
                                Unit.type t_type = Common.AuxDataType.UnitType(adt.AuxDataTypee);
                                _csv[nRow, nCol++] = _sysUnit.ToDisplayValueStr(value, t_type, fRange, true);
                            }
                        }
                    }
                }

                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DBCAux) && _file is NdcFile) //DBC
                {
                    NdcFile nFile = (NdcFile)_file;
                    foreach (Tuple<AxisType, string[], DBCSignal> dt in nFile.GetAllDbc())
                    {
                        // Each DBC, SMBus and custom-variable signal is read after a seek to its
                        // own key for the same sequence. The column order must match the order
                        // CreateHead used for the titles.
                        _file.Seek(AuxKey.GetDBCKey((int)dt.Item3.AuxID), uiIndex);
                        _csv[nRow, nCol++] = nFile.DbcValue(dt.Item3).ToString();
                    }
                }

                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.SMBusData) && _file is NdcFile) //SMBus数据列
                {
                    NdcFile nFile = (NdcFile)_file;
                    foreach (Tuple<AxisType, string[], BitRegister> dt in nFile.GetAllSmbus())
                    {
                        // SMBus registers get their key from GetDBCKey with their AuxID, the same
                        // key function the DBC signals use.
                        _file.Seek(AuxKey.GetDBCKey((int)dt.Item3.AuxID), uiIndex);
                        _csv[nRow, nCol++] = nFile.SmbusValue(dt.Item3).ToString();
                    }
                    // SMBus string registers are written without a seek, so their value comes from
                    // whichever record the SMBus loop above left the cursor on.
                    foreach (BitRegister bR in nFile.GetAllSmbusString())
                    {
                        _csv[nRow, nCol++] = bR.StringData;
                    }
                }
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.CustomVar) && _file is NdcFile) //CustomVar
                {
                    NdcFile nFile = (NdcFile)_file;
                    foreach (Tuple<AxisType, string[], CustomVar> dt in nFile.GetAllCustomVar())
                    {
                        // Custom variables also get their key from GetDBCKey, seeking once per
                        // variable.
                        _file.Seek(AuxKey.GetDBCKey((int)dt.Item3.AuxID), uiIndex);
                        _csv[nRow, nCol++] = nFile.CustomVarValue(dt.Item3).ToString();
                    }
                }
                if (CustomReport.ListAuxDataType.Contains(Common.AuxDataType.DataType.DFParam) && _file != null && _file.Is9s())
                {
                    foreach (Tuple<AxisType, string[], DfParam> dt in _file.GetDfParam9s())
                    {
                        // DF values are read from the main record, with a new seek before each
                        // one.
                        _file.Seek(0, uiIndex);
                        _csv[nRow, nCol++] = _file.GetDfParamValueStr(dt.Item1);
                    }
                }
                nRow++;

                // Same 999-row batching as in the summary exports.
                if (nRow >= 1000)
                {
                    _csv.Save(true);
                    _csv.Clear();
                    nRow = 1;
                }

                // Progress is the record index over DataCount, so skipped records still move it
                // forward.
                _currProgress.UpdateProgress((int)uiIndex, (int)_file.DataCount());
            }

            // Saves the last partial batch. After this the file cursor stays on the last record
            // that was sought.
            if (nRow > 1) _csv.Save(true);
        }
    }
}
