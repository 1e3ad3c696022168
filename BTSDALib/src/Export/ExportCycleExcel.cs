/*
 * Builds an Excel cycle report. Run computes per-cycle statistics from the opened test file,
 * creates a workbook, registers the cell styles and a sheet, then saves the workbook to
 * ReportPath. Cells are not added to the sheet object. Instead, CreateSheet attaches
 * SheetData_OnWriteSheet, which streams a header row and one row per cycle straight to a
 * StreamWriter. _listType fixes the column order, and GetTitle, GetUnit and WriteSingleValue are
 * each consulted per column, so a value's header label and its conversion share one unit.
 * Odd-indexed columns get a light cyan fill, and every style id is created in InitStyle before any
 * row is written.
 */
using BTSDALib.Export;
using Common;
using Common.Nda;
using Common.Ndc;
using static Common.Nda.Curve;
using static NPOIStream.CT_SheetData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BTSDALib.Export
{
    public class ExportCycleExcel : ReportBase
    {
        /// <summary>
        /// Filter passed to CycleStatisticsEx. Run fills it from the test's step, the channel's
        /// ranges and the cycle mode.
        /// </summary>
        protected NdcFile.CycleStatisticsCnd _cnd;
        /// <summary>
        /// One entry per cycle, and each entry becomes one data row below the header. It is set in
        /// Run before CreateSheet attaches the row-writing handler.
        /// </summary>
        protected List<CycleParam> _listCycle;

        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// Fill used for every odd-indexed column (1, 3, 5, …), both in the header row and in the
        /// data cells.
        /// </summary>
        private System.Drawing.Color _colorOddCol = System.Drawing.Color.FromArgb(204, 255, 255);

        /// <summary>
        /// Style ids returned by the workbook helper in InitStyle. They are read by the row-writing
        /// code, so InitStyle has to run on the same workbook first.
        /// </summary>
        private UInt32 _styleOddTitle;
        private UInt32 _styleDateTimeEvenCol;
        private UInt32 _styleDateTimeOddCol;
        private UInt32 _stylePercentEvenCol;
        private UInt32 _stylePercentOddCol;

        /// <summary>
        /// Failures are logged and stored in _errCode rather than rethrown, so callers have to
        /// check _errCode. A code that is already set is kept, and only an empty one takes the
        /// exception message.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            try
            {
                LogFile.LogDebug("启动导出");
                // Temp buffering on the file is off for the whole export and is switched back on
                // in the finally block, whether the export succeeds or throws.
                file.EnableTmpBuf = false;
                // Runs before _sysDA, _testInfo and _file are read in the steps below.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                _cnd = new NdcFile.CycleStatisticsCnd();
                _cnd.Aux = false;
                _cnd.SysDa = _sysDA;
                _cnd.Step = _testInfo.GetStep();
                Channel chl = _testInfo.GetChl();
                if (chl != null)
                {
                    _cnd.VoltRange = chl.VoltRange;
                    // The current range is the channel's charge parallel range. Without a channel,
                    // both ranges keep the filter's defaults.
                    _cnd.CurrRange = chl.ChgParalRange;
                }
                _cnd.CycleMode = _sysDA.GetCycleMode(chl, _testInfo.GetNdaxConfig());
                _listCycle = _file.CycleStatisticsEx(_cnd);

                LogFile.LogDebug("创建表");
                NPOI.XSSF.UserModel.XSSFWorkbook wb = _btsExcel.CreateWorkBook(_productVersion, "Cycle Report", NPOI.SS.UserModel.HorizontalAlignment.Right);

                // Styles are created before the sheet and its handler, because WriteSingleValue
                // only reads the stored style ids.
                InitStyle(wb);
                CreateSheet(wb);

                string fn = this.ReportPath;
                _btsExcel.SaveExcel(wb, fn);
                return;
            }
            catch (System.Exception ex)
            {
                LogFile.LogErr(string.Format("ExportCycleExcel {0}", ex.ToString()));
                if(string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
            finally
            {
                file.EnableTmpBuf = true;
            }
        }
        /// <summary>
        /// Registers the styles the row writer uses, each as a pair: plain (Color.Empty) for even
        /// columns and the cyan fill for odd ones. Number styles are registered for i = 0 to 9 in
        /// both fills. Their ids are not kept; WriteSingleValue later fetches number styles through
        /// GetStyle by nRadio and fill.
        /// </summary>
        private void InitStyle(NPOI.XSSF.UserModel.XSSFWorkbook workbook)
        {            
            _styleOddTitle = _btsExcel.AddColorStyle(_colorOddCol, true, workbook,NPOI.SS.UserModel.HorizontalAlignment.Center, null, false);
            for (uint i = 0; i < 10; i++)
            {
                _btsExcel.AddNumberFormatStyle(i, _colorOddCol, workbook, NPOI.SS.UserModel.HorizontalAlignment.Right, null, false);
                _btsExcel.AddNumberFormatStyle(i, Color.Empty, workbook, NPOI.SS.UserModel.HorizontalAlignment.Right, null, false);
            }
            _styleDateTimeEvenCol = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", Color.Empty, workbook, NPOI.SS.UserModel.HorizontalAlignment.Center, null, false);
            _styleDateTimeOddCol = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", _colorOddCol, workbook, NPOI.SS.UserModel.HorizontalAlignment.Center, null, false);
            // The percent styles use the format "0.00%", so a stored ratio of 0.8 displays as
            // 80.00%.
            _stylePercentEvenCol = _btsExcel.AddTimeStyle("0.00%", Color.Empty, workbook, NPOI.SS.UserModel.HorizontalAlignment.Right, null, false);
            _stylePercentOddCol = _btsExcel.AddTimeStyle("0.00%", _colorOddCol, workbook, NPOI.SS.UserModel.HorizontalAlignment.Right, null, false);
        }
        /// <summary>
        /// Column order of the report: a type's position here is its column index, so CycleNO is
        /// column 0 and StartChgCCRate is column 21. A new type also needs a case in GetTitle and
        /// WriteSingleValue. Otherwise its header falls back to Curve.Text and its data cells are
        /// skipped.
        /// </summary>
        private List<AxisType> _listType = new List<AxisType>()
        {
            AxisType.CycleNO,
            AxisType.CChargeCap,
            AxisType.CDischargeCap,
            AxisType.CChargeEng,
            AxisType.CDischargeEng,
            AxisType.StartChgVolt,
            AxisType.EndChgVolt,
            AxisType.StartDChgVolt,
            AxisType.EndDChgVolt,
            AxisType.StartChgCurr,
            AxisType.EndChgCurr,
            AxisType.StartDChgCurr,
            AxisType.EndDChgCurr,
            AxisType.StartChgTemp,
            AxisType.EndChgTemp,
            AxisType.StartDChgTemp,
            AxisType.EndDChgTemp,
            AxisType.StartChgDatetime,
            AxisType.EndChgrDatetime,
            AxisType.StartDChgrDatetime,
            AxisType.EndDChgrDatetime,
            AxisType.StartChgCCRate
        };
        /// <summary>
        /// The sheet is named after the channel, or "sheet1" when the test has no channel.
        /// </summary>
        private NPOI.XSSF.UserModel.XSSFSheet CreateSheet(NPOI.XSSF.UserModel.XSSFWorkbook workbook)
        {
            string sheetName = "sheet1";
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                sheetName = chl.ToString(false);
            }
            NPOI.XSSF.UserModel.XSSFSheet sheet = _btsExcel.CreateSheet(workbook, sheetName, 0, true);

            int nCol = 0;
            foreach (AxisType type in _listType)
            {
                string strTitle = GetTitle(type);
                // Each width is the larger of the data width and the title length plus one. For
                // example, a data width of 10 and a 12-character title give 13.
                int col = Math.Max(GetDataWidth(type), ValueValidate.GetUnicodeLength(strTitle) + 1);
                _btsExcel.SetColWidth(sheet, nCol++, col);
            }
            // Freezes the first row so the header stays in view while scrolling through the
            // cycles.
            sheet.CreateFreezePane(0, 1);
            // This subscription is the only route by which this class writes cells. The sheet
            // returned here otherwise carries just column widths and the freeze pane.
            sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;

            return sheet;
        }

        /// <summary>
        /// Header text for a column: a localized resource string per type, with Curve.Text as the
        /// fallback for unlisted types, followed by the unit from GetUnit in parentheses. For
        /// CChargeCap this is the ccap resource plus "(" + Unit.GetUnit(MAH) + ")". CycleNO, the
        /// datetimes and the CC rate get no suffix because their unit is Null.
        /// </summary>
        protected override string GetTitle(AxisType t)
        {
            string str = string.Empty;
            switch (t)
            {
                case AxisType.CycleNO:
                    str = Common.Resource.Resource.cycleIndex;
                    break;
                case AxisType.CChargeCap:
                    str = Common.Resource.Resource.ccap;
                    break;
                case AxisType.CDischargeCap:
                    str = Common.Resource.Resource.dchgCap;
                    break;
                case AxisType.CChargeEng:
                    str = Common.Resource.Resource.ceng;
                    break;
                case AxisType.CDischargeEng:
                    str = Common.Resource.Resource.deng;
                    break;
                case AxisType.StartChgVolt:
                    str = Common.Resource.Resource.chgStartVolt;
                    break;
                case AxisType.EndChgVolt:
                    str = Common.Resource.Resource.chgEndVoltt;
                    break;
                case AxisType.StartDChgVolt:
                    str = Common.Resource.Resource.dchgStartVolt;
                    break;
                case AxisType.EndDChgVolt:
                    str = Common.Resource.Resource.dchgEndVoltt;
                    break;
                case AxisType.StartChgCurr:
                    str = Common.Resource.Resource.chgStartCurr;
                    break;
                case AxisType.EndChgCurr:
                    str = Common.Resource.Resource.chgEndCurrr;
                    break;
                case AxisType.StartDChgCurr:
                    str = Common.Resource.Resource.dchgStartCurr;
                    break;
                case AxisType.EndDChgCurr:
                    str = Common.Resource.Resource.dchgEndCurrr;
                    break;
                case AxisType.StartChgTemp:
                    str = Common.Resource.Resource.chgStartTemp;
                    break;
                case AxisType.EndChgTemp:
                    str = Common.Resource.Resource.chgEndTemp;
                    break;
                case AxisType.StartDChgTemp:
                    str = Common.Resource.Resource.dchgStartTemp;
                    break;
                case AxisType.EndDChgTemp:
                    str = Common.Resource.Resource.dchgEndTemp;
                    break;
                case AxisType.StartChgDatetime:
                    str = Common.Resource.Resource.chgStartAbsTime;
                    break;
                case AxisType.EndChgrDatetime:
                    str = Common.Resource.Resource.chgEndAbsTime;
                    break;
                case AxisType.StartDChgrDatetime:
                    str = Common.Resource.Resource.dchgStartAbsTime;
                    break;
                case AxisType.EndDChgrDatetime:
                    str = Common.Resource.Resource.dchgEndAbsTime;
                    break;
                case AxisType.StartChgCCRate:
                    str = Common.Resource.Resource.chgCCPercent;
                    break;
                default:
                    str = Common.Nda.Curve.Text(t);
                    break;
            }
            Unit.UnitIndex u = GetUnit(t);
            if (u != Unit.UnitIndex.Null)
            {
                str += "(" + Unit.GetUnit(u) + ")";
            }
            return str;
        }
        /// <summary>
        /// The unit index each column is converted to and labelled with.
        /// </summary>
        private Unit.UnitIndex GetUnit(AxisType t)
        {
            // Types not listed, including CycleNO, the four datetimes and StartChgCCRate, return
            // Null. Null suppresses the header suffix and is passed unchanged to GetRadio and the
            // conversions.
            switch (t)
            {
                case AxisType.CChargeCap:
                case AxisType.CDischargeCap:
                    return Unit.UnitIndex.MAH;
                case AxisType.CChargeEng:
                case AxisType.CDischargeEng:
                    return Unit.UnitIndex.mWh;
                case AxisType.StartChgVolt:
                case AxisType.StartDChgVolt:
                case AxisType.EndChgVolt:
                case AxisType.EndDChgVolt:
                    return Unit.UnitIndex.V;
                case AxisType.EndChgCurr:
                case AxisType.EndDChgCurr:
                case AxisType.StartChgCurr:
                case AxisType.StartDChgCurr:
                    return Unit.UnitIndex.A;
                case AxisType.StartChgTemp:
                case AxisType.EndChgTemp:
                case AxisType.StartDChgTemp:
                case AxisType.EndDChgTemp:
                    return Common.Unit.UnitIndex.Celsius;
                default:
                    break;
            }
            return Unit.UnitIndex.Null;
        }
        /// <summary>
        /// The header is row 0 and the cycle rows follow from row 1, so a cycle's spreadsheet row
        /// is its index in _listCycle plus 1. Each row's cells are written between AddRowHead and
        /// AddRowTail, in _listType order.
        /// </summary>
        void SheetData_OnWriteSheet(object sender, NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            System.IO.StreamWriter sw = e.stream;
            //写标题
            NPOI.OpenXmlFormats.Spreadsheet.CT_Cell cellTitle;
            int nRow = 0;
            _btsExcel.AddRowHead(sw, nRow, 0);
            int nCol = 0;
            foreach (AxisType t in _listType)
            {
                string strTitle = GetTitle(t);
                cellTitle = _btsExcel.GetCellValue(strTitle);
                UInt32 u = _btsExcel.StyleStrMiddle;
                // Odd columns take the tinted title style, and even columns keep the helper's
                // StyleStrMiddle.
                if (nCol % 2 != 0)
                {
                    u = _styleOddTitle;
                }
                _btsExcel.AddCell(sw, nRow, nCol++, cellTitle.v, cellTitle.t, u);
            }
            _btsExcel.AddRowTail(sw);

            // 1000 is the current range used when the test has no channel. It only feeds GetRadio
            // in WriteSingleValue.
            float fCurrRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fCurrRange = chl.ChgParalRange;
            }
            //写数据
            foreach (CycleParam cycle in _listCycle)
            {
                // The pre-increment puts the first cycle on row 1, right after the header.
                _btsExcel.AddRowHead(sw, ++nRow, 0);
                nCol = 0;
                foreach (AxisType t in _listType)
                {
                    WriteSingleValue(cycle, t, fCurrRange, sw, nRow, nCol++);
                }
                _btsExcel.AddRowTail(sw);
            }
        }
        /// <summary>
        /// Writes one cell. It picks nRadio from the unit and current range, picks a style from the
        /// column parity and the kind of value, converts the cycle's stored value into the unit
        /// from GetUnit, and emits the cell at (nRow, nCol).
        /// </summary>
        private void WriteSingleValue(CycleParam cycle, AxisType t, float fCurrRange, System.IO.StreamWriter sw, int nRow, int nCol)
        {
            NPOI.OpenXmlFormats.Spreadsheet.CT_Cell cell = null;
            Unit.UnitIndex u = GetUnit(t);
            int nRadio = Common.Unit.GetRadio(u, fCurrRange);
            // Fixed values override GetRadio: 2 for the CC ratio and 0 for cycle numbers.
            if (t == AxisType.StartChgCCRate)
            {
                nRadio = 2;
            }
            else if (t == AxisType.CycleNO)
            {
                nRadio = 0;
            }
            UInt32 style = 0;
            // Datetime columns ignore nRadio and use the date-time format styles from InitStyle.
            if (t == AxisType.StartChgDatetime || t == AxisType.EndChgrDatetime
                || t == AxisType.StartDChgrDatetime || t == AxisType.EndDChgrDatetime)
            {
                if (nCol % 2 == 0)
                {
                    style = _styleDateTimeEvenCol;
                }
                else
                {
                    style = _styleDateTimeOddCol;
                }
            }
            else
            {
                if (nCol % 2 == 0)
                {
                    style = _btsExcel.GetStyle(nRadio);
                }
                else
                {
                    style = _btsExcel.GetStyle(nRadio, _colorOddCol);
                }
            }
            switch (t)
            {
                case AxisType.CChargeCap:
                    // ToDisplayValue converts the cycle's value into unit u, which is the same
                    // unit shown in this column's header.
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.CCap, u));
                    break;
                case AxisType.CDischargeCap:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DCap, u));
                    break;
                case AxisType.CChargeEng:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.CEng, u));
                    break;
                case AxisType.CDischargeEng:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DEng, u));
                    break;
                case AxisType.StartChgVolt:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.ChgStartVolt, u));
                    break;
                case AxisType.EndChgVolt:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.ChgEndVolt, u));
                    break;
                case AxisType.StartDChgVolt:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DChgStartVolt, u));
                    break;
                case AxisType.EndDChgVolt:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DChgEndVolt, u));
                    break;
                case AxisType.EndChgCurr:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.ChgEndCurr, u));
                    break;
                case AxisType.EndDChgCurr:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DChgEndCurr, u));
                    break;
                case AxisType.StartChgCurr:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.ChgStartCurr, u));
                    break;
                case AxisType.StartDChgCurr:
                    cell = _btsExcel.GetCellValue(SystemUnit.ToDisplayValue(cycle.DChgStartCurr, u));
                    break;
                case AxisType.StartChgTemp:
                    {
                        // Temperatures are not part of the cycle record. They are read from an aux
                        // channel at the record sequence where charge or discharge starts or ends.
                        double temp = GetAuxTemp(cycle.ChgStartSeqID, u);
                        cell = _btsExcel.GetCellValue(temp);
                        break;
                    }
                case AxisType.EndChgTemp:
                    {
                        double temp = GetAuxTemp(cycle.ChgEndSeqID, u);
                        cell = _btsExcel.GetCellValue(temp);
                        break;
                    }
                case AxisType.StartDChgTemp:
                    {
                        double temp = GetAuxTemp(cycle.DChgStartSeqID, u);
                        cell = _btsExcel.GetCellValue(temp);
                        break;
                    }
                case AxisType.EndDChgTemp:
                    {
                        double temp = GetAuxTemp(cycle.DChgEndSeqID, u);
                        cell = _btsExcel.GetCellValue(temp);
                        break;
                    }
                case AxisType.StartChgDatetime:
                    // The time is first turned into a string by _sysUnit, with ABSTIME_INVALID
                    // passed along. The cell is then styled with the date-time format chosen
                    // above.
                    cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.ChgStartATime, Unit.type.ABSTIME_INVALID));
                    break;
                case AxisType.EndChgrDatetime:
                    cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.ChgEndATime, Unit.type.ABSTIME_INVALID));
                    break;
                case AxisType.StartDChgrDatetime:
                    cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.DChgStartATime, Unit.type.ABSTIME_INVALID));
                    break;
                case AxisType.EndDChgrDatetime:
                    cell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.DChgEndATime, Unit.type.ABSTIME_INVALID));
                    break;
                case AxisType.StartChgCCRate:
                    {
                        // With no channel, fCCap stays 0, so the ratio written is 0 whenever CCap
                        // is non-zero.
                        double fCCap = 0;
                        Channel chl = _testInfo.GetChl();
                        if(chl != null)
                        {
                            fCCap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
                        }
                        // Ratio of the CC-phase charge capacity to the total charge capacity. For
                        // example, 800 / 1000 = 0.8, shown as 80.00% by the percent style picked
                        // below, which replaces the number style chosen earlier.
                        double cp = fCCap / cycle.CCap;
                        cell = _btsExcel.GetCellValue(cp);
                        if (nCol % 2 == 0)
                        {
                            style = _stylePercentEvenCol;
                        }
                        else
                        {
                            style = _stylePercentOddCol;
                        }
                        break;
                    }
                case AxisType.CycleNO:
                    cell = _btsExcel.GetCellValue((double)cycle.CycleID);
                    break;
                default:
                    // Types without a case write no cell, which leaves that column empty in the
                    // row.
                    return;
            }
            if (cell == null)
            {
                // A null result from GetCellValue still produces an empty cell, so the position
                // keeps its column style.
                cell = new NPOI.OpenXmlFormats.Spreadsheet.CT_Cell();
            }
            _btsExcel.AddCell(sw, nRow, nCol, cell.v, cell.t, style);
        }
        /// <summary>
        /// Returns 0 when the sequence id is 0, when there is no channel, or when no aux read
        /// succeeds, so a missing reading appears as 0 in the sheet.
        /// </summary>
        private double GetAuxTemp(UInt32 nSeqID, Common.Unit.UnitIndex u)
        {
            if (nSeqID == 0)
            {
                return 0;
            }
            Channel chl = _testInfo.GetChl();
            if (chl == null)
            {
                return 0;
            }
            if (chl.ListAuxChl.Count < 0)
            {
                return 0;
            }
            double dAux = 0;
            // For 4S devices, only the first aux channel is read, and the seek uses its AuxID
            // directly as the key.
            if (Common.DevType.Is4SNormal(chl.DevType))
            {
                if (chl.ListAuxChl.Count > 0)
                {
                    //4S设备只有一个温度辅助通道，兼容旧数据，如果辅助通道是两个，取第一个
                    _file.Seek(chl.ListAuxChl[0].AuxID,nSeqID);
                    if (_file.IsOK())
                    {
                        dAux = _file.Temp(u);
                    }
                }
            }
            else
            {
                // For other devices, the first channel of the two accepted types whose seek
                // succeeds supplies the value. A failed seek moves on to the next channel. The key
                // is built from the AuxID, the adjusted channel type, the TypeID and NDC_AUX_BASE.
                foreach (AuxChl aux in chl.ListAuxChl)
                {
                    if (aux.ChlType == Common.ChlType.type.ChlAuxBase || (int)aux.ChlType == 1103)
                    {
                        //只存在一个辅助类型
                        _file.Seek(Common.Ndc.AuxKey.GetKey(aux.AuxID, (int)aux.ChlType - 100, (int)aux.TypeID, NdcDefine.NDC_DATA_TYPE.NDC_AUX_BASE), nSeqID);
                        if (_file.IsOK())
                        {
                            dAux = _file.AuxValue(u);
                            break;
                        }
                    }
                }
            }
            return dAux;
        }
    }
}
