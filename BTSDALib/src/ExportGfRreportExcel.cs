/*
 * Produces multi-channel battery test reports as XLSX workbooks with optional cycle, step, record
 * and chart sheets, each in a Vertical, Vertical2 or Horizontal layout. ExportSingleTask only
 * creates the sheets and hooks their OnWriteSheet event; the rows are streamed into each sheet's
 * XML later, while SaveExcel serialises the workbook, by SheetData_OnWriteSheet dispatching on the
 * sheet index that CreateSheet set from the DataType value. Every writer moves a ref column index
 * in the same order that ExportTitleRow and SetColWidth use, skipping whole column blocks for
 * channels or steps without data, so each cell stays under its title. Cycle and record cells also
 * log their row spans per channel and column in _allChlLineData, which the line-chart handler
 * turns into native chart series, while picture curves are drawn to bitmaps before saving. Record
 * rows past ExcelMaxRow go to numbered continuation files that resume from the shared _rowIndex
 * and _dicSeqID positions.
 */
using BTSDALib.Export;
using Common;
using Common.Nda;
using Common.Ndc;
using static Common.Nda.Curve;
using Curve;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static Common.Step;
using static Common.Unit;

namespace BTSDALib
{
    /// <summary>
    /// Fills each sheet from two per-channel maps keyed by the task's channel keys: _dicCycles,
    /// which gives cycle and step statistics plus test info, and _dicNdc, which gives the record
    /// file, its test info and a LastData copy. Most writers check one or both maps before touching
    /// a channel, and a channel missing from them usually still has its column block skipped so the
    /// channels after it stay aligned.
    /// </summary>
    public class ExportGfRreportExcel : ExportGfRreportBase
    {
        #region excel
        /// <summary>
        /// One helper serves every workbook this instance writes, the main file and each
        /// continuation file alike. It creates workbooks and sheets, maps decimal counts to cell
        /// styles, and writes row heads, cells and row tails into the sheet stream that the write
        /// handler receives.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// The task being exported. It is set before any sheet is created because SetColWidth reads
        /// it while sizing columns, and it stays in place for the OnWriteSheet handlers that run
        /// later, during SaveExcel and every continuation save.
        /// </summary>
        private ExportTask _currTask;

        /// <summary>
        /// The cycle sheet of the main file. SetLineChart points single-span cycle-axis series at
        /// this sheet, so such charts read the cycle sheet cells directly instead of helper
        /// formulas.
        /// </summary>
        private XSSFSheet _sheetCycle;
        private XSSFSheet _sheetStep;
        /// <summary>
        /// The record sheet of the main file only; the record sheets of continuation files are not
        /// kept. SetLineChart uses it as the data sheet for single-span series whose X axis is not
        /// CycleID.
        /// </summary>
        private XSSFSheet _sheetData;
        /// <summary>
        /// Next record sequence ID to scan, per channel key, for the horizontal record layout. The
        /// values are 1-based and only move forward while rows are written.
        /// </summary>
        private Dictionary<string, uint> _dicSeqID = new Dictionary<string, uint>();
        /// <summary>
        /// Cycle statistics of the channel currently being drawn as a picture curve. InitCurveData
        /// reads its sequence ranges and UpdateSingleLine passes it to CurveSplit, so it must be
        /// set before either runs; ExportCurve sets it to null before each channel.
        /// </summary>
        protected List<CycleParam> _listCycle;
        /// <summary>
        /// Series fetched by InitCurveData for the line being drawn. The list is replaced on every
        /// fetch and holds the sequence IDs at position 0, the record-level series next and the
        /// cycle-level series last.
        /// </summary>
        protected List<CurveDatas> _listCurveData = new List<CurveDatas>();

        /// <summary>
        /// Creates the enabled sheets in the order cycle, step, record, curve; draws picture curves
        /// when that graph type is chosen; then saves, which is the moment all sheet rows are
        /// streamed. The continuation loop afterwards reads _rowCount as the record writer left it,
        /// so the number of extra files depends on what the save wrote.
        /// </summary>
        internal override void ExportSingleTask(ExportTask task)
        {
            // Must come first: CreateSheet calls SetColWidth, which reads
            // _currTask.ListTaskInfo[0] and looks channels up in the per-channel maps.
            _currTask = task;
            string strTitle = string.Format("BTSClient {0}({1})(R3)", ProductVersion.ToString(), "2023.10.31");
            string strSubTitle = string.Format("Multi Chl Report");
            // Every workbook of this task, including each continuation file, is created with the
            // same title and subtitle, right-aligned.
            XSSFWorkbook workbook = _btsExcel.CreateWorkBook(strTitle, strSubTitle, NPOI.SS.UserModel.HorizontalAlignment.Right);
            // _sheetCount counts only the cycle, step and record sheets; the curve sheet created
            // below does not increase it.
            _sheetCount = 0;
            string strSheetName;
            // Each sheet kind is independent. A disabled kind is simply not created, so the write
            // handler never receives its index and its writer never runs for this task.
            if (_config.ExportCycle)
            {
                //Cycle
                strSheetName = GetSheetName(DataType.Cycle);
                _sheetCycle = CreateSheet(workbook, strSheetName, DataType.Cycle, task);
                _sheetCount++;
            }
            if (_config.ExportStep)
            {
                //Step
                strSheetName = GetSheetName(DataType.Step);
                _sheetStep = CreateSheet(workbook, strSheetName, DataType.Step, task);
                _sheetCount++;
            }
            if (_config.ExportDetail)
            {
                //Detail
                strSheetName = GetSheetName(DataType.Detail);
                // The record sheet's index is the DataType.Detail value, and the write handler
                // sends every index other than 0, 1 and 3 to the record writer, which is also how
                // continuation sheets reach it.
                _sheetData = CreateSheet(workbook, strSheetName, DataType.Detail,task);
                _sheetCount++;
            }
            // Stays null when curves are not exported, which skips the picture drawing below.
            XSSFSheet sheetCurve = null;
            if (_config.ExportCurve)
            {
                //Curve
                strSheetName = GetSheetName(DataType.Curve);
                // For native line charts the curve sheet is created here but left empty; its title
                // row, helper formulas and charts are streamed later by the write handler at sheet
                // index 3.
                sheetCurve = CreateSheet(workbook, strSheetName, DataType.Curve, task);
            }
            // Reset before SaveExcel, because the streamed export advances _sheetIndex once for
            // each cycle and step sheet written.
            _sheetIndex = 0;
            // Progress is reported with the reset sheet index before the long save call starts, so
            // the display starts from the first sheet.
            UpdataProgress();
            if (sheetCurve != null)
            {
                // Only picture curves are drawn before saving. Native line charts depend on the
                // cell spans that the cycle and record writers record while they stream, so those
                // charts are built inside the save.
                if (_config.GraphTypee == GFReportConfig.GraphType.BTSDA)
                {
                    using (FuncTime ft = new FuncTime("导出曲线", 10, false))
                    {
                        ExportCurve(workbook, sheetCurve, task);
                    }
                }
            }
            // Saving the workbook also fills it. Cycle, step, record and line-chart data are all
            // written from SheetData_OnWriteSheet during this call.
            _btsExcel.SaveExcel(workbook, task.FullFileName);

            //新文档为多行数据
            if (_config.ExportDetail && _rowCount > SysConfig.SysDA.ExcelMaxRow)
            {
                // One extra file is needed for each whole ExcelMaxRow block past the first. For
                // example, with a limit of 1,000,000 and _rowCount 2,500,000, i runs 1 and 2,
                // giving name_1.xlsx and name_2.xlsx. When _rowCount is an exact multiple of the
                // limit, no empty trailing file is made.
                for(int i=1;i*SysConfig.SysDA.ExcelMaxRow<_rowCount;i++)
                {
                    // The continuation name keeps the folder and extension and appends _i to the
                    // base name; for example, cell.xlsx with i 2 becomes cell_2.xlsx in the same
                    // folder as the main file.
                    string strFile = string.Format("{0}\\{1}_{2}{3}",Path.GetDirectoryName(task.FullFileName), Path.GetFileNameWithoutExtension(task.FullFileName), i, Path.GetExtension(task.FullFileName));
                    // Each continuation is a fresh workbook that holds only a record sheet.
                    // Nothing is reset between files, so _rowIndex and _dicSeqID, as the previous
                    // save left them, tell the record writer where to resume.
                    workbook = _btsExcel.CreateWorkBook(strTitle, strSubTitle, NPOI.SS.UserModel.HorizontalAlignment.Right);

                    strSheetName = GetSheetName(DataType.Detail);
                    // Continuation files pass 4+i as the sheet's data type. The type's integer
                    // becomes the sheet index, so SheetData_OnWriteSheet reads it back as
                    // continuation number n = SheetIndex - 4, and row export resumes from the
                    // shared _rowIndex.
                    CreateSheet(workbook, strSheetName, (DataType)(4+i), task);
                    // Saving streams this sheet, and the record writer adds about ExcelMaxRow more
                    // rows, starting where the previous file stopped.
                    _btsExcel.SaveExcel(workbook, strFile);
                }
            }

        }

        /// <summary>
        /// Maps a sheet kind to the sheet name set in the config and falls back to "Sheet1" for any
        /// other kind. LineChartDataChange also puts these names into cell formulas, so those
        /// formulas refer to the right sheet only while the sheet carries this configured name.
        /// </summary>
        private string GetSheetName(DataType t)
        {
            string strSheetName = "Sheet1";
            if (t == DataType.Detail)
            {
                strSheetName = _config.RecordSheetName;
            }
            else if (t == DataType.Step)
            {
                strSheetName = _config.StepSheetName;
            }
            else if (t == DataType.Cycle)
            {
                strSheetName = _config.CycleSheetName;
            }
            else if (t == DataType.Curve)
            {
                strSheetName = _config.GraphSheetName;
            }
            return strSheetName;
        }

        /// <summary>
        /// Creates one sheet, sizes its columns, freezes its header rows and subscribes the
        /// streaming write handler. Nothing is written into the sheet here; its rows appear only
        /// when the workbook holding it is saved.
        /// </summary>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook, string strSheetName, DataType dt,ExportTask task)
        {
            bool useSys = true;
            // Curves in the program's own style (GraphType.BTSDA) are drawn straight into the
            // sheet, so that sheet does not use the system sheet creation.
            if (dt == DataType.Curve && _config.GraphTypee == GFReportConfig.GraphType.BTSDA)
            {
                useSys = false;
            }
            // The DataType integer doubles as the sheet index that OnWriteSheet reports back, so
            // continuation sheets, created with 4 + i, reach the handler as index 5, 6 and so on.
            var sheet = _btsExcel.CreateSheet(workbook, strSheetName, (int)dt, useSys);
            #region Col Width
            // Record sheets and continuation record sheets use the record column list; the curve
            // sheet gets no column widths at all.
            if (dt == DataType.Detail || (int)dt > 4)
            {
                SetColWidth(sheet, dt, _config.ListDetailDataType);
            }
            else if (dt == DataType.Cycle)
            {
                SetColWidth(sheet, dt, _config.ListCycleDataType);
            }
            else if (dt == DataType.Step)
            {
                SetColWidth(sheet, dt, _config.ListStepDataType);
            }
            #endregion

            if (dt == DataType.Curve)
            {
                // The curve sheet has only one title row to freeze.
                sheet.CreateFreezePane(0, 1);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                // Vertical layout freezes the custom header rows and the single title row. For
                // example, 2 custom header rows freeze the top 3 rows of the sheet.
                sheet.CreateFreezePane(0, 1 + _config.CustomHeadRow);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Horizontal)
            {
                if (_config.ExportByChl)
                {
                    sheet.CreateFreezePane(0, 1 + _config.CustomHeadRow);
                }
                else
                {
                    // Horizontal layout not split by channel has an extra row of channel names
                    // above the column titles.
                    sheet.CreateFreezePane(0, 2 + _config.CustomHeadRow);
                }
            }
            else if (dt == DataType.Cycle || dt == DataType.Step)
            {
                // For Vertical2, only cycle and step sheets are frozen. The Vertical2 record sheet
                // repeats a name row, the custom header rows and a title row for each channel, so
                // no single header block sits at its top.
                sheet.CreateFreezePane(0, 1 + _config.CustomHeadRow);
            }
            // Sheet rows are not built in memory. They are streamed when NPOI serialises the sheet
            // data, so every Export* method runs inside SaveExcel. The event's SheetIndex is the
            // index given to _btsExcel.CreateSheet, which is the DataType value.
            sheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
            return sheet;
        }

        /// <summary>
        /// Sets column widths by walking the same column sequence that the row writers use for this
        /// layout, so each width lands on the column its data occupies. Aux types expand against
        /// the first task channel's aux list; if that channel is not in _dicCycles the list stays
        /// empty and aux types take no columns.
        /// </summary>
        private void SetColWidth(XSSFSheet sheet, DataType dt, List<AxisType> listDataType)
        {
            List<Common.AuxDataTypeWithFlag> listAuxDataType = new List<Common.AuxDataTypeWithFlag>();
            string strKey = _currTask.ListTaskInfo[0].Key;
            if(_dicCycles.ContainsKey(strKey))
            {
                listAuxDataType = _dicCycles[strKey].TestInfo.ListAuxData;
            }
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                // Vertical data starts at column 1 because column 0 holds the channel name on each
                // channel's first row.
                int nColIndex = 1;
                foreach (var t in listDataType)
                {
                    SetColWidth(sheet, dt, t, ref nColIndex, listAuxDataType, _dicCycles.First().Value.TestInfo);
                }
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                if (dt == DataType.Cycle)
                {
                    // A Vertical2 cycle sheet repeats its column group once per cycle, so the
                    // group count is the most cycles any channel has. For example, channels with
                    // 40 and 55 cycles give 55 sized groups.
                    int nMaxCycleCount = 0;
                    foreach (var item in _dicCycles)
                    {
                        if (item.Value.ListCycle.Count > nMaxCycleCount)
                        {
                            nMaxCycleCount = item.Value.ListCycle.Count;
                        }
                    }
                    int nColIndex = 1;
                    for (int i = 0; i < nMaxCycleCount; i++)
                    {
                        foreach (var t in listDataType)
                        {
                            // 16384 is the XLSX column limit.
                            if (nColIndex >= 16384)
                                break;
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxDataType, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
                else if (dt == DataType.Step)
                {
                    // A Vertical2 step sheet repeats the group once per step; the count is the
                    // largest total step count of any one channel, summed over all its cycles
                    // without range filtering.
                    int nMaxStepCount = 0;
                    foreach (var item in _dicCycles)
                    {
                        int nStepCount = 0;
                        foreach (var cycle in item.Value.ListCycle)
                        {
                            nStepCount += cycle.ListStep.Count;
                        }
                        if (nStepCount > nMaxStepCount)
                        {
                            nMaxStepCount = nStepCount;
                        }
                    }

                    int nColIndex = 1;
                    for (int i = 0; i < nMaxStepCount; i++)
                    {
                        foreach (var t in listDataType)
                        {
                            if (nColIndex >= 16384)
                                break;
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxDataType, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
                else if (dt == DataType.Detail)
                {
                    // Record Vertical2 groups are counted per step of each task channel that has
                    // both cycle and record data, and the largest of those totals decides how many
                    // groups are sized.
                    int nMaxDataCount = 0;
                    foreach (var chl in _currTask.ListTaskInfo)
                    {
                        int nDataCount = 0;
                        if (_dicCycles.ContainsKey(chl.Key) && _dicNdc.ContainsKey(chl.Key))
                        {
                            foreach (var cycle in _dicCycles[chl.Key].ListCycle)
                            {
                                nDataCount += cycle.ListStep.Count;
                            }
                        }
                        if (nDataCount > nMaxDataCount)
                        {
                            nMaxDataCount = nDataCount;
                        }
                    }
                    // Record Vertical2 starts at column 0, because the channel name is on its own
                    // row, not in column 0.
                    int nColIndex = 0;
                    for (int i = 0; i < nMaxDataCount; i++)
                    {
                        foreach (var t in listDataType)
                        {
                            if (nColIndex >= 16384)
                                break;
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxDataType, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
            }
            else
            {
                // Horizontal layout places one block per channel side by side from column 0, each
                // sized with that channel's own test info. Channels that are not in _dicCycles
                // take no columns here.
                int nColIndex = 0;
                foreach (var chl in _currTask.ListTaskInfo)
                {
                    if(_dicCycles.ContainsKey(chl.Key))
                    {
                        foreach (var t in listDataType)
                        {
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxDataType, _dicCycles[chl.Key].TestInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sizes one data type's column, or one column for each matching aux channel, at nColIndex
        /// and moves nColIndex past them. It returns without sizing or moving once the column limit
        /// is reached or when no sheet is given.
        /// </summary>
        private void SetColWidth(XSSFSheet sheet, DataType dt, AxisType t,ref int nColIndex, List<Common.AuxDataTypeWithFlag> listAuxDataType,ExportDataTestInfo testInfo)
        {
            if (nColIndex >= 16384)
            {
                return;
            }
            if (sheet == null)
            {
                return;
            }
            if (CurveAxisType.IsAuxData(t))
            {
                // An aux type takes one column for each aux channel whose unit type equals the
                // type's unit; the unit is read with the fixed ByWeight rate type, and aux
                // channels of other units take no column.
                Unit.type auxUnitType = CurveAxisType.UnitType(t, Common.Step.RateType.ByWeight);
                foreach (var item in listAuxDataType)
                {
                    Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                    if (auxUnitType == itemType)
                    {
                        string strTitle = GetTitle(dt, t, item);
                        // One extra character of padding.
                        int nLen1 = strTitle.GetUnicodeLength() + 1;
                        // Aux widths come from the title alone plus one character of padding,
                        // without the 10-character minimum applied to other columns below.
                        _btsExcel.SetColWidth(sheet, nColIndex++, nLen1);
                    }
                }
            }
            else
            {
                Unit.type ut = CurveAxisType.UnitType(t, testInfo.GetRateType());
                string strData;
                if (ut == Unit.type.ABSTime)
                {
                    // A sample value is measured to size the column for the widest expected text.
                    strData = _sysUnit.ToAbsTimeStr(DateTime.Now, Unit.type.ABSTime);
                }
                else
                {
                    // Other types measure the display text of the value 0 for their unit type,
                    // formatted with a range of 1000.
                    strData = _sysUnit.ToDisplayValueStr(0, ut, 1000,true,0);
                }
                int nLen1 = strData.GetUnicodeLength() + 1;
                string strTitle = GetTitile(dt, t,testInfo);
                int nLen2 = strTitle.GetUnicodeLength() + 1;
                // The wider of sample and title wins. For example, a 7-character sample and a
                // 14-character title give 8 and 15, so the column is 15 characters wide, or 3840
                // in NPOI units.
                int nNewLen = Math.Max(nLen1, nLen2);
                // Columns are at least 10 characters wide.
                if (nNewLen < 10)
                {
                    nNewLen = 10;
                }
                // NPOI column width is in 1/256 of a character.
                sheet.SetColumnWidth(nColIndex, nNewLen * 256);
                ++nColIndex;
            }
        }

        #endregion

        /// <summary>
        /// Runs once for each sheet while a workbook is serialised and writes that sheet's rows to
        /// e.stream. SheetIndex is the DataType value the sheet was created with: 0 goes to the
        /// cycle writer, 1 to the step writer, 3 to the line-chart writer and every other value to
        /// the record writer.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
        {
            #region sheet data
            if (e.SheetIndex == 0)
            {
                #region Cycle
                LogFile.LogDebug("导出循环层数据");
                foreach (var item in _dicNdc)
                {
                    // Cycle and step sheets always use the file's temporary buffer. Record sheets
                    // turn it on only when aux or EP columns need several channel seeks per
                    // record.
                    item.Value.BtsFile.EnableTmpBuf = true;
                }
                ExportCycle(e.stream);
                // Counters are reset after each sheet, so each sheet's progress starts from zero.
                ++_sheetIndex;
                _rowCount = 0;
                _rowIndex = 0;
                // Progress shows the finished sheet before the next sheet starts streaming.
                UpdataProgress();
                #endregion
                return;

            }
            else if (e.SheetIndex == 1)
            {
                #region Step
                LogFile.LogDebug("导出工步层数据");
                foreach (var item in _dicNdc)
                {
                    item.Value.BtsFile.EnableTmpBuf = true;
                }
                ExportStep(e.stream);
                ++_sheetIndex;
                _rowCount = 0;
                _rowIndex = 0;
                UpdataProgress();
                #endregion
                return;
            }
            #endregion
            #region Curve
            else if (e.SheetIndex == 3)
            {
                LogFile.LogDebug("导出折线图");
                ExportLineChart(e);
                return;
            }
            #endregion
            #region Detail
            else
            {
                // Sheet index 4 is the first record sheet (n 0); continuation sheets 5 and up map
                // to n 1 and up.
                int n = 0;
                if (e.SheetIndex > 4)
                {
                    n = e.SheetIndex - 4;
                }
                LogFile.LogDebug("导出记录层数据" + (n + 1).ToString());
                bool bHaveAux = false;
                // EP1 to EP8 count as aux here because ExportDetailCell reads them by seeking aux
                // channels 1 to 8 for every record, which moves the file cursor away from the main
                // channel.
                foreach (var t in _config.ListDetailDataType)
                {
                    if (CurveAxisType.IsAuxData(t) || AxisType.EP1 == t || AxisType.EP2 == t || AxisType.EP3 == t
                        || AxisType.EP4 == t || AxisType.EP5 == t || AxisType.EP6 == t || AxisType.EP7 == t || AxisType.EP8 == t)
                    {
                        bHaveAux = true;
                        break;
                    }
                }
                if (bHaveAux)
                {
                    foreach (var item in _dicNdc)
                    {
                        item.Value.BtsFile.EnableTmpBuf = true;
                    }
                }
                else
                {
                    foreach (var item in _dicNdc)
                    {
                        item.Value.BtsFile.EnableTmpBuf = false;
                    }
                }

                // n is 0 for the main file's record sheet and i for continuation file i. Only n 0
                // resets the record progress counters and, in horizontal layout, the per-channel
                // sequence positions.
                ExportDetial(e.stream, n);
            }
            #endregion
        }

        /// <summary>
        /// Writes the optional custom header rows and then the title row or rows, advancing
        /// nRowIndex past them. The column order here is the contract for every data writer and for
        /// SetColWidth: titles and cells must advance columns in the same way or values drift under
        /// the wrong headers. nColTeamCount is used only by Vertical2, as the number of repeated
        /// title groups.
        /// </summary>
        private void ExportTitleRow(StreamWriter sw, ref int nRowIndex, List<AxisType> listDataType, List<Common.AuxDataTypeWithFlag> listAuxData, int nColTeamCount,DataType dt)
        {
            #region config head

            // Custom header rows are written only when both a row count and a column count are
            // set. ExportDetailVertical2SingleChl calls this method once per channel, so there the
            // custom rows repeat in every channel block.
            if (_config.CustomHeadRow > 0 && _config.CustomHeadCol > 0)
            {
                for (int i = 0; i < _config.CustomHeadRow; i++)
                {
                    int nCellIndex = 0;
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    for (int j = 0; j < _config.CustomHeadCol; j++)
                    {
                        // A missing ListHead row or entry leaves that cell out but still advances
                        // the cell index, so later entries keep their columns.
                        if (_config.ListHead.Count > i && _config.ListHead[i].Count > j)
                        {
                            CT_Cell valCell = _btsExcel.GetCellValue(_config.ListHead[i][j]);
                            _btsExcel.AddCell(sw, nRowIndex, nCellIndex, valCell.v, valCell.t, valCell.s);
                        }
                        ++nCellIndex;
                    }
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                }
            }

            #endregion

            // Vertical titles begin at column 1, leaving column 0 free for the channel name that
            // the data rows write.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                int nCellIndex = 1;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                foreach (var t in listDataType)
                {
                    if (CurveAxisType.IsAuxData(t))
                    {
                        Unit.type auxUnitType = CurveAxisType.UnitType(t, Common.Step.RateType.ByWeight);
                        foreach (var item in listAuxData)
                        {
                            Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                            if (auxUnitType == itemType)
                            {
                                string strTitle = GetTitle(dt, t, item);
                                CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                                _btsExcel.AddCell(sw, nRowIndex, nCellIndex++, valCell.v, valCell.t, valCell.s);
                            }
                        }
                    }
                    else
                    {
                        // Non-aux titles in Vertical and Vertical2 take the first loaded channel's
                        // test info; the horizontal branch below uses each channel's own test info
                        // instead.
                        string strTitle = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                        CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                        _btsExcel.AddCell(sw, nRowIndex, nCellIndex++, valCell.v, valCell.t, valCell.s);
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;


            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {

                int nColIndex = 1;
                if (dt == DataType.Detail)
                {
                    // Record Vertical2 titles start at column 0, matching its data rows, which
                    // have no channel-name column.
                    nColIndex = 0;
                }
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // The group repeats nColTeamCount times: the in-range cycle positions for cycle
                // sheets, the largest per-channel in-range step count for step sheets, and the
                // channel's own in-range step count for record sheets.
                for (int nTeam = 0; nTeam < nColTeamCount; nTeam++)
                {
                    foreach (var t in listDataType)
                    {
                        // Once the column limit is reached no further titles are written; the
                        // break leaves only the inner loop, and the same check fires again on the
                        // next type and the next group.
                        if (nColIndex >= 16384)
                            break;
                        if (CurveAxisType.IsAuxData(t))
                        {
                            Unit.type auxUnitType = CurveAxisType.UnitType(t, Common.Step.RateType.ByWeight);
                            foreach (var item in listAuxData)
                            {
                                Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                                if (auxUnitType == itemType)
                                {
                                    if (nColIndex >= 16384)
                                        break;
                                    string strTitle = GetTitle(dt, t, item);
                                    CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, valCell.s);
                                }
                            }
                        }
                        else
                        {
                            string strTitle = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                            CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, valCell.s);
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
            }
            else
            {
                int nColIndex = 0;
                // When channels share the sheet, an extra row carries each channel's name in the
                // first column of its block.
                if (!_config.ExportByChl)
                {
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    for (int nChl = 0; nChl < _currTask.ListTaskInfo.Count; nChl++)
                    {
                        CT_Cell valCell;
                        // Channel names follow one rule across the sheets: the file name without
                        // extension when a path is set, else the custom name, else CH followed by
                        // the unit and channel IDs.
                        if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[nChl].FilePath))
                        {
                            valCell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[nChl].FilePath));
                        }
                        else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[nChl].CustomName))
                        {
                            valCell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[nChl].CustomName);
                        }
                        else
                        {
                            valCell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[nChl].Chl.UnitID, _currTask.ListTaskInfo[nChl].Chl.ChlID));
                        }
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex + 0, valCell.v, valCell.t, valCell.s);
                        // Each channel's name is written in the first column of its block. The
                        // block width is its data-type column count with aux types expanded.
                        nColIndex += GetAuxDataCount(listDataType, listAuxData);
                    }
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                }
                // The column title row restarts at column 0 and writes one block for every task
                // channel present in _dicCycles; channels missing from it get no title block in
                // this row.
                nColIndex = 0;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                foreach (var item in _currTask.ListTaskInfo)
                {
                    if (!_dicCycles.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    foreach (var t in listDataType)
                    {
                        if (CurveAxisType.IsAuxData(t))
                        {
                            Unit.type auxUnitType = CurveAxisType.UnitType(t, Common.Step.RateType.ByWeight);
                            foreach (var titem in listAuxData)
                            {
                                Unit.type itemType = AuxDataType.UnitType(titem.AuxDataTypee);
                                if (auxUnitType == itemType)
                                {
                                    string strTitle = GetTitle(dt, t, titem);
                                    CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, valCell.s);
                                }
                            }
                        }
                        else
                        {
                            // Horizontal titles use each channel's own test info, so channels with
                            // different rate types can get different titles.
                            string strTitle = GetTitile(dt, t, _dicCycles[item.Key].TestInfo);
                            CT_Cell valCell = _btsExcel.GetCellValue(strTitle);
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, valCell.s);
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
            }
        }

        #region Cycle
        /// <summary>
        /// Turns a unit and current range into a decimal count through _sysUnit.GetRadio and
        /// returns the workbook style for that count; most numeric cells in the writers take their
        /// style from here.
        /// </summary>
        private uint GetStyle(UnitIndex u, float fCurrRange)
        {
            int nRadio = _sysUnit.GetRadio(u, fCurrRange);
            return (uint)_btsExcel.GetStyle(nRadio);
        }

        /// <summary>
        /// Absolute times become formatted text, with milliseconds for ABS_Time_Ms, so they are not
        /// numeric cells; every other time unit is converted and rounded like any other value
        /// through MakeCell.
        /// </summary>
        private CT_Cell GetTimeCell(double dValue, UnitIndex u, string strRadio)
        {
            CT_Cell ret;
            if (u == UnitIndex.ABS_Time || u == UnitIndex.ABS_Time_Ms)
            {
                bool bHaveMS = u == UnitIndex.ABS_Time_Ms;
                ret = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(dValue, bHaveMS, true));
            }
            else
            {
                ret = MakeCell(dValue, u, strRadio);
            }
            return ret;
        }
        private CT_Cell MakeDefaultValue(UnitIndex u, string strRadio)
        {
            // IsDefaultZero chooses between 0 and "-" for cells that do not apply to this step
            // type.
            if (_config.IsDefaultZero)
            {
                return MakeCell(0, u, strRadio);
            }
            else
            {
                return _btsExcel.GetCellValue("-");
            }
        }

        /// <summary>
        /// Converts a base value to the display unit u, rounds it to the decimal count given as
        /// text in strRadio, and wraps the result as a cell. Most callers then write the cell with
        /// their own style, not the cell's.
        /// </summary>
        private CT_Cell MakeCell(double dValue, UnitIndex u, string strRadio)
        {
            return _btsExcel.GetCellValue(_btsExcel.SetPointCount(SystemUnit.ToDisplayValue(dValue, u), strRadio));
        }

        /// <summary>
        /// Builds a capacity rate cell for one record: the base capacity carried from earlier steps
        /// plus the record's own capacity, both in mAh display units, divided in GetRate with the
        /// record's step current range.
        /// </summary>
        private CT_Cell GetCapRateCell(ExportDataTestInfo testInfo,IBTSFile ndc, double dBaseCap, AxisType t, ref uint nStyle)
        {
            // Accumulated mode adds the earlier steps' total to the record's own capacity before
            // computing the rate.
            double dCap = SystemUnit.ToDisplayValue(dBaseCap, UnitIndex.mAH) + CurveAxisType.ToDisplayValue(ndc, t, UnitIndex.mAH);
            return GetRate(testInfo, dCap, true, ndc.CurStepRangeF(), ref nStyle);
        }

        /// <summary>
        /// The energy counterpart of GetCapRateCell: it sums in mWh display units and asks GetRate
        /// for an energy rate instead of a capacity rate.
        /// </summary>
        private CT_Cell GetEngRateCell(ExportDataTestInfo testInfo, IBTSFile ndc, double dBaseEng, AxisType t, ref uint nStyle)
        {
            double dEng = SystemUnit.ToDisplayValue(dBaseEng, UnitIndex.mWH) + CurveAxisType.ToDisplayValue(ndc, t, UnitIndex.mWH);
            return GetRate(testInfo, dEng, false, ndc.CurStepRangeF(), ref nStyle);
        }

        /// <summary>
        /// Divides a capacity or energy display value by the battery quantity that the rate type
        /// selects (mass, volume, area or custom) and formats the quotient with the rate unit's
        /// decimals. When the battery-mass text does not parse, the caller's style stays and the
        /// default cell is returned.
        /// </summary>
        private CT_Cell GetRate(ExportDataTestInfo testInfo, double dValue, bool bCap, float fCurrRange, ref uint nStyle)
        {
            CT_Cell ret;
            double dBatteryMass = 0d;
            // The rate unit depends on the rate type and on whether a capacity (bCap true) or an
            // energy is being divided.
            UnitIndex rateUnitIndex = Step.GetRateUnit(_sysUnit, testInfo.GetRateType(), bCap);
            Unit.type t = Unit.GetUnitType(rateUnitIndex);
            // strRadio is the decimal count as text; it is parsed as an integer below to pick the
            // style, and also passed to SetPointCount for rounding.
            string strRadio = _sysUnit.GetRadioStr(rateUnitIndex, fCurrRange);
            // A battery-mass text that is not a number gives the default cell ("-" or 0), not a
            // division. A mass of 0 still parses and divides.
            if (double.TryParse(testInfo.GetBatteryMass(), out dBatteryMass))
            {
                // nStyle is replaced as soon as the mass text parses, even when the rate type
                // falls in the band that then returns the default cell.
                nStyle = (uint)_btsExcel.GetStyle(int.Parse(strRadio));
                // The rate type's numeric band picks the divisor unit: 105 or less by mass (mg,
                // then converted from g per mg), up to 205 by L, up to 305 by cm², up to 405 by
                // custom1. Anything higher gets the default cell.
                if ((int)testInfo.GetRateType() <= 105)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.mg);
                    // The rate is the display value divided by the converted mass. For example,
                    // 150 over a mass of 5 gives 30 before unit scaling.
                    double newValue = dValue / dBatteryMass;
                    // Only the mass band converts the quotient through g_m_g and the display unit
                    // type; the volume, area and custom bands write the plain quotient after
                    // rounding.
                    double unitValue = _sysUnit.ToDisplayValue(SystemUnit.ToBaseValue(newValue, UnitIndex.g_m_g), t);
                    dValue = _btsExcel.SetPointCount(unitValue, strRadio);
                    ret = _btsExcel.GetCellValue(dValue);
                }
                else if ((int)testInfo.GetRateType() <= 205)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.L);
                    double newValue = dValue / dBatteryMass;
                    dValue = _btsExcel.SetPointCount(newValue, strRadio);
                    ret = _btsExcel.GetCellValue(dValue);
                }
                else if ((int)testInfo.GetRateType() <= 305)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.cm_y_Area);
                    double newValue = dValue / dBatteryMass;
                    dValue = _btsExcel.SetPointCount(newValue, strRadio);
                    ret = _btsExcel.GetCellValue(dValue);
                }
                else if ((int)testInfo.GetRateType() <= 405)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.custom1);
                    double newValue = dValue / dBatteryMass;
                    dValue = _btsExcel.SetPointCount(newValue, strRadio);
                    ret = _btsExcel.GetCellValue(dValue);
                }
                else
                {
                    ret = MakeDefaultValue(rateUnitIndex, strRadio);
                }
            }
            else
            {
                ret = MakeDefaultValue(rateUnitIndex, strRadio);
            }
            return ret;
        }

        /// <summary>
        /// Chooses the cycle writer by layout; any layout other than Vertical and Vertical2 is
        /// written as Horizontal.
        /// </summary>
        private void ExportCycle(StreamWriter sw)
        {
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportCycleVertical(sw);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportCycleVertical2(sw);
            }
            else
            {
                ExportCycleHorizontal(sw);
            }
        }

        /// <summary>
        /// Writes one row per cycle position, with every channel's cycle at that position placed
        /// side by side in its own column block, in task order.
        /// </summary>
        private void ExportCycleHorizontal(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = 0;
            _rowIndex = 0;

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            // Aux titles and cells follow the first task channel's aux list for every channel, so
            // each block has the same number of aux columns.
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            ExportTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData,0, DataType.Cycle);

            int nMaxCycleCount = 0;
            foreach (var item in _dicCycles)
            {
                if (item.Value.ListCycle.Count > nMaxCycleCount)
                {
                    nMaxCycleCount = item.Value.ListCycle.Count;
                }
            }
            // The progress total is the longest channel's cycle count, matching the number of
            // positions walked below.
            _rowCount = nMaxCycleCount;
            _rowIndex = 0;
            UpdataProgress();
            bool bAuxAxis = HasAuxAxis(_config.ListCycleDataType);
            for (int nCycleIndex = 0; nCycleIndex < nMaxCycleCount; nCycleIndex++)
            {
                // The range is checked on position + 1, not on cycle.CycleID. This assumes list
                // position matches cycle number.
                if (_config.CycleRange.IsValidCycle((uint)nCycleIndex + 1))
                {
                    nColIndex = 0;
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    foreach (var item in _currTask.ListTaskInfo)
                    {
                        // A channel fills its block on this row only if it has record data, cycle
                        // data and more than nCycleIndex cycles; otherwise its block is skipped
                        // when it has cycle data.
                        if (_dicNdc.ContainsKey(item.Key) && _dicCycles.ContainsKey(item.Key) && _dicCycles[item.Key].ListCycle.Count > nCycleIndex)
                        {
                            var cycle = _dicCycles[item.Key].ListCycle[nCycleIndex];
                            ExportCycleCell(sw, nRowIndex, ref nColIndex, cycle, item.Key, listAuxData, bAuxAxis, item.Chl);
                        }
                        else if (_dicCycles.ContainsKey(item.Key))
                        {
                            // A channel without this cycle leaves its column block empty, so the
                            // channels to its right stay under their own headers.
                            nColIndex += GetAuxDataCount(_config.ListCycleDataType, _dicCycles[item.Key].TestInfo.ListAuxData);
                        }
                    }
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                    // Progress follows cycle position, including cycles skipped by the range.
                    _rowIndex = nCycleIndex + 1;
                    UpdataProgress();
                }
                else
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Writes every channel's in-range cycles as consecutive rows in task order. A channel's
        /// first row also carries its name in column 0, and its later rows start directly at column
        /// 1.
        /// </summary>
        private void ExportCycleVertical(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = 0;
            _rowIndex = 0;

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            foreach (var item in _currTask.ListTaskInfo)
            {
                if (_dicCycles.ContainsKey(item.Key))
                {
                    // The progress total counts all cycles of all channels, including those
                    // outside the cycle range, while only written cycles advance _rowIndex.
                    _rowCount += _dicCycles[item.Key].ListCycle.Count;
                }
            }
            bool bAuxAxis = HasAuxAxis(_config.ListCycleDataType);
            ExportTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData,0, DataType.Cycle);
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                strKey = _currTask.ListTaskInfo[i].Key;
                // Channels missing from either map are skipped entirely and get no name row.
                if (!_dicNdc.ContainsKey(strKey) || !_dicCycles.ContainsKey(strKey))
                {
                    continue;
                }
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                CT_Cell st;
                if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                {
                    st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                }
                else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                {
                    st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                }
                else
                {
                    st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                }
                _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);
                // A channel with no cycles still gets a row holding only its name.
                if (_dicCycles[strKey].ListCycle.Count <= 0)
                {
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                }
                else
                {
                    bool bFirstCell = true;
                    foreach (var cycle in _dicCycles[strKey].ListCycle)
                    {
                        // Here the range test uses the cycle's own CycleID, unlike the horizontal
                        // and Vertical2 writers, which test list position plus one.
                        if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            // The first written cycle shares the name row, which is already open;
                            // every later cycle opens its own row.
                            if (!bFirstCell)
                            {
                                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                            }
                            nColIndex = 1;
                            ExportCycleCell(sw, nRowIndex, ref nColIndex, cycle, strKey, listAuxData, bAuxAxis, _currTask.ListTaskInfo[i].Chl);
                            _btsExcel.AddRowTail(sw);
                            ++nRowIndex;
                            bFirstCell = false;
                            ++_rowIndex;
                            UpdataProgress();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // When no cycle passed the range test, the name row is closed on its own so
                    // every opened row is also closed.
                    if (bFirstCell)
                    {
                        _btsExcel.AddRowTail(sw);
                        ++nRowIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row per channel: its name in column 0, then one column group per in-range
        /// cycle position, side by side. Groups follow list positions, so every channel's Nth cycle
        /// sits in the same columns under the same title group.
        /// </summary>
        private void ExportCycleVertical2(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            // Progress counts channels here, since each channel writes exactly one row.
            _rowCount = _currTask.ListTaskInfo.Count;
            _rowIndex = 0;

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nMaxCyclecCount = 0;
            foreach (var item in _dicCycles)
            {
                if (item.Value.ListCycle.Count > nMaxCyclecCount)
                {
                    nMaxCyclecCount = item.Value.ListCycle.Count;
                }
            }
            // Only cycle numbers inside the range get a header group, so header and data groups
            // line up.
            int nMaxValidCycleCount = 0;
            for(int i= 0;i< nMaxCyclecCount;i++)
            {
                if (_config.CycleRange.IsValidCycle((uint)i + 1))
                {
                    nMaxValidCycleCount++;
                }
                else
                {
                    continue;
                }
            }
            // The title repeats once per in-range cycle position up to the longest channel's
            // count. For example, with 10 cycles and a range that accepts positions 3 to 5, three
            // title groups are written.
            ExportTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData, nMaxValidCycleCount, DataType.Cycle);
            bool bAuxAxis = HasAuxAxis(_config.ListCycleDataType);
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                strKey = _currTask.ListTaskInfo[i].Key;
                if (!_dicNdc.ContainsKey(strKey) || !_dicCycles.ContainsKey(strKey))
                {
                    continue;
                }
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                CT_Cell st;
                if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                {
                    st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                }
                else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                {
                    st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                }
                else
                {
                    st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                }
                _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);
                nColIndex = 1;
                for(int j=0;j< nMaxCyclecCount;j++)
                {
                    // Out-of-range positions are skipped without reserving columns, exactly as the
                    // title row skipped them, so the groups stay in step.
                    if (_config.CycleRange.IsValidCycle((uint)j + 1))
                    {
                        // Stops at the channel's last cycle, or before the next cycle group would
                        // pass the 16384-column limit.
                        if (j >= _dicCycles[strKey].ListCycle.Count || nColIndex + _config.ListCycleDataType.Count >= 16384)
                        {
                            break;
                        }
                        var cycle = _dicCycles[strKey].ListCycle[j];
                        ExportCycleCell(sw, nRowIndex, ref nColIndex, cycle, strKey, listAuxData, bAuxAxis, _currTask.ListTaskInfo[i].Chl);
                    }
                    else
                    {
                        continue;
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
                ++_rowIndex;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes one cycle's cells, one per selected cycle type or per matching aux channel,
        /// starting at nColIndex and leaving it past the last cell. Values are converted from base
        /// units to each type's display unit and decimals; branches with fixed decimals replace the
        /// style.
        /// </summary>
        private void ExportCycleCell(StreamWriter sw, int nRowIndex, ref int nColIndex, Common.Nda.Curve.CycleParam cycle, string strChlKey, List<Common.AuxDataTypeWithFlag> listAuxData, bool bAux, Common.Channel chl)
        {
            List<CycleParam> listCycle = _dicCycles[strChlKey].ListCycle;
            var testInfo = _dicCycles[strChlKey].TestInfo;
            var ndc = _dicNdc[strChlKey].BtsFile;
            // Gets or creates this channel's span record; spans are added to it below only for
            // native line charts.
            var chlLineData = _allChlLineData.AddChl(strChlKey);
            Dictionary<long, ReportBase.AuxStepParam> dicAuxData = new Dictionary<long, ReportBase.AuxStepParam>();
            if (bAux)
            {
                // Aux statistics are read once per cycle across its sequence range. They are
                // fetched only when an aux column is selected, because the lookup scans the file.
                dicAuxData = ReportBase.GetAuxData(ndc, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, _dicCycles[strChlKey].TestInfo.AuxParam9, cycle.StartSeqID, cycle.EndSeqID);
            }
            foreach (var t in _config.ListCycleDataType)
            {
                // Display unit and decimals come from the type's unit under the channel's rate
                // type and from the current range in the channel's _dicNdc test info.
                Unit.type ut = CurveAxisType.UnitType(t, testInfo.GetRateType());
                UnitIndex lgUnit = _sysUnit.GetUnitIndex(ut);
                uint style = GetStyle(lgUnit, _dicNdc[strChlKey].TestInfo.CurrRange);
                string radio = _sysUnit.GetRadioStr(lgUnit, _dicNdc[strChlKey].TestInfo.CurrRange);
                CT_Cell valCell;
                if (CurveAxisType.IsAuxData(t))
                {
                    // One cell per aux channel whose unit type matches the column's; aux channels
                    // of other units take no column, matching the title row.
                    foreach (var item in listAuxData)
                    {
                        Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                        if (ut != itemType)
                        {
                            continue;
                        }
                        ReportBase.AuxStepParam auxData = null;
                        // Driver, boost, table and recipe aux values are stored in a
                        // sub-dictionary keyed by NDC data type under the aux ID. Types above 1000
                        // use a composite key. All others use the aux ID alone.
                        if (item.AuxDataTypee == AuxDataType.type.BTSDriver || item.AuxDataTypee == AuxDataType.type.U_I_Boost
                            || item.AuxDataTypee == AuxDataType.type.ExV_Table || item.AuxDataTypee == AuxDataType.type.Recipe)
                        {
                            if (dicAuxData.ContainsKey((long)item.AuxID) && dicAuxData[(long)item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                            {
                                auxData = dicAuxData[(long)item.AuxID].DicCustomValue[item.NdcDataType];
                            }
                        }
                        else if((int)item.AuxDataTypee > 1000)
                        {
                            long key = Common.Ndc.AuxKey.GetKey(item.AuxID, item.AuxType, item.TypeID, Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_DEFAULT);
                            if (dicAuxData.ContainsKey(key))
                            {
                                auxData = dicAuxData[key];
                            }
                        }
                        else if (dicAuxData.ContainsKey((long)item.AuxID))
                        {
                            auxData = dicAuxData[(long)item.AuxID];
                        }
                        // An aux channel with no statistics found in the cycle's sequence range
                        // writes 0.
                        double nvalue = 0;
                        if (auxData != null)
                        {
                            switch (t)
                            {
                                case AxisType.AuxMaxVoltage:
                                    nvalue = auxData.MaxVolt;
                                    break;
                                case AxisType.AuxMinVoltage:
                                    nvalue = auxData.MinVolt;
                                    break;
                                case AxisType.AuxStartVoltage:
                                    nvalue = auxData.StartVolt;
                                    break;
                                case AxisType.AuxEndVoltage:
                                    nvalue = auxData.EndVolt;
                                    break;
                                case AxisType.AuxMaxTemp:
                                    nvalue = auxData.MaxTemp;
                                    break;
                                case AxisType.AuxMinTemp:
                                    nvalue = auxData.MinTemp;
                                    break;
                                case AxisType.AuxStartTemp:
                                    nvalue = auxData.StartTemp;
                                    break;
                                case AxisType.AuxEndTemp:
                                    nvalue = auxData.EndTemp;
                                    break;
                                case AxisType.AuxChgMaxTemp:
                                    nvalue = auxData.ChgMaxTemp;
                                    break;
                                case AxisType.AuxChgMinTemp:
                                    nvalue = auxData.ChgMinTemp;
                                    break;
                                case AxisType.AuxDChgMaxTemp:
                                    nvalue = auxData.DChgMaxTemp;
                                    break;
                                case AxisType.AuxDChgMinTemp:
                                    nvalue = auxData.DChgMinTemp;
                                    break;
                                case AxisType.AuxEndIR:
                                    nvalue = auxData.EndIR;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // MaxValue and MinValue mark aux statistics that were never set. They are
                        // written as 0, not as an extreme number.
                        if (nvalue == double.MaxValue || nvalue == double.MinValue)
                        {
                            nvalue = 0;
                        }

                        nvalue = _sysUnit.ToDisplayValue(nvalue, ut);
                        nvalue = _btsExcel.SetPointCount(nvalue, radio);
                        valCell = _btsExcel.GetCellValue(nvalue);
                        // A type with no unit index (0 or less) takes the number format chosen for
                        // the value itself.
                        if ((int)lgUnit <= 0)
                        {
                            style = (uint)valCell.s;
                        }
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, style);
                    }
                    continue;
                }
                if (t == AxisType.CycleID)
                {
                    // Cycle numbers use the zero-decimal style.
                    style = (uint)_btsExcel.GetStyle(0);
                    valCell = _btsExcel.GetCellValue((double)cycle.CycleID);
                }
                else if (t == AxisType.ChgCap)
                {
                    valCell = MakeCell(cycle.CCap, lgUnit, radio);
                }
                else if (t == AxisType.DChgCap)
                {
                    valCell = MakeCell(cycle.DCap, lgUnit, radio);
                }
                else if (t == AxisType.CEng)
                {
                    valCell = MakeCell(cycle.CEng, lgUnit, radio);
                }
                else if (t == AxisType.DEng)
                {
                    valCell = MakeCell(cycle.DEng, lgUnit, radio);
                }
                else if (t == AxisType.ChgStartVoltage)
                {
                    valCell = MakeCell(cycle.ChgStartVolt, lgUnit, radio);
                }
                else if (t == AxisType.DChgStartVoltage)
                {
                    valCell = MakeCell(cycle.DChgStartVolt, lgUnit, radio);
                }
                else if (t == AxisType.ChgEndVoltage)
                {
                    valCell = MakeCell(cycle.ChgEndVolt, lgUnit, radio);
                }
                else if (t == AxisType.DChgEndVoltage)
                {
                    valCell = MakeCell(cycle.DChgEndVolt, lgUnit, radio);
                }
                else if (t == AxisType.ChgTime)
                {
                    valCell = GetTimeCell(cycle.ChgTime, lgUnit, radio);
                }
                else if (t == AxisType.DChgTime)
                {
                    valCell = GetTimeCell(cycle.DChgTime, lgUnit, radio);
                }
                else if (t == AxisType.ChgAvgVoltage)
                {
                    valCell = MakeCell(cycle.ChgAvgVolt, lgUnit, radio);
                }
                else if (t == AxisType.DisAvgVoltage)
                {
                    valCell = MakeCell(cycle.DisAvgVolt, lgUnit, radio);
                }
                else if (t == AxisType.ChgEndCurr)
                {
                    valCell = MakeCell(cycle.ChgEndCurr, lgUnit, radio);
                }
                else if (t == AxisType.DChgEndCurr)
                {
                    valCell = MakeCell(cycle.DChgEndCurr, lgUnit, radio);
                }
                else if (t == AxisType.TotalTime)
                {
                    valCell = GetTimeCell(cycle.TotalTime, lgUnit, radio);
                }
                else if (t == AxisType.EndTemp)
                {
                    valCell = MakeCell(cycle.EndTemp, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgEff)
                {
                    style = (uint)_btsExcel.GetStyle(2);
                    // Efficiency is always written with 2 decimals, whatever the unit setting.
                    valCell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(cycle.GetChgDchgEff(_config.IsChgDchgEff), "2"));
                }
                else if (t == AxisType.ChgCapRate)
                {
                    // Rate columns pass capacity in mAh or energy in mWh display units; GetRate
                    // may replace style with the rate's own decimal style.
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CCap, UnitIndex.mAH), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.DChgCapRate)
                {
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DCap, UnitIndex.mAH), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.CEngRate)
                {
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CEng, UnitIndex.mWH), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.DEngRate)
                {
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DEng, UnitIndex.mWH), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.BarCode)
                {
                    // Barcode, serial number and note are written as text from the channel's test
                    // info, the same on every cycle row of that channel.
                    valCell = _btsExcel.GetCellValue(testInfo.Barcode);
                }
                else if (t == AxisType.SN)
                {
                    valCell = _btsExcel.GetCellValue(testInfo.SN);
                }
                else if (t == AxisType.Note)
                {
                    valCell = _btsExcel.GetCellValue(testInfo.Remark);
                }
                else if (t == AxisType.DChgFadingRate)
                {
                    style = (uint)_btsExcel.GetStyle(2);
                    string radio2 = "2";
                    // The fading rate is computed over the channel's full cycle list against this
                    // channel's base cycle in _dicAttBaseCycle.
                    double n = cycle.GetDChgFadingRate(listCycle, _dicAttBaseCycle[strChlKey]);
                    valCell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(n, radio2));
                }
                else if (t == AxisType.ChgStartTime)
                {
                    // Start and end absolute times are written as formatted text, not as Excel
                    // date values.
                    valCell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.StartATime, Unit.type.ABSTime));
                }
                else if (t == AxisType.ChgEndTime)
                {
                    valCell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(cycle.EndATime, Unit.type.ABSTime));
                }
                else if (t == AxisType.CDCap)
                {
                    // CDCap is discharge minus charge capacity, so it is negative when more was
                    // charged; for example, discharge 95 and charge 100 give -5 before unit
                    // conversion. CDEng below does the same for energy.
                    valCell = MakeCell(cycle.DCap - cycle.CCap, lgUnit, radio);
                }
                else if (t == AxisType.CDEng)
                {
                    valCell = MakeCell(cycle.DEng - cycle.CEng, lgUnit, radio);
                }
                else if (t == AxisType.DChgMidVoltage)
                {
                    valCell = MakeCell(cycle.GetMidVolt(ndc), lgUnit, radio);
                }
                else if (t == AxisType.EngEff)
                {
                    style = (uint)_btsExcel.GetStyle(2);
                    string radio2 = "2";
                    // EngEff gets the two-decimal style and decimals, but unlike efficiency it
                    // passes through MakeCell and so through the display-unit conversion for
                    // lgUnit.
                    valCell = MakeCell(cycle.GetEngEff(_config.IsChgDchgEff), lgUnit, radio2);
                }
                else if (t == AxisType.PlatTime)
                {
                    // Plateau time and capacity are read from the record file using the configured
                    // plateau step, voltage and range.
                    valCell = GetTimeCell(cycle.GetPlatPlatTime(ndc, _config.PlatStepID,_config.PlatVolt,_config.PlatRange), lgUnit, radio);
                }
                else if (t == AxisType.PlatCap)
                {
                    valCell = MakeCell(cycle.GetPlatCap(ndc, _config.PlatStepID, _config.PlatVolt, _config.PlatRange), lgUnit, radio);
                }
                else if (t == AxisType.ChgMidVoltage)
                {
                    valCell = MakeCell(cycle.GetMidVoltChg(ndc), lgUnit, radio);
                }
                else if (t == AxisType.DChgMidVoltage)
                {
                    valCell = MakeCell(cycle.GetMidVoltDChg(ndc), lgUnit, radio);
                }
                else if (t == AxisType.Dcir)
                {
                    // If a step ID occurs more than once in the cycle, the last match is used.
                    StepParam dcrStep1 = null;
                    StepParam dcrStep2 = null;
                    foreach (var step in cycle.ListStep)
                    {
                        // Both DCIR steps are looked up within this cycle only, never in the
                        // cycles around it.
                        if (step.StepID == _config.CycleDcirStep1)
                        {
                            dcrStep1 = step;
                        }
                        if (step.StepID == _config.CycleDcirStep2)
                        {
                            dcrStep2 = step;
                        }
                    }
                    // Both configured DCIR steps must occur in this cycle. Otherwise the default
                    // cell is written.
                    if (dcrStep1 != null && dcrStep2 != null)
                    {
                        // Cycle-level DCIR uses the configured Dcr1Cycle and Dcr2Cycle settings
                        // together with the channel's step settings.
                        DcirParam dcir1 = DcirCalculation.MackSingleDcir(ndc, dcrStep1, dcrStep2, _config.Dcr1Cycle, _config.Dcr2Cycle, testInfo.Step);

                        valCell = MakeCell(dcir1.DCIR, lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                }
                else if (t == AxisType.RestEndVoltageDchg)
                {
                    // The rest voltage after discharge is written only when the cycle has one;
                    // otherwise the default cell is written.
                    if (cycle.HaveRestEndVoltDchg)
                        valCell = MakeCell(cycle.RestEndVoltDchg, lgUnit, radio);
                    else
                        valCell = MakeDefaultValue(lgUnit, radio);
                }
                else if (t == AxisType.ChgCapRatio)
                {
                    // Ratio columns use 2 decimals and the workbook's two-decimal style, whatever
                    // the unit setting.
                    radio = "2";
                    style = _btsExcel.Style2;
                    double dValue = 0;
                    // GetCCCap gives the constant-current part of the cycle's charge capacity,
                    // computed from the step settings, the record file and the voltage range.
                    double dChgCap = cycle.GetCCCap(testInfo.Step, ndc, (double)testInfo.VoltRange);
                    double dAllChgCap = cycle.CCap;
                    // Avoids dividing by zero when the cycle has no charge capacity. The ratio
                    // then stays 0.
                    if (!BTS.IsZero(dAllChgCap))
                    {
                        // Constant-current share of charge capacity in percent. For example, 80
                        // out of 100 gives 80.
                        dValue = dChgCap * 100.0 / dAllChgCap;
                    }
                    // The ratio is rounded here and again by MakeCell after unit conversion.
                    dValue = _btsExcel.SetPointCount(dValue, radio);
                    valCell = MakeCell(dValue, lgUnit, radio);
                }
                else if (t == AxisType.ChgCap_ChgCapRatio)
                {
                    double dValue = cycle.GetCCCap(testInfo.Step, ndc, (double)testInfo.VoltRange);
                    valCell = MakeCell(dValue, lgUnit, radio);
                }
                else
                {
                    Common.LogFile.LogErr(string.Format("暂不支持的类型:{0}", t));
                    // An unsupported type is logged but still uses one column, so later cells stay
                    // under the header that ExportTitleRow wrote for it.
                    ++nColIndex;
                    continue;
                }

                #region Cycle Curve
                // Spans are kept only for native line charts; picture curves read the record file
                // directly and need none.
                if (_config.ExportCurve && _config.GraphTypee == GFReportConfig.GraphType.LineChart)
                {
                    var axis = chlLineData.AddCycleAxis(t);
                    LineRect lastRect = null;
                    if (axis.ListRect.Count > 0)
                    {
                        // Same span tracking for cycle cells. In vertical layout the spans of
                        // several channels share one column, so one span covers them all.
                        if (axis.DicRect.ContainsKey(nColIndex))
                        {
                            lastRect = axis.DicRect[nColIndex];
                        }
                    }
                    if (lastRect == null)
                    {
                        lastRect = new LineRect();
                        lastRect.Col = nColIndex;
                        lastRect.StartRow = nRowIndex;
                        axis.ListRect.Add(lastRect);
                        axis.DicRect[nColIndex] = lastRect;

                    }
                    // Each new cell in the same column moves EndRow down, so a span grows to the
                    // last row written in its column.
                    lastRect.EndRow = nRowIndex;
                }
                #endregion

                // The style is the type's default unless a branch above replaced it.
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, style);
            }
        }

        /// <summary>
        /// Inclusive row span of one data column on a data sheet, used as a chart series source.
        /// </summary>
        private class LineRect
        {
            /// <summary>
            /// 0-based sheet row of the span's first cell; LineChartDataChange adds one when it
            /// builds Excel references from it.
            /// </summary>
            public int StartRow { get; set; }
            public int EndRow { get; set; }
            /// <summary>
            /// 0-based sheet column that the span's cells were written to.
            /// </summary>
            public int Col { get; set; }
            public int RowCount
            {
                get
                {
                    // Inclusive count. For example, StartRow 3 and EndRow 7 give 5 rows.
                    return EndRow - StartRow + 1;
                }
            }
        }

        /// <summary>
        /// All spans for one data type. ListRect keeps the order spans were created; DicRect finds
        /// the open span of a column.
        /// </summary>
        private class LineData
        {
            public List<LineRect> ListRect { get { return _listRect; } set { _listRect = value; } }
            public Dictionary<int, LineRect> DicRect { get { return _dicRect; } set { _dicRect = value; } }
            private List<LineRect> _listRect = new List<LineRect>();
            private Dictionary<int, LineRect> _dicRect = new Dictionary<int, LineRect>();
        }

        /// <summary>
        /// Spans per data type, kept apart for cycle-sheet and record-sheet cells because a type
        /// can appear on both.
        /// </summary>
        private class ChlLineData
        {
            public Dictionary<AxisType, LineData> DicCycleRect { get { return _dicCycleRect; } set { _dicCycleRect = value; } }
            public Dictionary<AxisType, LineData> DicDetailRect { get { return _dicDetailRect; } set { _dicDetailRect = value; } }

            /// <summary>
            /// Returns the span set of a cycle-sheet type, creating it on first use; AddDetailAxis
            /// does the same for record-sheet types.
            /// </summary>
            public LineData AddCycleAxis(AxisType t)
            {
                if (!_dicCycleRect.ContainsKey(t))
                {
                    _dicCycleRect[t] = new LineData();
                }
                return _dicCycleRect[t];
            }

            public LineData AddDetailAxis(AxisType t)
            {
                if (!_dicDetailRect.ContainsKey(t))
                {
                    _dicDetailRect[t] = new LineData();
                }
                return _dicDetailRect[t];
            }

            private Dictionary<AxisType, LineData> _dicCycleRect = new Dictionary<AxisType, LineData>();
            private Dictionary<AxisType, LineData> _dicDetailRect = new Dictionary<AxisType, LineData>();
        }

        /// <summary>
        /// Span data per channel key. Entries are created on first use, so a channel without cells
        /// may still have an empty entry.
        /// </summary>
        private class AllChlLineData
        {
            public Dictionary<string, ChlLineData> DicLineData { get { return _dicLineData; } set { _dicLineData = value; } }
            public ChlLineData AddChl (string strChlKey)
            {
                if (!_dicLineData.ContainsKey(strChlKey))
                {
                    _dicLineData[strChlKey] = new ChlLineData();
                }
                return _dicLineData[strChlKey];
            }
            private Dictionary<string, ChlLineData> _dicLineData = new Dictionary<string, ChlLineData>();
        }

        /// <summary>
        /// Filled by the cycle and record cell writers while their sheets stream and read by the
        /// line-chart writer. It is private and no code in this class resets it between sheets or
        /// tasks.
        /// </summary>
        private AllChlLineData _allChlLineData = new AllChlLineData();
        /// <summary>
        /// Next free row for helper chart data on the line-chart sheet.
        /// </summary>
        private int _lineChartRow = 1;

        #endregion

        #region Step
        /// <summary>
        /// Chooses the step writer by layout; unlike the cycle writer, the fallback for other
        /// layouts is Vertical2 rather than Horizontal.
        /// </summary>
        private void ExportStep(StreamWriter sw)
        {
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportStepVertical(sw);
            }
            else if ( _config.ExportStylee == GFReportConfig.ExportStyle.Horizontal)
            {
                ExportStepHorizontal(sw);
            }
            else
            {
                ExportStepVertical2(sw);
            }
        }


        /// <summary>
        /// Writes steps as rows with channels side by side. Each channel's in-range steps of
        /// in-range cycles are flattened into one list, so row n holds every channel's nth such
        /// step.
        /// </summary>
        private void ExportStepHorizontal(StreamWriter sw)
        {

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;
            Dictionary<uint, int> dicCycleCount = new Dictionary<uint, int>();
            int nMaxCycleCount = 0;
            int nMaxStepCount = 0;
            Dictionary<string, List<StepParam>> dicChlStep = new Dictionary<string, List<StepParam>>();

            // Walks _dicCycles rather than the task list; the rows below look channels up by the
            // task's keys.
            foreach (var item in _dicCycles)
            {
                if (!dicChlStep.ContainsKey(item.Key))
                {
                    dicChlStep[item.Key] = new List<StepParam>();
                }
                int nChlStepCount = 0;
                foreach (var cycle in item.Value.ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    int nCycleStepCount = 0;
                    foreach (var step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        ++nCycleStepCount;
                    }
                    nChlStepCount += nCycleStepCount;
                    if (dicCycleCount.ContainsKey(cycle.CycleID))
                    {
                        if (nCycleStepCount > dicCycleCount[cycle.CycleID])
                        {
                            dicCycleCount[cycle.CycleID] = nCycleStepCount;
                        }
                    }
                    else
                    {
                        dicCycleCount[cycle.CycleID] = nCycleStepCount;
                    }
                    // The in-range steps of a valid cycle are queued for the row walk.
                    dicChlStep[item.Key].AddRange(cycle.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)));
                }
                if (nChlStepCount > nMaxStepCount)
                {
                    nMaxStepCount = nChlStepCount;
                }
                if (item.Value.ListCycle.Count > nMaxCycleCount)
                {
                    nMaxCycleCount = item.Value.ListCycle.Count;
                }
            }
            // Rows in horizontal layout are shared by channels, so the count is the largest
            // channel's step count.
            _rowCount = nMaxStepCount;
            _rowIndex = 0;
            UpdataProgress();

            ExportTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData, 0, DataType.Step);
            bool bAuxAxis = HasAuxAxis(_config.ListStepDataType);
            for (int nRow = 0; nRow < nMaxStepCount; nRow++)
            {
                nColIndex = 0;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                for (int nChl = 0; nChl < _currTask.ListTaskInfo.Count; nChl++)
                {
                    strKey = _currTask.ListTaskInfo[nChl].Key;
                    if (dicChlStep.ContainsKey(strKey) && dicChlStep[strKey].Count > nRow)
                    {
                        // Row nRow takes the channel's nRow-th flattened step, whichever cycle it
                        // belongs to.
                        var step = dicChlStep[strKey][nRow];
                        StepParam stepLast = null;
                        // The first row has no previous step, so DCIR gets none there.
                        if (nRow > 0)
                        {
                            // The previous step is the previous flattened step, so the first step
                            // of a cycle pairs with the last in-range step of the cycle before it.
                            stepLast = dicChlStep[strKey][nRow - 1];
                        }
                        // The channel's step settings go along because ExportStepCell needs them
                        // for DCIR.
                        ExportStepCell(sw, nRowIndex, ref nColIndex, step, stepLast, _dicCycles[strKey].TestInfo.Step, strKey, listAuxData, bAuxAxis, _currTask.ListTaskInfo[nChl].Chl);
                    }
                    else if (_dicCycles.ContainsKey(strKey))
                    {
                        nColIndex += GetAuxDataCount(_config.ListStepDataType, _dicCycles[strKey].TestInfo.ListAuxData);
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
                _rowIndex = nRow + 1;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes each channel's in-range steps as consecutive rows, the first sharing the
        /// channel's name row, in the same pattern as the vertical cycle writer.
        /// </summary>
        private void ExportStepVertical(StreamWriter sw)
        {

            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = 0;
            _rowIndex = 0;
            foreach (var chl in _currTask.ListTaskInfo)
            {
                if (!_dicCycles.ContainsKey(chl.Key))
                {
                    continue;
                }
                foreach (var cycle in _dicCycles[chl.Key].ListCycle)
                {
                    // The progress total counts all steps, including those later filtered out by
                    // the cycle or step range.
                    _rowCount += cycle.ListStep.Count;
                }
            }
            UpdataProgress();

            ExportTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData,0, DataType.Step);
            bool bAuxAxis = HasAuxAxis(_config.ListStepDataType);
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                strKey = _currTask.ListTaskInfo[i].Key;
                if (!_dicCycles.ContainsKey(strKey))
                {
                    continue;
                }
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                CT_Cell st;
                if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                {
                    st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                }
                else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                {
                    st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                }
                else
                {
                    st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                }
                _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);
                if (_dicCycles[strKey].ListCycle.Count <= 0)
                {
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                }
                else
                {

                    bool bFirstCell = true;
                    // lastStep resets per channel but carries across cycles, so DCIR can pair a
                    // step with the last written step of the previous cycle.
                    StepParam lastStep = null;

                    foreach (var cycle in _dicCycles[strKey].ListCycle)
                    {
                        if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            continue;
                        }
                        foreach (var step in cycle.ListStep)
                        {
                            if (!_config.StepRange.IsValidCycle(step.StepID))
                            {
                                continue;
                            }
                            if (!bFirstCell)
                            {
                                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                            }
                            nColIndex = 1;
                            ExportStepCell(sw, nRowIndex, ref nColIndex, step, lastStep, _dicCycles[strKey].TestInfo.Step, strKey, listAuxData, bAuxAxis, _currTask.ListTaskInfo[i].Chl);
                            _btsExcel.AddRowTail(sw);
                            ++nRowIndex;
                            bFirstCell = false;
                            ++_rowIndex;
                            UpdataProgress();
                            // Only written steps become the predecessor; out-of-range steps are
                            // never paired.
                            lastStep = step;
                        }
                    }
                    if (bFirstCell)
                    {
                        _btsExcel.AddRowTail(sw);
                        ++nRowIndex;
                    }
                }
            }


        }

        /// <summary>
        /// Writes one row per channel with every in-range step as a column group, side by side. For
        /// each cycle ID it reserves as many groups as the widest channel has in-range steps for
        /// that cycle, so equal cycles line up across channels.
        /// </summary>
        private void ExportStepVertical2(StreamWriter sw)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = _currTask.ListTaskInfo.Count;
            _rowIndex = 0;
            UpdataProgress();
            // Maps each cycle ID to the largest number of in-range steps any channel has in it.
            // For example, channels with 4 and 6 in-range steps in cycle 2 give 6 slots for cycle
            // 2.
            Dictionary<uint, int> dicCycleCount = new Dictionary<uint, int>();
            int nMaxCycleCount = 0;
            int nMaxStepCount = 0;
            foreach (var item in _dicCycles)
            {
                int nChlStepCount = 0;
                foreach (var cycle in item.Value.ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    int nCycleStepCount = 0;
                    foreach (var step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        ++nCycleStepCount;
                    }
                    nChlStepCount += nCycleStepCount;
                    if (dicCycleCount.ContainsKey(cycle.CycleID))
                    {
                        if (nCycleStepCount > dicCycleCount[cycle.CycleID])
                        {
                            dicCycleCount[cycle.CycleID] = nCycleStepCount;
                        }
                    }
                    else
                    {
                        dicCycleCount[cycle.CycleID] = nCycleStepCount;
                    }
                }
                if (nChlStepCount > nMaxStepCount)
                {
                    nMaxStepCount = nChlStepCount;
                }
                if (item.Value.ListCycle.Count > nMaxCycleCount)
                {
                    nMaxCycleCount = item.Value.ListCycle.Count;
                }
            }
            // Width of one step column group: the selected data types, with each aux type expanded
            // to one column per matching aux channel.
            int nTitleRepeat = GetAuxDataCount(_config.ListStepDataType, _dicCycles[strKey].TestInfo.ListAuxData);
            // Title groups repeat for the largest per-channel in-range step count.
            ExportTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData,nMaxStepCount, DataType.Step);

            bool bAuxAxis = HasAuxAxis(_config.ListStepDataType);
            Dictionary<string, StepParam> dicLastStep = new Dictionary<string, StepParam>();
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                // Every task channel gets a row, even one without cycle data, so the rows written
                // match _rowCount.
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                nColIndex = 1; 

                strKey = _currTask.ListTaskInfo[i].Key;

                if (_dicCycles.ContainsKey(strKey))
                {
                    CT_Cell st;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                    }
                    else
                    {
                        st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);

                    for (int j = 0; j < nMaxCycleCount; j++)
                    {
                        // Cycle positions are tested by list position plus one, as in the
                        // Vertical2 cycle writer.
                        if (!_config.CycleRange.IsValidCycle((uint)j + 1))
                        {
                            continue;
                        }
                        if (j >= _dicCycles[strKey].ListCycle.Count)
                        {
                            break;
                        }
                        var cycle = _dicCycles[strKey].ListCycle[j];
                        List<StepParam> listValidStep = cycle.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)).ToList();
                        int nStepSlotCount = 0;
                        // A cycle ID missing from the table gives 0 slots, so that cycle writes
                        // nothing and reserves no columns.
                        dicCycleCount.TryGetValue(cycle.CycleID, out nStepSlotCount);
                        // The step-slot count is looked up by the cycle's ID, taken from the widest
                        // instance of that cycle across channels. Every channel then reserves the
                        // same columns for it.
                        for (int k = 0; k < nStepSlotCount; k++)
                        {
                            if (k >= listValidStep.Count)
                            {
                                // Slots past this channel's in-range steps still use a full column
                                // group (nTitleRepeat wide). This keeps later steps under their headers.
                                nColIndex += nTitleRepeat;
                                continue;
                            }
                            // Stops before a step group would pass the 16384-column limit.
                            if (nColIndex + _config.ListCycleDataType.Count >= 16384)
                            {
                                break;
                            }
                            StepParam stepLast = null;
                            if (dicLastStep.ContainsKey(strKey))
                            {
                                stepLast = dicLastStep[strKey];
                            }
                            ExportStepCell(sw, nRowIndex, ref nColIndex, listValidStep[k], stepLast, _dicCycles[strKey].TestInfo.Step, strKey, listAuxData, bAuxAxis, _currTask.ListTaskInfo[i].Chl);
                            // The previous exported step is kept per channel and given to
                            // ExportStepCell, whose DCIR value needs the step before.
                            dicLastStep[strKey] = listValidStep[k];
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
                ++_rowIndex;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes one step's cells, one per selected step type or per matching aux channel, moving
        /// nColIndex past them. Directional columns check the step type and write the default cell
        /// where the value does not apply, so a charge step shows "-" or 0 under discharge
        /// capacity.
        /// </summary>
        private void ExportStepCell(StreamWriter sw, int nRowIndex, ref int nColIndex, StepParam step, StepParam stepLast, Step stepInfo, string strChlKey, List<Common.AuxDataTypeWithFlag> listAuxData, bool bAux, Common.Channel chl)
        {
            var testInfo = _dicCycles[strChlKey].TestInfo;
            var ndc = _dicNdc[strChlKey].BtsFile;
            Dictionary<long, ReportBase.AuxStepParam> dicAuxData = new Dictionary<long, ReportBase.AuxStepParam>();
            if (bAux)
            {
                // Aux statistics are read for this step's sequence range, and only when an aux
                // column is selected.
                dicAuxData = ReportBase.GetAuxData(ndc, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, _dicCycles[strChlKey].TestInfo.AuxParam9, step.StartSeqID, step.EndSeqID);
            }
            foreach (var t in _config.ListStepDataType)
            {
                Unit.type ut = CurveAxisType.UnitType(t, testInfo.GetRateType());
                UnitIndex lgUnit = _sysUnit.GetUnitIndex(ut);
                // Default style and decimals come from the type's display unit and the channel's
                // current range.
                uint style = GetStyle(lgUnit, _dicNdc[strChlKey].TestInfo.CurrRange);
                string radio = _sysUnit.GetRadioStr(lgUnit, _dicNdc[strChlKey].TestInfo.CurrRange);
                CT_Cell valCell;
                if (CurveAxisType.IsAuxData(t))
                {
                    foreach (var item in listAuxData)
                    {
                        Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                        if (ut != itemType)
                        {
                            continue;
                        }
                        ReportBase.AuxStepParam auxData = null;
                        if (item.AuxDataTypee == AuxDataType.type.BTSDriver || item.AuxDataTypee == AuxDataType.type.U_I_Boost
                            || item.AuxDataTypee == AuxDataType.type.ExV_Table || item.AuxDataTypee == AuxDataType.type.Recipe)
                        {
                            if (dicAuxData.ContainsKey((long)item.AuxID) && dicAuxData[(long)item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                            {
                                auxData = dicAuxData[(long)item.AuxID].DicCustomValue[item.NdcDataType];
                            }
                        }
                        else if ((int)item.AuxDataTypee > 1000)
                        {
                            long key = Common.Ndc.AuxKey.GetKey(item.AuxID, item.AuxType, item.TypeID, Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_DEFAULT);
                            if (dicAuxData.ContainsKey(key))
                            {
                                auxData = dicAuxData[key];
                            }
                        }
                        else if (dicAuxData.ContainsKey((long)item.AuxID))
                        {
                            auxData = dicAuxData[(long)item.AuxID];
                        }
                        double nvalue = 0;
                        if (auxData != null)
                        {
                            switch (t)
                            {
                                case AxisType.AuxMaxVoltage:
                                    nvalue = auxData.MaxVolt;
                                    break;
                                case AxisType.AuxMinVoltage:
                                    nvalue = auxData.MinVolt;
                                    break;
                                case AxisType.AuxStartVoltage:
                                    nvalue = auxData.StartVolt;
                                    break;
                                case AxisType.AuxEndVoltage:
                                    nvalue = auxData.EndVolt;
                                    break;
                                case AxisType.AuxMaxTemp:
                                    nvalue = auxData.MaxTemp;
                                    break;
                                case AxisType.AuxMinTemp:
                                    nvalue = auxData.MinTemp;
                                    break;
                                case AxisType.AuxStartTemp:
                                    nvalue = auxData.StartTemp;
                                    break;
                                case AxisType.AuxEndTemp:
                                    nvalue = auxData.EndTemp;
                                    break;
                                case AxisType.AuxEndIR:
                                    nvalue = auxData.EndIR;
                                    break;
                                default:
                                    break;
                            }
                        }
                        nvalue = _sysUnit.ToDisplayValue(nvalue, ut);
                        nvalue = _btsExcel.SetPointCount(nvalue, radio);
                        valCell = _btsExcel.GetCellValue(nvalue);
                        if ((int)lgUnit <= 0)
                        {
                            style = (uint)valCell.s;
                        }
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, style);
                    }
                    continue;
                }
                if (t == AxisType.CycleID)
                {
                    // Cycle, step and step-index numbers use the zero-decimal style.
                    style = (uint)_btsExcel.GetStyle(0);
                    valCell = _btsExcel.GetCellValue((double)step.CycleID);
                }
                else if (t == AxisType.StepID)
                {
                    style = (uint)_btsExcel.GetStyle(0);
                    valCell = _btsExcel.GetCellValue((double)step.StepID);
                }
                else if (t == AxisType.StepIndex)
                {
                    style = (uint)_btsExcel.GetStyle(0);
                    valCell = _btsExcel.GetCellValue((double)step.StepIndex);
                }
                else if (t == AxisType.StepType)
                {
                    // The step type is written as text from StepTypeText.
                    valCell = _btsExcel.GetCellValue(StepTypeText(step.StepTypee));
                }
                else if (t == AxisType.TestTime)
                {
                    valCell = GetTimeCell(step.TestTime, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgCap)
                {
                    valCell = MakeCell(step.Cap, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgCapRate)
                {
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Cap, UnitIndex.mAH), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.ChgCap)
                {
                    // Charge capacity needs a step that has capacity and is not a discharge; the
                    // discharge columns apply the mirror rule with IsCharge.
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.CCap, lgUnit, radio);
                    }
                }
                else if (t == AxisType.ChgCapRate)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CCap, UnitIndex.mAH), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                    }
                }
                else if (t == AxisType.DChgCap)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.DCap, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DChgCapRate)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DCap, UnitIndex.mAH), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                    }
                }
                else if (t == AxisType.ChgDchgEng)
                {
                    // Combined capacity and energy are written for every step type, with no
                    // direction check.
                    valCell = MakeCell(step.Eng, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgEngRate)
                {
                    valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Eng, UnitIndex.mWH), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                }
                else if (t == AxisType.CEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.CEng, lgUnit, radio);
                    }
                }
                else if (t == AxisType.CEngRate)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CEng, UnitIndex.mWH), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                    }
                }
                else if (t == AxisType.DEng)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.DEng, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DEngRate)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DEng, UnitIndex.mWH), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref style);
                    }
                }
                else if (t == AxisType.ChgCapTotal)
                {
                    // Total columns write the running totals stored on the step, for every step
                    // type.
                    valCell = MakeCell(step.TotalCCap, lgUnit, radio);
                }
                else if (t == AxisType.DChgCapTotal)
                {
                    valCell = MakeCell(step.TotalDCap, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgCapTotal)
                {
                    valCell = MakeCell(step.TotalCapacity, lgUnit, radio);
                }
                else if (t == AxisType.ChgDchgEngTotal)
                {
                    valCell = MakeCell(step.TotalEnergy, lgUnit, radio);
                }
                else if (t == AxisType.CEngTotal)
                {
                    valCell = MakeCell(step.TotalCEng, lgUnit, radio);
                }
                else if (t == AxisType.DEngTotal)
                {
                    valCell = MakeCell(step.TotalDEng, lgUnit, radio);
                }
                else if (t == AxisType.ChgStartVoltage)
                {
                    // Directional voltage, time, average voltage and end-current columns check
                    // only the direction, not HaveCap.
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.ChgStartVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DChgStartVoltage)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.DChgStartVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.ChgEndVoltage)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.ChgEndVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DChgEndVoltage)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.DChgEndVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.ChgTime)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetTimeCell(step.ChgTime, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DChgTime)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = GetTimeCell(step.DChgTime, lgUnit, radio);
                    }
                }
                else if (t == AxisType.DisAvgVoltage)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.DisAvgVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.ChgAvgVoltage)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeCell(step.ChgAvgVolt, lgUnit, radio);
                    }
                }
                else if (t == AxisType.ChgEndCurr)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        // The sign is dropped after rounding, and only when ExportCurrAbs is set.
                        double fValue = _btsExcel.SetPointCount(SystemUnit.ToDisplayValue(step.ChgEndCurr, lgUnit), radio);
                        if (SysConfig.sysSet.ExportCurrAbs)
                        {
                            fValue = Math.Abs(fValue);
                        }
                        valCell = _btsExcel.GetCellValue(fValue);
                    }
                }
                else if (t == AxisType.DChgEndCurr)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                    else
                    {
                        double fValue = _btsExcel.SetPointCount(SystemUnit.ToDisplayValue(step.DChgEndCurr, lgUnit), radio);
                        if (SysConfig.sysSet.ExportCurrAbs)
                        {
                            fValue = Math.Abs(fValue);
                        }
                        valCell = _btsExcel.GetCellValue(fValue);
                    }
                }
                else if (t == AxisType.EndTemp)
                {
                    // End temperature and the start, end, mid, max and min readings are written
                    // for every step type.
                    valCell = MakeCell(step.EndTemp, lgUnit, radio);
                }
                else if (t == AxisType.StartVoltage)
                {
                    valCell = MakeCell(step.StartVolt, lgUnit, radio);
                }
                else if (t == AxisType.EndVoltage)
                {
                    valCell = MakeCell(step.EndVolt, lgUnit, radio);
                }
                else if (t == AxisType.ChgMidVoltage)
                {
                    valCell = MakeCell(step.GetMidVolt(ndc), lgUnit, radio);
                }
                else if (t == AxisType.StartCurrent)
                {
                    valCell = MakeCell(step.StartCurr, lgUnit, radio);
                }
                else if (t == AxisType.EndCurrent)
                {
                    valCell = MakeCell(step.EndCurr, lgUnit, radio);
                }
                else if (t == AxisType.ChgStartTime)
                {
                    // Absolute start and end times are written as formatted text.
                    valCell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(step.StartATime, Unit.type.ABSTime));
                }
                else if (t == AxisType.ChgEndTime)
                {
                    valCell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(step.EndATime, Unit.type.ABSTime));
                }
                else if (t == AxisType.Dcir)
                {
                    bool haveDcir = false;
                    // DCIR needs the step before. With IsNearStepDcir any adjacent pair qualifies;
                    // otherwise only the configured step-type pairs do.
                    if (stepLast != null )
                    {
                        if (_config.IsNearStepDcir)
                        {
                            haveDcir = true;
                        }
                        else
                        {
                            foreach(var item in _config.ListCustomDcrStepTeam)
                            {
                                if(stepLast.StepTypee == item.Item1 && step.StepTypee == item.Item2)
                                {
                                    haveDcir = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (haveDcir)
                    {
                        // Step-level DCIR uses the configured Dcr1 and Dcr2 settings over the
                        // previous step and this one, with the channel's step settings.
                        DcirParam dcir1 = DcirCalculation.MackSingleDcir(ndc, stepLast, step, _config.Dcr1, _config.Dcr2, stepInfo);
                        valCell = MakeCell(dcir1.DCIR, lgUnit, radio);
                    }
                    else
                    {
                        valCell = MakeDefaultValue(lgUnit, radio);
                    }
                }
                else if (t == AxisType.MaxVoltage)
                {
                    valCell = MakeCell(step.MaxVolt, lgUnit, radio);
                }
                else if (t == AxisType.MinVoltage)
                {
                    valCell = MakeCell(step.MinVolt, lgUnit, radio);
                }
                else if (t == AxisType.ChannelIndex)
                {
                    // The channel is shown as device_unit_channel.
                    valCell = _btsExcel.GetCellValue(string.Format("{0}_{1}_{2}",testInfo.Chl.DevID,testInfo.Chl.UnitID, testInfo.Chl.ChlID));
                }
                else if (t == AxisType.SN)
                {
                    valCell = _btsExcel.GetCellValue(testInfo.SN);
                }
                else if (t == AxisType.BarCode)
                {
                    valCell = _btsExcel.GetCellValue(testInfo.Barcode);
                }
                else if (t == AxisType.ChgDchgCapRatio || t == AxisType.ChgCapRatio)
                {
                    // The ratio is written with 2 decimals and the two-decimal style.
                    style = (uint)_btsExcel.GetStyle(2);
                    
                    double dValue = 0;
                    // Only these discharge and constant-current step types get a computed ratio.
                    // Plain charge steps are 100, and all others are 0.
                    if(step.StepTypee == StepType.type.DCHG
                        || step.StepTypee == StepType.type.CC_DCHG
                        || step.StepTypee == StepType.type.CC_CHG)
                    {
                        double dChgCap = step.GetCCCap(stepInfo, ndc, (double)testInfo.VoltRange);
                        double dAllChgCap = step.Cap;
                        if (dAllChgCap != 0)
                        {
                            // Constant-current share of step capacity in percent. For example, 45
                            // out of 50 gives 90.
                            dValue = dChgCap * 100.0 / dAllChgCap;
                        }
                    }
                    else if (step.StepTypee == StepType.type.CHG
                        || step.StepTypee == StepType.type.CC_CHG)
                    {
                        dValue = 100;
                    }
                    valCell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(dValue, "2"));
                }
                else if(t == AxisType.StepFileName)
                {
                    // The step file name is written as text, the same on every row of the channel.
                    valCell = _btsExcel.GetCellValue(testInfo.StepFileName);
                }
                else if (t == AxisType.ChgCap_ChgCapRatio)
                {
                    double dValue = step.GetCCCap(testInfo.Step, ndc, (double)testInfo.VoltRange);
                    valCell = MakeCell(dValue, lgUnit, radio);
                }
                else if (t == AxisType.Pow)
                {
                    valCell = MakeCell(step.EndPow, lgUnit, radio);
                }
                else
                {
                    Common.LogFile.LogErr(string.Format("暂不支持的类型:{0}", t));
                    // An unsupported type still uses one column, keeping the row aligned with the
                    // header.
                    ++nColIndex;
                    continue;
                }
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, style);
            }
        }

        #endregion


        /// <summary>
        /// Chooses the record writer by layout and passes the continuation number; any layout other
        /// than Vertical and Vertical2 is written as Horizontal.
        /// </summary>
        private void ExportDetial(StreamWriter sw, int nSheetIndex)
        {
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportDetailVertical(sw, nSheetIndex);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportDetailVertical2(sw, nSheetIndex);
            }
            else
            {
                ExportDetailHorizontal(sw, nSheetIndex);
            }
        }

        /// <summary>
        /// Writes record rows with channels side by side. For each row, every channel scans forward
        /// from its saved sequence ID to its next record whose cycle and step are in range and
        /// writes it in its block, so channels advance independently of each other.
        /// </summary>
        private void ExportDetailHorizontal(StreamWriter sw, int nSheetIndex)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;

            // Title rows are repeated at the top of every file, continuation files included.
            ExportTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData,0, DataType.Detail);
            // Only the first record sheet sets the totals and restarts each channel at sequence ID
            // 1; continuation files keep both from the previous save.
            if (nSheetIndex == 0)
            {
                int nMaxDataCount = 0;
                foreach (var item in _currTask.ListTaskInfo)
                {
                    uint nDataCount = 0;
                    foreach (var cycle in _dicCycles[item.Key].ListCycle)
                    {
                        if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            continue;
                        }
                        foreach (var step in cycle.ListStep)
                        {
                            if (!_config.StepRange.IsValidCycle(step.StepID))
                            {
                                continue;
                            }
                            // Records per step are inclusive of both ends. For example, StartSeqID
                            // 10 and EndSeqID 19 give 10 records.
                            nDataCount += (step.EndSeqID - step.StartSeqID + 1);
                        }
                    }
                    if (nDataCount > nMaxDataCount)
                    {
                        nMaxDataCount = (int)nDataCount;
                    }
                }
                // In horizontal layout the channels share rows, so the row count is the largest
                // per-channel filtered record count, not the sum.
                _rowCount = nMaxDataCount;
                _rowIndex = 0;
                _dicSeqID.Clear();
                foreach (var item in _currTask.ListTaskInfo)
                {
                    _dicSeqID[item.Key] = 1;
                }
                UpdataProgress();
            }

            // Step-change tracking starts fresh in every file with all IDs at 0, so the first
            // record read normally counts as a new step and fills the step context before any cell
            // is written.
            Dictionary<string, LastStepInfo> dicLastStepParam = new Dictionary<string, LastStepInfo>();
            Dictionary<string, uint> dicLastCycleID = new Dictionary<string, uint>();
            Dictionary<string, CycleParam> dicCurrCycle = new Dictionary<string, CycleParam>();
            Dictionary<string, uint> dicLastStepIndex = new Dictionary<string, uint>();
            Dictionary<string, uint> dicLastStepID = new Dictionary<string, uint>();
            Dictionary<string, byte> dicLastStepChgCount = new Dictionary<string, byte>();
            foreach (var item in _currTask.ListTaskInfo)
            {
                string strChlKey = item.Key;
                dicLastStepParam[strChlKey] = new LastStepInfo();
                dicLastCycleID[strChlKey] = 0;
                dicLastStepID[strChlKey] = 0;
                dicLastStepIndex[strChlKey] = 0;
                dicLastStepChgCount[strChlKey] = 0;
                // A new CycleParam gives each channel an entry in dicCurrCycle before its first
                // step change.
                dicCurrCycle[strChlKey] = new CycleParam();
            }

            // Each record file holds at most ExcelMaxRow data rows, counted from where the
            // previous file stopped. For example, with _rowIndex 1,000,000, a limit of 1,000,000
            // and _rowCount 1,400,000, this file writes rows 1,000,001 to 1,400,000.
            long rowMax = (long)(_rowIndex + SysConfig.SysDA.ExcelMaxRow) < (long)_rowCount ?  (long)(_rowIndex + SysConfig.SysDA.ExcelMaxRow) : (long)_rowCount;
            // j only counts rows; what each row holds comes from the per-channel scan below.
            for (var j = (uint)_rowIndex + 1; j <= rowMax; ++j)
            {
                nColIndex = 0;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                foreach (var item in _currTask.ListTaskInfo)
                {
                    string strChlKey = item.Key;
                    // Creates the channel's span entry even when it writes no cell.
                    _allChlLineData.AddChl(strChlKey);
                    if (_dicCycles.ContainsKey(strChlKey) && _dicNdc.ContainsKey(strChlKey))
                    {
                        IBTSFile ndc = _dicNdc[strChlKey].BtsFile;
                        // LastData holds a copy of an earlier record for GetDQDV. It is refreshed
                        // only when the main cursor has moved to another sequence ID and is on the
                        // main channel (CurrAuxKey 0).
                        if (_dicNdc[strChlKey].LastData == null)
                        {
                            _dicNdc[strChlKey].LastData = ndc.Clone();
                        }
                        else
                        {
                            if (_dicNdc[strChlKey].LastData.SeqID(true) != ndc.SeqID(true) && ndc.CurrAuxKey() == 0)
                            {
                                ndc.Clone(_dicNdc[strChlKey].LastData);
                            }
                        }

                        // _dicSeqID keeps each channel's read position across continuation files.
                        // It is reset to 1 only when the first record sheet (nSheetIndex 0) is
                        // written.
                        uint nSeqID = _dicSeqID[strChlKey];
                        // The scan runs over the main channel, aux key 0, up to DataCount(0, 0).
                        for (; nSeqID <= ndc.DataCount(0, 0); ++nSeqID)
                        {
                            ndc.Seek(0, nSeqID);

                            if (ndc.IsOK())
                            {
                                StepType.type ty = (StepType.type)ndc.StepType();
                                // Contact-check and aux steps are treated as a new step only on a
                                // cycle, step ID or step index change; StepChgCount is ignored for
                                // them. Other steps also count a change of StepChgCount as a new
                                // step.
                                if (ty == StepType.type.CONTACT_CHECK || ty == StepType.type.AUX || ty == StepType.type.AUX2)
                                {
                                    if (dicLastCycleID[strChlKey] != ndc.CycleID() || dicLastStepID[strChlKey] != ndc.StepID() || dicLastStepIndex[strChlKey] != ndc.StepIndex())
                                    {
                                        CycleParam lastCycle = null;
                                        // On a step change, GetLastStepTotalCapEng updates this
                                        // channel's LastStepInfo from the cycle list and hands
                                        // back, through lastCycle, the cycle used for the range
                                        // test below.
                                        GetLastStepTotalCapEng(_dicCycles[strChlKey].ListCycle, ndc.SeqID(true), ty, dicLastStepParam[strChlKey], ref lastCycle);
                                        dicCurrCycle[strChlKey] = lastCycle;
                                    }
                                }
                                else if (dicLastCycleID[strChlKey] != ndc.CycleID() || dicLastStepID[strChlKey] != ndc.StepID()
                                    || dicLastStepIndex[strChlKey] != ndc.StepIndex() 
                                    || dicLastStepChgCount[strChlKey] != ndc.StepChgCount())
                                {
                                    CycleParam lastCycle = null;
                                    GetLastStepTotalCapEng(_dicCycles[strChlKey].ListCycle, ndc.SeqID(true), ty, dicLastStepParam[strChlKey], ref lastCycle);
                                    dicCurrCycle[strChlKey] = lastCycle;
                                }
                                // Records outside the cycle or step range are skipped. The loop
                                // stops at the first record that passes, and that record fills
                                // this row.
                                if (_config.CycleRange.IsValidCycle(dicCurrCycle[strChlKey].CycleID) && _config.StepRange.IsValidCycle(ndc.StepID()))
                                {
                                    break;
                                }
                            }
                        }

                        // Store the position after the record just used, so the next row starts
                        // searching past it.
                        _dicSeqID[strChlKey] = nSeqID + 1;
                        if (!ndc.IsOK())
                        {
                            // A failed read leaves this channel's block empty but keeps the later
                            // channels under their titles.
                            nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strChlKey].TestInfo.ListAuxData);
                            continue;
                        }
                        foreach (var t in _config.ListDetailDataType)
                        {
                            // The step context passed to each cell supplies the totals carried
                            // from earlier steps, the step index and the cycle ID.
                            ExportDetailCell(sw, t, dicLastStepParam[strChlKey], _dicNdc[strChlKey], nSeqID, nRowIndex, ref nColIndex, _dicNdc[strChlKey].TestInfo,strChlKey);
                        }
                        // ExportDetailCell may seek aux or EP channels. Seek the main channel back
                        // to this record before reading its IDs for step-change detection.
                        ndc.Seek(0, nSeqID);
                        // These IDs become the baseline for detecting the next step change on this
                        // channel.
                        dicLastCycleID[strChlKey] = ndc.CycleID();
                        dicLastStepID[strChlKey] = ndc.StepID();
                        dicLastStepIndex[strChlKey] = ndc.StepIndex();
                        dicLastStepChgCount[strChlKey] = ndc.StepChgCount();
                    }
                    else
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strChlKey].TestInfo.ListAuxData);
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
                // _rowIndex counts rows across files and decides the next file's rowMax.
                ++_rowIndex;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes every channel's in-range records as consecutive rows in task order, the first
        /// sharing the channel's name row. Continuation files skip the records already consumed,
        /// counted in _rowIndex, and resume inside the right channel.
        /// </summary>
        private void ExportDetailVertical(StreamWriter sw, int nSheetIndex)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;
            if (nSheetIndex == 0)
            {
                _rowCount = 0;
                _rowIndex = 0;
                foreach (var item in _currTask.ListTaskInfo)
                {
                    if (_dicCycles.ContainsKey(item.Key) && _dicNdc.ContainsKey(item.Key))
                    {
                        // Progress total and row limit are based on every stored record of each
                        // channel, including ones that the cycle or step range later filters out.
                        _rowCount += (int)_dicNdc[item.Key].BtsFile.DataCount(0, 0);
                    }
                }
                UpdataProgress();
            }

            ExportTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData, 0, DataType.Detail);

            // Running total of the records of the channels already passed in this file.
            UInt32 nTotalDataCount = 0;
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                // Writing stops once the file passes the row limit, and the remaining records go
                // into the next numbered file. The check is strict, so one row past ExcelMaxRow
                // can be written.
                if(nRowIndex>SysConfig.SysDA.ExcelMaxRow)
                {
                    break;
                }
                strKey = _currTask.ListTaskInfo[i].Key;
                // Creates the channel's span entry before any check, so even a skipped channel has
                // one.
                _allChlLineData.AddChl(strKey);
                if (!_dicCycles.ContainsKey(strKey) || !_dicNdc.ContainsKey(strKey))
                {
                    continue;
                }

                IBTSFile ndc = _dicNdc[strKey].BtsFile;
                // Channels whose records were all written to earlier files are skipped.
                // nTotalDataCount is the running record offset that _rowIndex is compared against.
                if (nTotalDataCount + ndc.DataCount(0, 0) < _rowIndex)
                {
                    // A skipped channel still adds all its records to the running offset.
                    nTotalDataCount += ndc.DataCount(0, 0);
                    continue;
                }
                _btsExcel.AddRowHead(sw, nRowIndex, 0);

                CT_Cell st;
                if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                {
                    st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                }
                else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                {
                    st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                }
                else
                {
                    st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                }
                _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);
                if (_dicCycles[strKey].ListCycle.Count <= 0)
                {
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                    // A channel without cycles still counts all its records, keeping the offset
                    // aligned for the channels after it.
                    nTotalDataCount += ndc.DataCount(0, 0);
                    _rowIndex += (int)ndc.DataCount(0, 0);
                    continue;
                }
                bool bFirstCell = true;
                LastStepInfo lastStepInfo = new LastStepInfo();
                uint lastCycleID = 0;
                uint lastStepID = 0;
                uint lastStepIndex = 0;
                byte lastStepChgCount = 0;
                
                // Stays null until the first step change sets it; records before that are read and
                // counted but not written.
                CycleParam cycleParam = null;

                // Resume inside this channel. For example, with _rowIndex 1,200 and
                // nTotalDataCount 1,000, reading starts at record 201.
                for (UInt32 nIndex = (uint)_rowIndex - nTotalDataCount + 1; nIndex <= ndc.DataCount(0, 0); nIndex++)
                {
                    if(nRowIndex>SysConfig.SysDA.ExcelMaxRow)
                    {
                        break;
                    }
                    #region clone
                    // The copy is made before this record's seek. Since each pass normally ends by
                    // seeking the main channel back to its own record, LastData receives the
                    // previous record.
                    if (_dicNdc[strKey].LastData == null)
                    {
                        _dicNdc[strKey].LastData = ndc.Clone();
                    }
                    else
                    {
                        if (_dicNdc[strKey].LastData.SeqID(true) != ndc.SeqID(true) && ndc.CurrAuxKey() == 0)
                        {
                            ndc.Clone(_dicNdc[strKey].LastData);
                        }
                    }
                    #endregion

                    // Sequence IDs are 1-based: in the first file _rowIndex is 0, so reading
                    // starts at record 1.
                    ndc.Seek(0, nIndex);
                    if (!ndc.IsOK())
                    {
                        // Unreadable records still count toward _rowIndex, so the resume offset
                        // stays aligned with record numbers and not with written rows.
                        ++_rowIndex;
                        continue;
                    }

                    StepType.type ty = (StepType.type)ndc.StepType();
                    if (ty == StepType.type.CONTACT_CHECK || ty == StepType.type.AUX || ty == StepType.type.AUX2)
                    {
                        if (lastCycleID != ndc.CycleID() || lastStepID != ndc.StepID() || lastStepIndex != ndc.StepIndex())
                        {
                            // Contact-check and aux steps ignore StepChgCount, as in the
                            // horizontal writer.
                            GetLastStepTotalCapEng(_dicCycles[strKey].ListCycle, ndc.SeqID(true), ty, lastStepInfo, ref cycleParam);
                        }
                    }
                    else if (lastCycleID != ndc.CycleID() || lastStepID != ndc.StepID()
                        || lastStepIndex != ndc.StepIndex()
                        || lastStepChgCount != ndc.StepChgCount())
                    {
                        GetLastStepTotalCapEng(_dicCycles[strKey].ListCycle, ndc.SeqID(true), ty, lastStepInfo, ref cycleParam);
                    }
                    // Records outside the range are read and counted but not written, so a file
                    // may consume more records than it writes rows.
                    if (cycleParam != null && _config.CycleRange.IsValidCycle(cycleParam.CycleID) && _config.StepRange.IsValidCycle(ndc.StepID()))
                    {
                        if (!bFirstCell)
                        {
                            _btsExcel.AddRowHead(sw, nRowIndex, 0);
                        }
                        // Record cells start at column 1, after the name column.
                        nColIndex = 1;
                        foreach (var t in _config.ListDetailDataType)
                        {
                            ExportDetailCell(sw, t, lastStepInfo, _dicNdc[strKey], nIndex, nRowIndex, ref nColIndex, _dicNdc[strKey].TestInfo,strKey);
                        }
                        _btsExcel.AddRowTail(sw);
                        bFirstCell = false;
                        ++nRowIndex;
                    }
                    // _rowIndex counts records consumed, not rows written, so the next file
                    // resumes at the next unread record.
                    ++_rowIndex;
                    UpdataProgress();

                    // Seek back because the cell writers may have moved the cursor to aux or EP
                    // channels.
                    ndc.Seek(0, nIndex);
                    lastCycleID = ndc.CycleID();
                    lastStepID = ndc.StepID();
                    lastStepIndex = ndc.StepIndex();
                    lastStepChgCount = ndc.StepChgCount();
                }
                // A channel with no written record still closes its name row.
                if (bFirstCell)
                {
                    _btsExcel.AddRowTail(sw);
                    ++nRowIndex;
                }
                // The channel's full record count is added so the next channel's resume offset is
                // measured from it.
                nTotalDataCount += ndc.DataCount(0, 0);
            }
        }

        /// <summary>
        /// Writes each channel as its own block: a name row, the custom header and title rows with
        /// one group per in-range step, then data rows in which row i holds the i-th record of
        /// every step side by side.
        /// </summary>
        private void ExportDetailVertical2(StreamWriter sw, int nSheetIndex)
        {
            int nRowIndex = 0;
            if (nSheetIndex == 0)
            {
                _rowCount = 0;
                _rowIndex = 0;
                foreach (var item in _currTask.ListTaskInfo)
                {
                    string strKey = item.Key;
                    _allChlLineData.AddChl(strKey);
                    if (_dicCycles.ContainsKey(strKey) && _dicNdc.ContainsKey(strKey))
                    {
                        uint nCount = 0;
                        foreach (var cycle in _dicCycles[strKey].ListCycle)
                        {
                            foreach(var step in cycle.ListStep)
                            {
                                // A channel's progress total is its longest step's record count,
                                // one row per record position. For example, steps of 300 and 1,200
                                // records give 1,200 rows.
                                if(step.DataCount > nCount)
                                {
                                    nCount = step.DataCount;
                                }
                            }
                        }
                        _rowCount += (int)nCount;
                    }
                }
                UpdataProgress();
            }
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                ExportDetailVertical2SingleChl(sw, ref nRowIndex, _currTask.ListTaskInfo[i]);
            }
        }

        /// <summary>
        /// Writes one channel's block and advances nRowIndex past it.
        /// </summary>
        private void ExportDetailVertical2SingleChl(StreamWriter sw, ref int nRowIndex, ExportItem exportItem)
        {
            // Aux columns follow the first task channel's aux list, whichever channel is written.
            string strKey = _currTask.ListTaskInfo[0].Key;
            List<Common.AuxDataTypeWithFlag> listAuxData = new List<Common.AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strKey))
            {
                listAuxData = _dicNdc[strKey].TestInfo.ListAuxData;
            }
            UInt32 nMaxStepCount = 0;
            List<StepParam> listStep = new List<StepParam>();
            List<LastStepInfo> listLastStepInfo = new List<LastStepInfo>();
            if(_dicCycles.ContainsKey(exportItem.Key) && _dicNdc.ContainsKey(exportItem.Key))
            {
                foreach(var cycle in _dicCycles[exportItem.Key].ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    // lastStep resets per cycle, so the first step of each cycle gets a context
                    // with no carried totals.
                    StepParam lastStep = null;
                    foreach (var step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        listStep.Add(step);
                        if (step.DataCount > nMaxStepCount)
                        {
                            nMaxStepCount = step.DataCount;
                        }
                        // Each step gets its own context: its start total time, step index, cycle,
                        // the step itself, and the previous step's running totals.
                        LastStepInfo lastInfo = new LastStepInfo();
                        lastInfo.dTotalTime = step.LastStepTotalTime;
                        lastInfo.nStepIndex = step.StepIndex;
                        lastInfo.nCycleID = cycle.CycleID;
                        lastInfo.CurrStep = step;
                        if (lastStep != null)
                        {
                            // The combined totals take the charge or discharge totals by the
                            // previous step's direction, while the four directional totals are
                            // copied as they are.
                            if (Common.StepType.IsCharge(lastStep.StepTypee))
                            {
                                lastInfo.dTotalCap = lastStep.TotalCCap;
                                lastInfo.dTotalEng = lastStep.TotalCEng;
                            }
                            else
                            {
                                lastInfo.dTotalCap = lastStep.TotalDCap;
                                lastInfo.dTotalEng = lastStep.TotalDEng;

                            }
                            lastInfo.dTotalCCap = lastStep.TotalCCap;
                            lastInfo.dTotalDCap = lastStep.TotalDCap;
                            lastInfo.dTotalCEng = lastStep.TotalCEng;
                            lastInfo.dTotalDEng = lastStep.TotalDEng;

                        }

                        listLastStepInfo.Add(lastInfo);
                        lastStep = step;
                    }
                }
            }
            // A channel with no step in range writes nothing at all, not even its name row.
            if (nMaxStepCount <= 0)
            {
                return;
            }

            _btsExcel.AddRowHead(sw, nRowIndex, 0);

            CT_Cell st;
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(exportItem.FilePath));
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                st = _btsExcel.GetCellValue(exportItem.CustomName);
            }
            else
            {
                st = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID));
            }
            _btsExcel.AddCell(sw, nRowIndex, 0, st.v, st.t, st.s);

            _btsExcel.AddRowTail(sw);
            ++nRowIndex;
            // One title group is written per in-range step.
            ExportTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData, listStep.Count,  DataType.Detail);

            // nMaxStepCount rows cover the longest step; shorter steps leave their groups empty on
            // the later rows.
            for (int i = 0; i < nMaxStepCount; i++)
            {
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                int nColIndex = 0;
                for (int j = 0; j < listStep.Count; j++)
                {
                    // 16384 is the XLSX column limit. Step groups that would pass it are dropped.
                    if (nColIndex + _config.ListDetailDataType.Count >= 16384)
                    {
                        break;
                    }
                    StepParam step = listStep[j];
                    LastStepInfo lastCell = listLastStepInfo[j];
                    // Shorter steps leave their column group empty on rows past their last record,
                    // so later steps stay in their own columns.
                    if ((step.StartSeqID + i) > step.EndSeqID)
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }
                    IBTSFile ndc = _dicNdc[exportItem.Key].BtsFile;

                    if (_dicNdc[exportItem.Key].LastData == null)
                    {
                        _dicNdc[exportItem.Key].LastData = ndc.Clone();
                    }
                    else
                    {
                        if (_dicNdc[exportItem.Key].LastData.SeqID(true) != ndc.SeqID(true) && ndc.CurrAuxKey() == 0)
                        {
                            ndc.Clone(_dicNdc[exportItem.Key].LastData);
                        }
                    }

                    // Row i of the step block is record StartSeqID + i. For example, a step
                    // starting at 500 fills row 3 from record 503.
                    ndc.Seek(0, step.StartSeqID + (uint)i);
                    // A failed read leaves this step's group empty on the row.
                    if (!ndc.IsOK())
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }
                    foreach (var item in _config.ListDetailDataType)
                    {
                        // Each step's own context goes with its cells.
                        ExportDetailCell(sw, item, lastCell, _dicNdc[exportItem.Key], step.StartSeqID + (uint)i, nRowIndex, ref nColIndex, _dicNdc[exportItem.Key].TestInfo,exportItem.Key);
                    }
                }
                _btsExcel.AddRowTail(sw);
                ++nRowIndex;
                ++_rowIndex;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes the cell or cells for one record data type at nSeqID and moves nColIndex past
        /// them. It seeks the record file as needed and may leave the cursor on an aux channel,
        /// which is why callers seek the main channel again before reading its IDs. Spans are
        /// recorded only for types reaching the end, not aux, DInput, EP, AuxIR, DQDV or BarCode.
        /// </summary>
        private void ExportDetailCell(StreamWriter sw, AxisType axisType, LastStepInfo lastStepInfo, FileInfo fileInfo, uint nSeqID, int nRowIndex, ref int nColIndex, ExportDataTestInfo testInfo,string strChlKey)
        {
            var chlLineData = _allChlLineData.AddChl(strChlKey);
            List<AuxDataTypeWithFlag> listAuxData = _dicCycles[strChlKey].TestInfo.ListAuxData;
            IBTSFile ndc = fileInfo.BtsFile;

            CT_Cell valCell;
            // Display unit index of this type under the channel's rate type, reused by most
            // branches.
            UnitIndex idx = GetLgUnitIndex(axisType, testInfo.GetRateType());

            if (CurveAxisType.IsAuxData(axisType))
            {
                Unit.type auxUnitType = CurveAxisType.UnitType(axisType, testInfo.GetRateType());
                // Aux channels here come from this channel's own list in _dicCycles.
                foreach (var item in listAuxData)
                {
                    Unit.type itemType = AuxDataType.UnitType(item.AuxDataTypee);
                    if (auxUnitType == itemType)
                    {
                        // Each matching aux channel is read at the same sequence ID by seeking
                        // with its AuxKey, one column per channel.
                        ndc.Seek(item.AuxKey, nSeqID);
                        if (!ndc.IsOK())
                        {
                            // A missing aux reading leaves the column empty but still moves past
                            // it.
                            ++nColIndex;
                            continue;
                        }
                        // Decimals and style come from the aux channel's current step range after
                        // the seek.
                        string strRadio = _sysUnit.GetRadioStr(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                        uint nStyle = GetStyle(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                        if (axisType == AxisType.Aux)
                        {
                            double fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.Aux, idx);
                            fValue = _btsExcel.SetPointCount(fValue, strRadio);
                            valCell = _btsExcel.GetCellValue(fValue);

                        }
                        else if (axisType == AxisType.Aux_I)
                        {
                            double fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.Aux_I, idx);
                            fValue = _btsExcel.SetPointCount(fValue, strRadio);
                            valCell = _btsExcel.GetCellValue(fValue);
                        }
                        else
                        {
                            // Other aux types write an empty cell but keep their column.
                            valCell = new CT_Cell();
                        }

                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle);
                    }
                }
                return;
            }
            else if (axisType == AxisType.DInput)
            {
                uint nStyle;
                CT_Cell dcell;
                // The style is taken before seeking, from whatever step range the cursor is on.
                nStyle = GetStyle(GetLgUnitIndex(AxisType.DInput, testInfo.GetRateType()), ndc.CurStepRangeF());
                ndc.Seek(0, nSeqID);
                if (!ndc.IsOK())
                {
                    // A failed read writes an empty cell so the column is kept.
                    dcell = _btsExcel.GetCellValue("");
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, dcell.v, dcell.t, nStyle);
                    return;
                }
                // DInput is the absolute difference between the main channel's reading and aux
                // channel 1's reading at this record.
                double dDInput1 = CurveAxisType.ToDisplayValue(ndc, AxisType.Voltage, idx);

                ndc.Seek(1, nSeqID);
                if (!ndc.IsOK())
                {
                    dcell = _btsExcel.GetCellValue("");
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, dcell.v, dcell.t, nStyle);
                    return;
                }


                double dDInput2 = CurveAxisType.ToDisplayValue(ndc, AxisType.Aux_I, idx);
                // For example, readings of 3.600 and 3.550 give 0.050.
                double dValue = Math.Abs(dDInput1 - dDInput2);
                string strRadio = _sysUnit.GetRadioStr(GetLgUnitIndex(AxisType.DInput, testInfo.GetRateType()), ndc.CurStepRangeF());
                dValue = _btsExcel.SetPointCount(dValue, strRadio);
                dcell = _btsExcel.GetCellValue(dValue);

                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, dcell.v, dcell.t, nStyle);
                return;

            }
            else if (axisType == AxisType.EP1 || axisType == AxisType.EP2 || axisType == AxisType.EP3 || axisType == AxisType.EP4
                || axisType == AxisType.EP5 || axisType == AxisType.EP6 || axisType == AxisType.EP7 || axisType == AxisType.EP8)
            {
                // EP1 to EP8 read aux channels 1 to 8 at this record.
                if (axisType == AxisType.EP1)
                {
                    ndc.Seek(1, nSeqID);
                }
                else if (axisType == AxisType.EP2)
                {
                    ndc.Seek(2, nSeqID);
                }
                else if(axisType == AxisType.EP3)
                {
                    ndc.Seek(3, nSeqID);
                }
                else if(axisType == AxisType.EP4)
                {
                    ndc.Seek(4, nSeqID);
                }
                else if(axisType == AxisType.EP5)
                {
                    ndc.Seek(5, nSeqID);
                }
                else if(axisType == AxisType.EP6)
                {
                    ndc.Seek(6, nSeqID);
                }
                else if(axisType == AxisType.EP7)
                {
                    ndc.Seek(7, nSeqID);
                }
                else if(axisType == AxisType.EP8)
                {
                    ndc.Seek(8, nSeqID);
                }
                if (ndc.IsOK())
                {
                    double fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.Aux, idx);
                    // EP decimals come from the kJ_m3 unit type setting for every EP column.
                    string strRadio = _sysUnit.GetRadioStr((Unit.type)UnitTypeIndex.kJ_m3);
                    // A fixed range of 1000 is used for the EP format, not the step's current
                    // range.
                    uint nStyle = GetStyle(idx, 1000);
                    fValue = _btsExcel.SetPointCount(fValue, strRadio);
                    CT_Cell tempCell = _btsExcel.GetCellValue(fValue);

                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, tempCell.v, tempCell.t, nStyle);
                }
                else
                {
                    // A missing EP reading leaves its column empty.
                    nColIndex += 1;
                }
                return;
            }
            else if (axisType == AxisType.AuxIR)
            {
                // Contact resistance is converted to display unit idx and rounded with the step
                // range's decimals.
                double dValue = ndc.GetContactIR();
                dValue = SystemUnit.ToDisplayValue(dValue, idx);
                uint nStyle = GetStyle(idx, ndc.CurStepRangeF());
                string strRadio = _sysUnit.GetRadioStr(idx, ndc.CurStepRangeF());
                dValue = _btsExcel.SetPointCount(dValue, strRadio);
                valCell = _btsExcel.GetCellValue(dValue);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle);
                return;
            }
            else if(axisType == AxisType.DQDV)
            {
                // dQ/dV is computed against the stored LastData record, so LastData must be
                // refreshed before each row.
                double dValue = ndc.GetDQDV(fileInfo.LastData);
                uint nStyle = GetStyle(idx, ndc.CurStepRangeF());
                string strRadio = _sysUnit.GetRadioStr(idx, ndc.CurStepRangeF());
                dValue = _btsExcel.SetPointCount(dValue, strRadio);
                valCell = _btsExcel.GetCellValue(dValue);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle);
                return;
            }
            else if (axisType == AxisType.BarCode)
            {
                valCell = _btsExcel.GetCellValue(testInfo.Barcode);
                // Barcode is text; the style from idx and the step range is applied anyway.
                uint nStyle = GetStyle(idx, ndc.CurStepRangeF());
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle);
                return;
            }

            // The remaining types read the main channel at this record.
            ndc.Seek(0, nSeqID);
            uint nStyle1 = GetStyle(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
            if (!ndc.IsOK())
            {
                // A failed read still writes an empty cell and keeps the column.
                valCell = _btsExcel.GetCellValue("");
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle1);
                return;
            }

            string strRadio1 = _sysUnit.GetRadioStr(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
            if (axisType == AxisType.ATime)
            {
                // A bad absolute time is logged and written as an empty cell, so one record does
                // not stop the export.
                try
                {
                    valCell = _btsExcel.GetCellValue(_sysUnit.ToAbsTimeStr(ndc.ATime(), Unit.type.ABSTime));
                }
                catch (Exception ex)
                {
                    Common.LogFile.LogErr(string.Format("AddDetailCell {0} {1}, seqID:{2}",ex.Message, ndc.ATime(), ndc.SeqID(true)));
                    valCell = _btsExcel.GetCellValue("");
                }

            }
            else if (axisType == AxisType.TotalTime)
            {
                // Records of files where Is9s is true carry their own total time.
                if (ndc.Is9s())
                {
                    valCell = GetTimeCell(ndc.TotalTime(), idx, strRadio1);
                }
                else
                {
                    // For files other than 9s, total time is built as the earlier steps' total
                    // plus this record's test time.
                    valCell = GetTimeCell(lastStepInfo.dTotalTime + ndc.TestTime(), idx, strRadio1);
                }
            }
            else if (axisType == AxisType.TestTime)
            {
                // Test time is written as the record holds it.
                valCell = GetTimeCell(ndc.TestTime(), idx, strRadio1);
            }
            else if (axisType == AxisType.ChgDchgCap)
            {
                double fValue;
                // With accumulation, the capacity carried from earlier steps is added to the
                // record's own. For example, 120 carried plus 30 on this record gives 150.
                if (_config.EnableCapAccumulation)
                {
                    fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCap, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.ChgDchgCap, idx);
                }
                else
                {
                    fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.ChgDchgCap, idx);
                }
                fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                valCell = _btsExcel.GetCellValue(fValue);
            }
            else if (axisType == AxisType.ChgDchgCapRate)
            {
                // Rate columns add the carried total only when accumulation is on; otherwise the
                // base is 0.
                if (_config.EnableCapAccumulation)
                {
                    valCell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCap, AxisType.ChgDchgCap, ref nStyle1);
                }
                else
                {
                    valCell = GetCapRateCell(testInfo, ndc, 0, AxisType.ChgDchgCap, ref nStyle1);
                }
            }
            else if (axisType == AxisType.ChgCap)
            {
                // Charge capacity is left out for discharge steps and steps that have no capacity.
                if (!StepType.HaveCap((Common.StepType.type)ndc.StepType()) || StepType.IsDisCharge((Common.StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    double fValue;
                    if (_config.EnableCapAccumulation)
                    {
                        fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCCap, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.ChgCap, idx);
                    }
                    else
                    {
                        fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.ChgCap, idx);
                    }
                    fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                    valCell = _btsExcel.GetCellValue(fValue);
                }
            }
            else if (axisType == AxisType.ChgCapRate)
            {
                if (!StepType.HaveCap((Common.StepType.type)ndc.StepType()) || StepType.IsDisCharge((Common.StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    if (_config.EnableCapAccumulation)
                    {
                        valCell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCCap, AxisType.ChgCap, ref nStyle1);
                    }
                    else
                    {
                        valCell = GetCapRateCell(testInfo, ndc, 0, AxisType.ChgCap, ref nStyle1);
                    }
                }
            }
            else if (axisType == AxisType.DChgCap)
            {
                // Discharge capacity is left out for charge steps and steps that have no capacity.
                if (!StepType.HaveCap((Common.StepType.type)ndc.StepType()) || StepType.IsCharge((Common.StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    double fValue;
                    if (_config.EnableCapAccumulation)
                    {
                        fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDCap, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.DChgCap, idx);
                    }
                    else
                    {
                        fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.DChgCap, idx);
                    }
                    fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                    valCell = _btsExcel.GetCellValue(fValue);
                }
            }
            else if (axisType == AxisType.DChgCapRate)
            {
                if (!StepType.HaveCap((Common.StepType.type)ndc.StepType()) || StepType.IsCharge((Common.StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    if (_config.EnableCapAccumulation)
                    {
                        valCell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalDCap, AxisType.DChgCap, ref nStyle1);
                    }
                    else
                    {
                        valCell = GetCapRateCell(testInfo, ndc, 0, AxisType.DChgCap, ref nStyle1);
                    }
                }
            }
            else if (axisType == AxisType.ChgDchgCapTotal || axisType == AxisType.ChgDchgEngTotal)
            {
                // Total columns come straight from the record, with no accumulation.
                double fValue;
                fValue = CurveAxisType.ToDisplayValue(ndc, axisType, idx);
                fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                valCell = _btsExcel.GetCellValue(fValue);
            }
            else if (axisType == AxisType.ChgDchgEngRate)
            {
                if (_config.EnableCapAccumulation)
                {
                    valCell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalEng, AxisType.ChgDchgEng, ref nStyle1);
                }
                else
                {
                    valCell = GetEngRateCell(testInfo, ndc, 0, AxisType.ChgDchgEng, ref nStyle1);
                }
            }
            else if (axisType == AxisType.CEng)
            {
                if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    double fValue;
                    if (_config.EnableCapAccumulation)
                    {
                        fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCEng, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.CEng, idx);
                    }
                    else
                    {
                        fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.CEng, idx);
                    }
                    fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                    valCell = _btsExcel.GetCellValue(fValue);
                }
            }
            else if (axisType == AxisType.ChgDchgEng)
            {
                double fValue;
                if (_config.EnableCapAccumulation)
                {
                    fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalEng, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.ChgDchgEng, idx);
                }
                else
                {
                    fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.ChgDchgEng, idx);
                }
                fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                valCell = _btsExcel.GetCellValue(fValue);
            }
            else if (axisType == AxisType.CEngRate)
            {
                if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    if (_config.EnableCapAccumulation)
                    {
                        valCell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalCEng, AxisType.CEng, ref nStyle1);
                    }
                    else
                    {
                        valCell = GetEngRateCell(testInfo, ndc, 0, AxisType.CEng, ref nStyle1);
                    }
                }
            }
            else if (axisType == AxisType.DEng)
            {
                if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    double fValue;
                    if (_config.EnableCapAccumulation)
                    {
                        fValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDEng, idx) + CurveAxisType.ToDisplayValue(ndc, AxisType.DEng, idx);
                    }
                    else
                    {
                        fValue = CurveAxisType.ToDisplayValue(ndc, AxisType.DEng, idx);
                    }
                    fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                    valCell = _btsExcel.GetCellValue(fValue);
                }
            }
            else if (axisType == AxisType.DEngRate)
            {
                if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                {
                    valCell = MakeDefaultValue(idx, strRadio1);
                }
                else
                {
                    if (_config.EnableCapAccumulation)
                    {
                        valCell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalDEng, AxisType.DEng, ref nStyle1);
                    }
                    else
                    {
                        valCell = GetEngRateCell(testInfo, ndc, 0, AxisType.DEng, ref nStyle1);
                    }
                }
            }
            else if (axisType == AxisType.StepIndex)
            {
                // Step index and cycle ID come from the step context found by
                // GetLastStepTotalCapEng, not from the record itself.
                valCell = _btsExcel.GetCellValue(lastStepInfo.nStepIndex);
                nStyle1 = _btsExcel.Style0;
            }
            else if (axisType == AxisType.StepID)
            {
                // Step ID, sequence ID and step type come from the record itself and use the
                // zero-decimal style.
                valCell = _btsExcel.GetCellValue(ndc.StepID());
                nStyle1 = _btsExcel.Style0;
            }
            else if (axisType == AxisType.SeqID)
            {
                valCell = _btsExcel.GetCellValue(ndc.SeqID(true));
                nStyle1 = _btsExcel.Style0;
            }
            else if (axisType == AxisType.CycleID)
            {
                valCell = _btsExcel.GetCellValue(lastStepInfo.nCycleID);
                nStyle1 = _btsExcel.Style0;
            }
            else if (axisType == AxisType.StepType)
            {
                valCell = _btsExcel.GetCellValue(StepTypeText((StepType.type)ndc.StepType()));
                nStyle1 = _btsExcel.Style0;
            }
            else if (axisType == AxisType.Current
                || axisType == AxisType.Voltage
                || axisType == AxisType.Temperature)
            {
                // Current, voltage and temperature are converted to idx and rounded with the step
                // range's decimals.
                double fValue = CurveAxisType.ToDisplayValue(ndc, axisType, idx);
                fValue = _btsExcel.SetPointCount(fValue, strRadio1);
                // Only current is made absolute. Voltage and temperature keep their sign.
                if (axisType == AxisType.Current && SysConfig.sysSet.ExportCurrAbs)
                {
                    fValue = Math.Abs(fValue);
                }
                valCell = _btsExcel.GetCellValue(fValue);
            }
            else if (axisType == AxisType.StateOfChgDchg)
            {
                double fValue = 0;
                // With no current step in the context the value stays 0.
                StepParam step = lastStepInfo.CurrStep;
                if (_config.EnableCapAccumulation)
                {
                    // Zero accumulated capacity, or no current step, leaves the value at 0 and
                    // avoids a division by zero.
                    if (step != null && !BTS.IsZero(step.AccumulationCapInCycle))
                    {
                        double dBaseCap;
                        if (Common.StepType.IsCharge((Common.StepType.type)ndc.StepType()))
                        {
                            // Charge and discharge records add their own capacity to the capacity
                            // carried before the step; other step types use the carried capacity
                            // alone.
                            dBaseCap = ndc.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                        }
                        else if (Common.StepType.IsDisCharge((Common.StepType.type)ndc.StepType()))
                        {
                            dBaseCap = ndc.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
                        }
                        else
                        {
                            dBaseCap = _sysUnit.ToDisplayCap(step.LastStepCap);
                        }
                        // State of charge in accumulated mode is the earlier steps' capacity plus
                        // this record's, over the cycle's accumulated capacity. For example, 50
                        // out of 200 gives 25.
                        fValue = dBaseCap * 100.0 / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
                    }
                }
                else
                {
                    if (step != null && !BTS.IsZero(step.Cap))
                    {
                        // For example, 30 charged so far in a step that charged 120 in total gives
                        // 25.
                        if (Common.StepType.IsCharge((Common.StepType.type)ndc.StepType()))
                        {
                            // Without accumulation, the percentage is relative to the whole step's
                            // charge or discharge capacity. Rest-type steps stay 0.
                            fValue = ndc.CCap(_sysUnit) * 100.0 / _sysUnit.ToDisplayCap(step.CCap);
                        }
                        else if (Common.StepType.IsDisCharge((Common.StepType.type)ndc.StepType()))
                        {
                            fValue = ndc.DCap(_sysUnit) * 100.0 / _sysUnit.ToDisplayCap(step.DCap);
                        }
                    }

                }
                valCell = _btsExcel.GetCellValue(fValue);
                // The two-decimal style is applied, but the value itself is not rounded here.
                nStyle1 = _btsExcel.GetStyle(2);
            }
            else
            {
                // Unhandled types write an empty cell; they still take a column and extend a span.
                valCell = new CT_Cell();
            }
            // Every written cell is also recorded as a row span per column, so native line charts
            // can refer to the sheet ranges later.
            if (_config.ExportCurve && _config.GraphTypee == GFReportConfig.GraphType.LineChart)
            {
                var axis = chlLineData.AddDetailAxis(axisType);
                LineRect lastRect = null;
                if (axis.ListRect.Count > 0)
                {
                    // A span is keyed by column. In horizontal layout each channel's column
                    // therefore gets its own span, and rows keep extending EndRow.
                    if (axis.DicRect.ContainsKey(nColIndex))
                    {
                        lastRect = axis.DicRect[nColIndex];
                    }
                }
                if (lastRect == null)
                {
                    lastRect = new LineRect();
                    lastRect.Col = nColIndex;
                    lastRect.StartRow = nRowIndex;
                    axis.ListRect.Add(lastRect);
                    axis.DicRect[nColIndex] = lastRect;

                }
                lastRect.EndRow = nRowIndex;
            }
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, valCell.v, valCell.t, nStyle1);          
        }
        #region Curve
        /// <summary>
        /// Draws picture curves into the curve sheet before saving. SingleLine mode gives each
        /// channel its own column band of images; any other mode overlays all channels in one set
        /// of images.
        /// </summary>
        private void ExportCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportTask task)
        {
            Common.LogFile.LogDebug("导出图表数据");
            if (_config.GraphModee == GFReportConfig.GraphMode.SingleLine)
            {
                // The channel's position sets its column band.
                int nSheetIndex = 0;
                for (int n = 0; n < task.ListTaskInfo.Count; n++)
                {
                    // Cleared per channel so no cycles or curve data from the previous channel
                    // leak into this one.
                    _listCycle = null;
                    _listCurveData.Clear();
                    ExportSingleChlCurve(workbook, sheet, task.ListTaskInfo[n], nSheetIndex++);
                }
            }
            else
            {
                ExportCompareChlCurve(workbook, sheet, task);
            }
        }

        

        /// <summary>
        /// Draws every configured curve for one channel to a 648 by 648 bitmap and inserts the
        /// images into the channel's band, 9 columns wide plus a spacer. For example, channel index
        /// 2 starts at column 20.
        /// </summary>
        private void ExportSingleChlCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportItem exportItem,int nChlIndex)
        {
            int nGraphWidth = 9;
            int nGraphHeight = 36;
            #region 标题
            IRow row = sheet.GetRow(0);
            if (row == null)
                row = sheet.CreateRow(0);

            // Each channel's picture block is nGraphWidth columns plus one spacer column.
            ICell cell = row.CreateCell(nChlIndex * (nGraphWidth + 1));

            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                // Picture titles keep the file extension, unlike the sheet name cells.
                cell.SetCellValue(Path.GetFileName(exportItem.FilePath));
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                cell.SetCellValue(exportItem.CustomName);
            }
            else
            {
                cell.SetCellValue(string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID));
            }
            #endregion
            IBTSFile ndc = null;
            RateType rateType = RateType.ByWeight;
            if (_dicNdc.ContainsKey(exportItem.Key))
            {
                ndc = _dicNdc[exportItem.Key].BtsFile;
                rateType = _dicNdc[exportItem.Key].TestInfo.GetRateType();
            }
            else
            {
                // A channel without record data keeps its title cell but gets no images.
                return;
            }

            List<Tuple<Bitmap, string>> bitmaps = new List<Tuple<Bitmap, string>>();
            int nWidth = 648;
            int nHeight = 648;
            foreach (var item in _config.ListCurve)
            {
                // Cycle statistics are rebuilt from the record file for each curve, using the
                // report's cycle mode, AttCycleID, plateau, efficiency and accumulation settings
                // and the channel's ranges.
                Common.Ndc.NdcFile.CycleStatisticsCnd cnd = new Common.Ndc.NdcFile.CycleStatisticsCnd();
                cnd.StatisticsTotalCap = true;
                cnd.Aux = false ;
                cnd.CycleMode = new Common.SysCycleMode();
                cnd.CycleMode.CycleMode = _config.CycleModee;
                cnd.SysDa = new Common.SystemDA();
                cnd.SysDa.Init();
                cnd.SysDa.AttCycleID = _config.AttCycleID;
                cnd.SysDa.PlatVolt = _config.PlatVolt;
                cnd.SysDa.PlatVoltRange = _config.PlatRange;
                cnd.SysDa.PlatVoltStepID = _config.PlatStepID;
                cnd.SysDa.IsChgDchgEff = _config.IsChgDchgEff;
                cnd.SysDa.EnableCapAccumulation = _config.EnableCapAccumulation;
                cnd.VoltRange = (uint)_dicNdc[exportItem.Key].TestInfo.VoltRange;
                cnd.CurrRange = _dicNdc[exportItem.Key].TestInfo.CurrRange;
                // Statistics are accumulated only when max or min voltage is among the selected
                // step columns.
                if (_config.ListStepDataType.Contains(AxisType.MaxVoltage) || _config.ListStepDataType.Contains(AxisType.MinVoltage))
                {
                    cnd.IsCumnlate = 1;
                }
                // _listCycle is shared state. It is overwritten for each curve and then read by
                // UpdateSingleLine.
                _listCycle = ndc.CycleStatisticsEx(cnd);

                global::Curve.CurverItem curverItem;
                global::Curve.MultiYDemo curve;
                InitCurve(item, nWidth, nHeight, rateType, out curverItem, out curve);
                CurveDisplay curveDisplay = new CurveDisplay(item, curve, curverItem);
                double dAuxDataScale = 1;
                for (int i = 0; i < item.ListYLine.Count; i++)
                {
                    // Each Y line fetches its data again through InitCurveData before drawing.
                    UpdateSingleLine(curveDisplay, i, exportItem.Key, ndc, cnd);
                    // Only the last Y line's aux scale is kept for ResetScale.
                    dAuxDataScale = AuxDataType.GetAuxDataScale9(item.ListYLine[i].AuxDataType);

                }
                // UnitMag comes from the channel's battery mass and the curve item's unit index.
                curve.UnitMag = GetUnitMag(_dicNdc[exportItem.Key].TestInfo, curverItem.UnitIndex, AuxDataType.type.No);
                curve.ResetScale(true, true, -1, dAuxDataScale);
                curve.BTSGraphControl.AxisChange();
                curve.BTSGraphControl.ResizeMasterPane();
                curve.BTSGraphControl.Invalidate();
                Bitmap bmp = new Bitmap(nWidth, nHeight);
                curve.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nWidth, nHeight));
                bitmaps.Add(new Tuple<Bitmap, string>(bmp, item.ToString().Replace("&", "&&")));
            }
            _btsExcel.InsertBmp(workbook, sheet, bitmaps, nGraphHeight, nGraphWidth, 1, (nGraphWidth +1)* nChlIndex);
        }

        /// <summary>
        /// Draws each configured curve once, adding every channel's lines to the same graph before
        /// drawing it to a bitmap; all images go into one band starting at column 0.
        /// </summary>
        private void ExportCompareChlCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportTask task)
        {
            #region 标题
            int nGraphWidth = 9;
            int nGraphHeight = 36;
            IRow row = sheet.GetRow(0);
            if (row == null)
                row = sheet.CreateRow(0);
            #endregion

            List<Tuple<Bitmap, string>> bitmaps = new List<Tuple<Bitmap, string>>();
            int nWidth = 648;
            int nHeight = 648;
            foreach (var item in _config.ListCurve)
            {
                Common.Ndc.NdcFile.CycleStatisticsCnd cnd = new Common.Ndc.NdcFile.CycleStatisticsCnd();
                cnd.StatisticsTotalCap = true;
                cnd.Aux = false;
                cnd.CycleMode = new Common.SysCycleMode();
                cnd.CycleMode.CycleMode = _config.CycleModee;
                cnd.SysDa = new Common.SystemDA();
                cnd.SysDa.Init();
                cnd.SysDa.AttCycleID = _config.AttCycleID;
                cnd.SysDa.PlatVolt = _config.PlatVolt;
                cnd.SysDa.PlatVoltRange = _config.PlatRange;
                cnd.SysDa.PlatVoltStepID = _config.PlatStepID;
                cnd.SysDa.IsChgDchgEff = _config.IsChgDchgEff;
                cnd.SysDa.EnableCapAccumulation = _config.EnableCapAccumulation;

                if (_config.ListStepDataType.Contains(AxisType.MaxVoltage) || _config.ListStepDataType.Contains(AxisType.MinVoltage))
                {
                    cnd.IsCumnlate = 1;
                }

                global::Curve.CurverItem curverItem;
                global::Curve.MultiYDemo curve;
                // Compare mode uses the ByWeight rate type for the shared curve item.
                InitCurve(item, nWidth, nHeight, RateType.ByWeight, out curverItem, out curve);
                CurveDisplay curveDisplay = new CurveDisplay(item, curve, curverItem);

                for (int n = 0; n < _currTask.ListTaskInfo.Count; n++)
                {
                    IBTSFile ndc = null;

                    string strKey = _currTask.ListTaskInfo[n].Key;
                    if (_dicNdc.ContainsKey(strKey))
                    {
                        ndc = _dicNdc[strKey].BtsFile;
                        // The shared condition takes each channel's ranges just before its
                        // statistics are rebuilt.
                        cnd.VoltRange = (uint)_dicNdc[strKey].TestInfo.VoltRange;
                        cnd.CurrRange = _dicNdc[strKey].TestInfo.CurrRange;
                        _listCycle = ndc.CycleStatisticsEx(cnd);

                        for (int i = 0; i < item.ListYLine.Count; i++)
                        {
                            UpdateSingleLine(curveDisplay, i, strKey, ndc, cnd);
                        }

                        // UnitMag is set again for each channel, so the last task channel with
                        // record data decides the final scale.
                        curve.UnitMag = GetUnitMag(_dicNdc[strKey].TestInfo, curverItem.UnitIndex, AuxDataType.type.No);
                    }
                }

                // An aux scale of 1 is used for every compare image.
                curve.ResetScale(true, true, -1, 1);
                curve.BTSGraphControl.AxisChange();
                curve.BTSGraphControl.ResizeMasterPane();
                curve.BTSGraphControl.Invalidate();
                Bitmap bmp = new Bitmap(nWidth, nHeight);
                curve.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nWidth, nHeight));
                bitmaps.Add(new Tuple<Bitmap, string>(bmp, item.ToString().Replace("&", "&&")));
            }
            _btsExcel.InsertBmp(workbook, sheet, bitmaps, nGraphHeight, nGraphWidth, 1, 0);
        }

        /// <summary>
        /// Creates a curve item and a graph of nWidth by nHeight with border, resizing, titles,
        /// clicks and tips turned off and a white background, ready to be drawn to a bitmap.
        /// </summary>
        protected void InitCurve(Common.CurveParam item, int nWidth, int nHeight, Common.Step.RateType rateType,out global::Curve.CurverItem curverItem,out global::Curve.MultiYDemo curve)
        {
            curverItem = new global::Curve.CurverItem(item, _sysUnit, rateType);
            curve = new global::Curve.MultiYDemo(curverItem, "", false);

            curve.BTSGraphControl.Dock = DockStyle.Fill;
            curve.BTSGraphControl.Width = nWidth;
            curve.BTSGraphControl.Height = nHeight;
            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.AllowUserResize = false;
            curve.IsShowLabelTitle = false;
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = global::Curve.MultiYDemo.enumClickMode.Off;
            curve.TipMode = global::Curve.MultiYDemo.enumTipMode.Off;
            curve.BTSGraphControl.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Returns the scale factor for a unit and aux type from the channel's battery mass text
        /// through CurveAxisType.GetRateScale.
        /// </summary>
        protected double GetUnitMag(ExportDataTestInfo testInfo, Common.Unit.UnitIndex u, Common.AuxDataType.type t)
        {
            return CurveAxisType.GetRateScale(testInfo.GetBatteryMass(), u, t);
        }

        /// <summary>
        /// Fetches the record-level and cycle-level series that the configured curves need, over
        /// the in-range parts of _listCycle, and replaces _listCurveData with them: sequence IDs
        /// first, record series next, cycle series last.
        /// </summary>
        private void InitCurveData(IBTSFile ndc, Common.Ndc.NdcFile.CycleStatisticsCnd cnd)
        {
            List<CurveDatas> listNormalLineData = GetAllLineDataType();
            List<CurveDatas> listCycleLineData = GetAllCycleLineDataType();
            // Sequence ID is always fetched first, at position 0, along with the curve axes.
            CurveDatas lineSeqID = new CurveDatas(new Common.CurveLineParam() { AxisType = Common.Nda.Curve.AxisType.SeqID });
            listNormalLineData.Insert(0, lineSeqID);


            // With no cycles nothing is fetched and the series stay empty.
            if (_listCycle.Count > 0)
            {
                // With no cycle range, records are read in one block, or per step if a step range
                // is set. With a cycle range, records are read per cycle in range.
                if (_config.CycleRange.IsEmpty())
                {
                    using (FuncTime ft = new FuncTime("获取曲线数据", 100, true))
                    {
                        if (_config.StepRange.IsEmpty())
                        {
                            // Without any range, the span from the first cycle's start to the last
                            // cycle's end is read in one call, starting from the first step's
                            // total time.
                            ndc.GetCurveDetailDataEx(listNormalLineData, _listCycle[0].StartSeqID, _listCycle[_listCycle.Count - 1].EndSeqID, _listCycle[0].ListStep[0].LastStepTotalTime);
                        }
                        else
                        {
                            foreach (var cycle in _listCycle)
                            {
                                foreach (var step in cycle.ListStep)
                                {
                                    if (_config.StepRange.IsValidCycle(step.StepID))
                                    {
                                        // Per-step calls pass the record count, EndSeqID minus
                                        // StartSeqID plus one; for example, 100 to 149 gives 50.
                                        ndc.GetCurveDetailDataEx(listNormalLineData, step.StartSeqID, step.EndSeqID - step.StartSeqID + 1, step.LastStepTotalTime);
                                    }
                                }
                            }
                        }
                    }
                    using (FuncTime ft = new FuncTime("获取循环层曲线数据", 100, true))
                    {
                        // Cycle-level series are built for all cycles when no cycle range is set.
                        CycleParam.GetCycleCurveData(ndc, null, cnd, _listCycle, 0, 0, listCycleLineData);
                    }
                }
                else
                {
                    foreach (var cycle in _listCycle)
                    {
                        if(!_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            continue;
                        }
                        foreach (var step in cycle.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                ndc.GetCurveDetailDataEx(listNormalLineData, step.StartSeqID, step.EndSeqID - step.StartSeqID + 1, step.LastStepTotalTime);
                            }
                        }
                        // Cycle IDs are used as 1-based positions in _listCycle.
                        CycleParam.GetCycleCurveData(ndc, null, cnd, _listCycle, (int)cycle.CycleID - 1, 1, listCycleLineData);
                    }
                }
            }
            // Cycle series are appended after the record series.
            listNormalLineData.AddRange(listCycleLineData);
            _listCurveData.Clear();
            _listCurveData = listNormalLineData;


        }

        /// <summary>
        /// Collects the distinct record-level series for all curves whose X axis is not CycleID:
        /// each X axis once, and each Y line once per axis, aux key, aux type and NDF aux key.
        /// </summary>
        protected List<CurveDatas> GetAllLineDataType()
        {
            List<CurveDatas> ret = new List<CurveDatas>();
            {
                foreach (var c in _config.ListCurve)
                {
                    // Cycle-axis curves are left out here and collected by
                    // GetAllCycleLineDataType.
                    if (c.XType == AxisType.CycleID)
                    {
                        continue;
                    }
                    // Each axis is fetched only once, even if several curves use it.
                    if (CurveDatas.LookForLineData(ret, c.XType, 0, Common.AuxDataType.type.No, false, "") == null)
                    {
                        Common.CurveLineParam lineParam = new Common.CurveLineParam();
                        lineParam.AxisType = c.XType;
                        ret.Add(new CurveDatas(lineParam.Clone()));
                    }
                    foreach (var line in c.ListYLine)
                    {
                        if (CurveDatas.LookForLineData(ret, line.AxisType, line.AuxKey, line.AuxDataType, false, line.NdfAuxKey) == null)
                        {
                            ret.Add(new CurveDatas(line.Clone()));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Same as GetAllLineDataType for curves whose X axis is CycleID, with each series marked
        /// as cycle-layer.
        /// </summary>
        protected List<CurveDatas> GetAllCycleLineDataType()
        {
            List<CurveDatas> ret = new List<CurveDatas>();
            {
                foreach (var c in _config.ListCurve)
                {
                    if (c.XType != AxisType.CycleID)
                    {
                        continue;
                    }
                    if (CurveDatas.LookForLineData(ret, c.XType, 0, Common.AuxDataType.type.No, true, "") == null)
                    {
                        Common.CurveLineParam lineParam = new Common.CurveLineParam();
                        lineParam.AxisType = c.XType;
                        CurveDatas curve = new CurveDatas(lineParam.Clone());
                        curve.IsCycleLayer = true;
                        ret.Add(curve);
                    }
                    foreach (var line in c.ListYLine)
                    {
                        if (CurveDatas.LookForLineData(ret, line.AxisType, line.AuxKey, line.AuxDataType, true, line.NdfAuxKey) == null)
                        {
                            CurveDatas curve = new CurveDatas(line.Clone());
                            curve.IsCycleLayer = true;
                            ret.Add(curve);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Fetches fresh curve data, splits it per step into _listStepDataSplit, and draws Y line
        /// yIndex with a scale and reference value chosen by the line's unit.
        /// </summary>
        protected void UpdateSingleLine(CurveDisplay curve, int yIndex, string strKey, IBTSFile ndc, Common.Ndc.NdcFile.CycleStatisticsCnd cnd)
        {
            InitCurveData(ndc, cnd);
            CurveSplit.SplitStepData(_listCycle, _listCurveData, _listStepDataSplit);
            // By default the scale comes from the battery mass for this line's unit and aux type.
            double fCurrentMag = GetUnitMag(_dicNdc[strKey].TestInfo, curve.CurverItem.YName[yIndex].UnitIndex, curve.CurverItem.YName[yIndex].AuxDataType);

            double dQ0 = double.MinValue;
            Unit.type ut = Unit.GetUnitType(curve.CurverItem.YName[yIndex].UnitIndex);
            if (curve.CurverItem.YName[yIndex].ParamType == AxisType.FreCap)
            {
                // A FreCap line is scaled by 1/Q0, not by the battery-mass magnitude.
                fCurrentMag = 1.0 / curve.CurveParam.Q0;
            }
            else if(ut ==Unit.type.current)
            {
                // Current and voltage lines get the channel's range in base units as the reference
                // value. For other lines the reference stays MinValue.
                dQ0 = Common.SystemUnit.ToBaseValue(_dicNdc[strKey].TestInfo.CurrRange, Common.Unit.UnitIndex.A);
            }
            else if(ut == Unit.type.voltage)
            {
                dQ0 = Common.SystemUnit.ToBaseValue(_dicNdc[strKey].TestInfo.VoltRange, Common.Unit.UnitIndex.V);
            }
            curve.DrawSingleLine(_listCurveData, _listStepDataSplit, yIndex, dQ0,fCurrentMag, _config.EnableCapAccumulation);
        }
        #endregion

        #region LineChart
        /// <summary>
        /// Streams the line-chart sheet: a title row, helper formula columns where a series spans
        /// several ranges, and native charts whose series point at cycle or record sheet cells. Any
        /// exception is logged and swallowed, so a chart failure does not stop the save.
        /// </summary>
        private void ExportLineChart(CT_SheetData.EventWriteSheet e)
        {
            try
            {
                int nGraphWidth = 8;
                int nGraphHeight = 20;
                // Helper rows restart at 1 for this sheet.
                _lineChartRow = 1;
                if (_config.GraphModee == GFReportConfig.GraphMode.CompareLine)
                {
                    ExportCompareLineChart(e, nGraphWidth, nGraphHeight);
                }
                else
                {
                    StreamWriter sw = e.stream;
                    int nRowIndex = 0;
                    // Single-channel mode writes one title row with each channel's name at the
                    // start of its chart band.
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                    {
                        CT_Cell st;
                        if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                        {
                            st = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                        }
                        else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                        {
                            st = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                        }
                        else
                        {
                            string strChl = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                            st = _btsExcel.GetCellValue(strChl);
                        }
                        // Band i starts at column i times 8; for example, the third channel's name
                        // goes to column 16.
                        _btsExcel.AddCell(sw, nRowIndex, i * nGraphWidth, st.v, st.t, st.s);
                    }
                    _btsExcel.AddRowTail(sw);
                    // Helper columns start 30 columns past the last chart. Each series uses two, X
                    // then Y, hence the step of 2.
                    int nLineChartIndex = nGraphWidth * _currTask.ListTaskInfo.Count + 30;
                    // For example, with 3 channels helper columns start at 8 times 3 plus 30,
                    // which is 54, so the first chart's X and Y use columns 54 and 55.
                    for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                    {
                        ExportSingleLineChart(e, _currTask.ListTaskInfo[i], i, nGraphWidth, nGraphHeight, ref nLineChartIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Creates one chart for each shown line-chart setting in the channel's column band,
        /// stacked downward by chart number, each with one series for this channel.
        /// </summary>
        private void ExportSingleLineChart(CT_SheetData.EventWriteSheet e, ExportItem exportItem, int nChlIndex, int nGraphWidth, int nGraphHeight, ref int nLineChartIndex)
        {
            string strChl;
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                strChl = Path.GetFileNameWithoutExtension(exportItem.FilePath);
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                strChl = exportItem.CustomName;
            }
            else
            {
                strChl = string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID);
            }
            // Channels with no span record get no charts.
            if (!_allChlLineData.DicLineData.ContainsKey(exportItem.Key))
            {
                return;
            }
            ChlLineData lineData = _allChlLineData.DicLineData[exportItem.Key];
            RateType rateType = RateType.ByWeight;
            if (_dicNdc.ContainsKey(exportItem.Key))
            {
                rateType = _dicNdc[exportItem.Key].TestInfo.GetRateType();
            }
            int nChartIndex = 0;
            foreach (var line in _config.ListLineChart)
            {
                if (!line.IsShow)
                {
                    continue;
                }
                BtsExcel.ChartParam chartParam = new BtsExcel.ChartParam();
                SetLineChart(e, chartParam, line, lineData, strChl, nLineChartIndex);
                // Two helper columns are reserved for every chart, whether or not SetLineChart
                // used them.
                nLineChartIndex += 2;
                string strTitle = line.LabelName;
                chartParam.sheet = e.Sheet;
                // Charts are laid out in a grid: one column band per channel and one row band per
                // chart, below the title row.
                chartParam.col1 = nChlIndex * nGraphWidth;
                // For example, chart index 2 with height 20 covers rows 41 to 61.
                chartParam.row1 = nChartIndex * nGraphHeight + 1;
                chartParam.col2 = (nChlIndex + 1) * nGraphWidth;
                chartParam.row2 = (nChartIndex + 1) * nGraphHeight + 1;
                chartParam.Title = strTitle;
                chartParam.XAxisName = CurveAxisType.Text(line.XType);
                UnitIndex u = GetLgUnitIndex(line.XType, rateType);
                // Units are appended to axis titles except for unitless types and absolute times.
                if ((int)u != 0 && u != UnitIndex.ABS_Time && u != UnitIndex.ABS_Time_Ms)
                {
                    chartParam.XAxisName = chartParam.XAxisName + "(" + Unit.GetUnit(u) + ")";
                }
                // Only the first Y line names the Y axis and supplies the series.
                chartParam.YAxisName = CurveAxisType.Text(line.ListYLine[0].AxisType);
                u = GetLgUnitIndex(line.ListYLine[0].AxisType, rateType);
                if ((int)u != 0 && u != UnitIndex.ABS_Time && u != UnitIndex.ABS_Time_Ms)
                {
                    chartParam.YAxisName = chartParam.YAxisName + "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.dYAxisValue = 0;
                chartParam.Horizontal = false;
                _btsExcel.CreateChart(chartParam);
                nChartIndex++;
            }
        }

        /// <summary>
        /// Copies a series split over several spans into two helper columns as cell formulas, one
        /// row per point, and adds that single helper range to the chart.
        /// </summary>
        private void LineChartDataChange(CT_SheetData.EventWriteSheet e, int nLineChartIndex, string strChl, BtsExcel.ChartParam chartParam, List<LineRect> rtX, List<LineRect> rtY, DataType t)
        {
            // Helper rows start at 1 because row 0 holds the channel titles, and each series
            // continues below the rows of the one before.
            int nRowIndex = _lineChartRow;
            int nStartRow = nRowIndex;
            int nColX = nLineChartIndex;
            int nColY = nLineChartIndex + 1;
            string strSheetName = GetSheetName(t);
            // Spans are paired by position, and each pair adds as many rows as the shorter of the
            // two.
            for (int i = 0; i < Math.Min(rtX.Count, rtY.Count); i++)
            {
                for (int j = 0; j < Math.Min(rtX[i].RowCount, rtY[i].RowCount); j++)
                {
                    _btsExcel.AddRowHead(e.stream, nRowIndex, 0);
                    // The span rows are 0-based, and Excel rows in a formula are 1-based, hence
                    // the +1.
                    string strFormula = "=" + strSheetName + "!" + BtsExcel.ExcelColToName(rtX[i].Col) + (rtX[i].StartRow + j + 1).ToString();
                    CT_Cell valCell = _btsExcel.GetCellValue("");
                    valCell.f = new CT_CellFormula();
                    valCell.f.Value = strFormula;
                    _btsExcel.AddCell(e.stream, nRowIndex, nColX, valCell.v, valCell.t, valCell.s, valCell.f);
                    strFormula = "=" + strSheetName + "!" + BtsExcel.ExcelColToName(rtY[i].Col) + (rtY[i].StartRow + j + 1).ToString();
                    valCell = _btsExcel.GetCellValue("");
                    valCell.f = new CT_CellFormula();
                    valCell.f.Value = strFormula;
                    _btsExcel.AddCell(e.stream, nRowIndex, nColY, valCell.v, valCell.t, valCell.s, valCell.f);
                    _btsExcel.AddRowTail(e.stream);
                    nRowIndex++;
                }
            }
            // Series refer to the helper columns from their first row. DataCount is the longest
            // series added so far.
            _lineChartRow = nRowIndex;
            // The series starts at the helper columns' first new row.
            chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(nColX, nStartRow), new Point(nColY, nStartRow)));
            chartParam.DataCount = Math.Max(nRowIndex - nStartRow, chartParam.DataCount);
            chartParam.SheetData = e.Sheet;
        }

        /// <summary>
        /// Adds one channel's series to a chart from the spans of its X type and first Y type:
        /// cycle-sheet spans when X is CycleID, record-sheet spans otherwise. Nothing is added if
        /// either type has no spans for this channel.
        /// </summary>
        private void SetLineChart(CT_SheetData.EventWriteSheet e, BtsExcel.ChartParam chartParam, Common.CurveParam line, ChlLineData lineData, string strChl, int nLineChartIndex)
        {
            AxisType xType = line.XType;
            // Test time restarts each step, so charts use total time on the X axis.
            if (xType == AxisType.TestTime)
            {
                xType = AxisType.TotalTime;
            }
            // Cycle-axis series read from the cycle sheet.
            if (xType == AxisType.CycleID)
            {
                chartParam.SheetData = _sheetCycle;
                if (lineData.DicCycleRect.ContainsKey(xType) && lineData.DicCycleRect.ContainsKey(line.ListYLine[0].AxisType))
                {
                    List<LineRect> rtX = lineData.DicCycleRect[xType].ListRect;
                    List<LineRect> rtY = lineData.DicCycleRect[line.ListYLine[0].AxisType].ListRect;
                    // A single span can be plotted straight from the data sheet. Several spans are
                    // copied one after another into helper columns, so the series is one
                    // continuous range.
                    if (rtX.Count == 1)
                    {
                        chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(rtX[0].Col, rtX[0].StartRow), new Point(rtY[0].Col, rtY[0].StartRow)));
                        chartParam.DataCount = Math.Max(chartParam.DataCount, rtY[0].EndRow - rtY[0].StartRow + 1);
                        return;
                    }
                    LineChartDataChange(e, nLineChartIndex, strChl, chartParam, rtX, rtY, DataType.Cycle);
                }
            }
            else
            {
                chartParam.SheetData = _sheetData;
                if (lineData.DicDetailRect.ContainsKey(xType) && lineData.DicDetailRect.ContainsKey(line.ListYLine[0].AxisType))
                {
                    List<LineRect> rtX = lineData.DicDetailRect[xType].ListRect;
                    List<LineRect> rtY = lineData.DicDetailRect[line.ListYLine[0].AxisType].ListRect;
                    if (rtX.Count == 1)
                    {
                        chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(rtX[0].Col, rtX[0].StartRow), new Point(rtY[0].Col, rtY[0].StartRow)));
                        chartParam.DataCount = Math.Max(chartParam.DataCount, rtY[0].EndRow - rtY[0].StartRow + 1);
                        return;
                    }
                    LineChartDataChange(e, nLineChartIndex, strChl, chartParam, rtX, rtY, DataType.Detail);
                }
            }
        }

        /// <summary>
        /// Creates one chart for each shown setting at the sheet's left, each holding one series
        /// per channel, stacked downward.
        /// </summary>
        private void ExportCompareLineChart(CT_SheetData.EventWriteSheet e, int nGraphWidth, int nGraphHeight)
        {
            int nChartIndex = 0;
            // Same helper column layout as the single-channel mode. Every channel adds one X/Y
            // pair to each chart.
            int nLineChartIndex = nGraphWidth * _currTask.ListTaskInfo.Count + 30;
            foreach (var line in _config.ListLineChart)
            {
                if (!line.IsShow)
                {
                    continue;
                }
                BtsExcel.ChartParam chartParam = new BtsExcel.ChartParam();
                for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                {
                    string strKey = _currTask.ListTaskInfo[i].Key;
                    // Series names use the custom name, then the CH label when Chl is set, then
                    // the channel key; the file name is not used here.
                    string strChl = strKey;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        strChl = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else if (_currTask.ListTaskInfo[i].Chl != null)
                    {
                        strChl = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }
                    if (!_allChlLineData.DicLineData.ContainsKey(strKey))
                    {
                        // A channel without span data ends all remaining compare charts, not just
                        // its own series.
                        return;
                    }
                    ChlLineData lineData = _allChlLineData.DicLineData[strKey];
                    SetLineChart(e, chartParam, line, lineData, strChl, nLineChartIndex);
                    nLineChartIndex += 2;
                }
                string strTitle = line.LabelName;
                chartParam.sheet = e.Sheet;
                chartParam.col1 = 0;
                chartParam.row1 = nChartIndex * nGraphHeight + 1;
                chartParam.col2 = nGraphWidth;
                chartParam.row2 = (nChartIndex + 1) * nGraphHeight + 1;
                chartParam.Title = strTitle;
                chartParam.XAxisName = CurveAxisType.Text(line.XType);
                // Axis units use the ByWeight rate type, not any channel's own.
                UnitIndex u = GetLgUnitIndex(line.XType, RateType.ByWeight);
                if ((int)u != 0 && u != UnitIndex.ABS_Time && u != UnitIndex.ABS_Time_Ms)
                {
                    chartParam.XAxisName = chartParam.XAxisName + "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.YAxisName = CurveAxisType.Text(line.ListYLine[0].AxisType);
                u = GetLgUnitIndex(line.ListYLine[0].AxisType, RateType.ByWeight);
                if ((int)u != 0 && u != UnitIndex.ABS_Time && u != UnitIndex.ABS_Time_Ms)
                {
                    chartParam.YAxisName = chartParam.YAxisName + "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.dYAxisValue = 0;
                chartParam.Horizontal = false;
                _btsExcel.CreateChart(chartParam);
                nChartIndex++;
            }
        }
        #endregion
    }
}
