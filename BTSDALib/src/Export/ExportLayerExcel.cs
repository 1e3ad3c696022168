/*
 * Exports a test record to Excel as an Info sheet, cycle and step tables, a Detail sheet of
 * readings and, when aux data is exported apart from the main data, one sheet per voltage or
 * temperature aux type. Run creates each sheet with its column widths and styles, then saves. Rows
 * are not held in memory but streamed during SaveExcel through SheetData_OnWriteSheet, which
 * routes each sheet index to its OnWrite method. Records longer than ExcelMaxRow are split over
 * several workbooks, each holding the next slice of readings. The workbook and sheet counters set
 * by Run tell the writers which slice to write and how to divide progress.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using Common;
using Common.Nda;
using Common.Ndc;
using DataType = Common.AuxDataType.DataType;
using BTSGraph;
using static BTSDALib.Export.ReportBase;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;


namespace BTSDALib.Export
{
    /// <summary>
    /// Everything read from the record goes through inherited fields such as _file, _sysDA,
    /// _sysUnit, _testInfo and the cycle and column lists, and Run touches them only after base.Run
    /// returns. The class keeps its own state for the length of a save: the current BtsExcel
    /// helper, the style ids made for the current workbook, and counters naming the workbook and
    /// the detail-like sheet being written.
    /// </summary>
    public class ExportLayerExcel : ExportLayerBase
    {
        /// <summary>
        /// Picks a fixed style for cells whose unit index is IndexNone. GetStyle defaults to Num.
        /// Title gives the bold header styles, str and strRight give centered and right-aligned
        /// text, Time gives the elapsed-time format and DateTime gives the calendar format.
        /// </summary>
        enum StyleType
        {
            Num,
            str,
            strRight,
            Time,
            DateTime,
            Title
        }
        //多工作簿相关
        private int _WorkBookCount = 1;
        /// <summary>
        /// Zero-based. Every slicing writer multiplies it by ExcelMaxRow to find the first reading
        /// of its slice, and SheetData_OnWriteSheet uses it to place this workbook's share of
        /// progress, so it must hold the right value before the workbook is saved.
        /// </summary>
        private int _workBookIndex;
        /// <summary>
        /// All sheets, cells, styles and charts go through this helper. Run swaps in a new one for
        /// each extra workbook, and the style ids stored in the fields below always come from
        /// whichever helper is current when InitStyle last ran.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();

        //多Sheet相关
        private int _DetailSheetCount = 1;
        /// <summary>
        /// Counts the detail-like sheets already written in the current workbook. Each writer that
        /// gets a progress window advances it after it finishes, and Run resets it to 0 before each
        /// save, so every workbook's progress starts again at its own first sheet.
        /// </summary>
        private int _currDetailSheetIndex;

        /// <summary>
        /// Header style for the Info sheet: tinted and centered, and built without a font, unlike
        /// the column styles set up next to it.
        /// </summary>
        private UInt32 _styleInfoTitle;
        /// <summary>
        /// Background for every tinted style. Fields with Odd in their name hold styles built on
        /// this color, and those with Even hold styles built on Color.Empty, which has no fill.
        /// </summary>
        Color _colorOddCol = Color.FromArgb(0xcc, 0xff, 0xff);
        /// <summary>
        /// Text style ids for the two backgrounds. They point into the style table of the workbook
        /// InitStyle last ran on.
        /// </summary>
        private UInt32 _styleOddCol;
        private UInt32 _styleEvenCol;
        private UInt32 _styleOddRightCol;
        private UInt32 _styleEvenRightCol;
        /// <summary>
        /// Bold header styles, one per background, returned by GetStyle for StyleType.Title.
        /// </summary>
        private UInt32 _styleBoldEvenCol;
        private UInt32 _styleBoldOddCol;
        /// <summary>
        /// Elapsed-time styles with the [hh]:mm:ss.000 format. The DateTime pair below uses a
        /// calendar date format for absolute times.
        /// </summary>
        private UInt32 _styleTimeEvenCol;
        private UInt32 _styleTimeOddCol;
        private UInt32 _styleDateTimeEvenCol;
        private UInt32 _styleDateTimeOddCol;
        /// <summary>
        /// Static, so every instance shares the value and the most recent constructor call sets it.
        /// CreateSheet sizes the IR column from it and OnWriteDetail writes the IR header and cells
        /// from it.
        /// </summary>
        public static bool IsExport9sIR = true;

        /// <summary>
        /// Reads only the IR setting. Sheets, styles and counters are prepared in Run, so a new
        /// instance is usable only after Run starts.
        /// </summary>
        public ExportLayerExcel()
        {
            // The IR column is exported unless the stored setting is something other than 1. The
            // default is "1".
            IsExport9sIR = Common.BTSAuto.ReadInt("IsExport9sIR", "1") == 1;
        }

        /// <summary>
        /// Builds the report and any extra workbooks. Exceptions from here are logged and not
        /// rethrown, and so are those from the sheet writers, which have their own handler. The
        /// first message is kept in _errCode, so a failed export ends with a message there instead
        /// of an exception.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion,
            ITestInfo testInfo, IProgress progress)
        {
            // Declared outside the try so the finally block can close whichever workbook is open
            // when the export ends or fails.
            XSSFWorkbook workbook = null;
            try
            {
                Common.LogFile.LogDebug("启动导出");
                // The file's temporary buffer is off for the whole export. The finally block turns
                // it back on even when the export fails.
                file.EnableTmpBuf = false;
                // After this call the code reads the record through the inherited _file field
                // rather than the file parameter. The parameter is used again only to switch its
                // temporary buffer back on.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                Common.LogFile.LogDebug("创建表");
                _workBookIndex = 0;
                workbook = _btsExcel.CreateWorkBook(_productVersion, "Layer Report", HorizontalAlignment.Right);
                //默认都要有Info 和 Detail Sheet
                CreateSheet(workbook, ExportLayerBase.SheetType.Info);
                // Sheets are added in this order, and any aux sheets created below come after
                // Detail. Creating a sheet only sets widths and hooks its writer, so no rows exist
                // yet.
                CreateSheet(workbook, ExportLayerBase.SheetType.Cycle);
                CreateSheet(workbook, ExportLayerBase.SheetType.Step);
                CreateSheet(workbook, ExportLayerBase.SheetType.Detail);
                // Styles are needed only while cells are written, which happens inside SaveExcel.
                // Building them after the sheets works as long as it happens before the save.
                InitStyle(workbook);

                // The counters are set again after the base sheets. _DetailSheetCount starts at 1
                // for the Detail sheet and grows by one for each aux sheet added below, which
                // fixes how many parts the progress of this workbook is split into.
                _currDetailSheetIndex = 0;
                _DetailSheetCount = 1;
                _workBookIndex = 0;
                //再填充多Aux
                List<DataType> allTypes = new List<DataType>();
                // Separate aux detail sheets are built only when aux data is exported and not
                // merged into the main Detail sheet.
                if (!ExportMainAuxMerge && ExportAux)
                {
                    // Both file kinds end with the same result: allTypes holds each aux DataType
                    // found, in first-seen order and without duplicates. Wherever a raw aux type
                    // is converted, results of T_None are left out.
                    if (_file is NdcFile)
                    {
                        NdcFile ndcFile = (NdcFile)_file;
                        // 9s records take their types straight from the 9s aux parameters rather
                        // than from the aux keys stored in the file.
                        if (NdcDefine.Is9s(ndcFile.RealNdcVersion))
                        {
                            foreach (DataType type in _auxParam9.ListDataType)
                            {
                                // Each data type is added once, so each gets at most one sheet.
                                if (!allTypes.Contains(type))
                                {
                                    allTypes.Add(type);
                                }
                            }
                        } else
                        {
                            // Other NDC versions walk each aux key by index. Plus versions convert
                            // the type stored in the key, while older versions look up the key's
                            // data flag and expand it into every aux type listed for that flag.
                            for (int i = 0; i < ndcFile.GetAuxCount(); i++)
                            {
                                long auxKey = ndcFile.GetAuxKey(i);
                                if (NdcDefine.IsPlus(ndcFile.RealNdcVersion))
                                {
                                    // The raw aux type is shifted by 1000 before conversion. Types
                                    // that map to T_None get no sheet.
                                    DataType dataType = AuxDataType.TypeToDataType((Common.AuxDataType.type)(AuxKey.GetAuxType(auxKey) + 1000));
                                    if (dataType != DataType.T_None && !allTypes.Contains(dataType))
                                    {
                                        allTypes.Add(dataType);
                                    }
                                }
                                else
                                {
                                    DataFlag.type dataFlag = _file.AuxDataFlag(auxKey);
                                    // A data flag absent from DicAuxDatas adds no types, so that
                                    // aux key leads to no sheet.
                                    if (AuxDataType.DicAuxDatas.ContainsKey(dataFlag))
                                    {
                                        foreach (AuxDataType.type type in AuxDataType.DicAuxDatas[dataFlag])
                                        {
                                            DataType dataType = AuxDataType.TypeToDataType(type);
                                            if (dataType != DataType.T_None && !allTypes.Contains(dataType))
                                            {
                                                allTypes.Add(dataType);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (_file is NdaFile)
                    {
                        // NDA records follow the same split: 9s files read the aux parameter list,
                        // and the others expand the data flags of the aux entries in DicDataPos.
                        NdaFile ndcFile = (NdaFile)_file;
                        if (ndcFile.Is9sNda())
                        {
                            foreach (DataType type in _auxParam9.ListDataType)
                            {
                                if (!allTypes.Contains(type))
                                {
                                    allTypes.Add(type);
                                }
                            }
                        } else
                        {
                            foreach (KeyValuePair<long, uint[]> item in ndcFile.DicDataPos)
                            {
                                // Only keys that AuxKey.IsAuxData accepts are expanded; the other
                                // entries of DicDataPos add nothing.
                                if (AuxKey.IsAuxData(item.Key))
                                {
                                    DataFlag.type dataFlag = _file.AuxDataFlag(item.Key);
                                    if (AuxDataType.DicAuxDatas.ContainsKey(dataFlag))
                                    {
                                        foreach (AuxDataType.type type in AuxDataType.DicAuxDatas[dataFlag])
                                        {
                                            DataType dataType = AuxDataType.TypeToDataType(type);
                                            if (dataType != DataType.T_None && !allTypes.Contains(dataType))
                                            {
                                                allTypes.Add(dataType);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Only voltage and temperature aux data get their own sheets. Each one adds to
                    // _DetailSheetCount, which drives the progress split.
                    foreach (DataType dataType in allTypes)
                    {
                        if (dataType == DataType.T_Voltage || dataType == DataType.T_Temp)
                        {

                            // The sheet type encodes the data type as an offset from DetailTemp.
                            // CreateSheet and the write handler subtract it again, so the enum
                            // ranges must stay in step.
                            CreateSheet(workbook, (SheetType)((int)SheetType.DetailTemp + dataType));

                            _DetailSheetCount++;
                        }

                    }
                }
                // One workbook is assumed unless the main reading count is above ExcelMaxRow. A
                // count equal to the limit, such as 100000 readings with a 100000 limit, still
                // fits in one workbook.
                _WorkBookCount = 1;

                // DataCount(0, 0) serves as the main reading count here and in every writer that
                // slices readings, so the number of workbooks and each slice's bounds are measured
                // against the same value.
                if (_file.DataCount(0, 0) > (uint)_sysDA.ExcelMaxRow)
                {
                    // Number of workbooks is the main record count divided by ExcelMaxRow, rounded
                    // up. For example, 250000 rows with a 100000 limit gives 2 plus 1 for the
                    // remainder, so 3 workbooks.
                    _WorkBookCount = (int)_file.DataCount(0, 0) / _sysDA.ExcelMaxRow;
                    if (_file.DataCount(0, 0) % _sysDA.ExcelMaxRow != 0)
                    {
                        _WorkBookCount++;
                    }
                }

                // The first workbook is saved under ReportPath itself. Extra workbooks take their
                // names from it with an index suffix.
                var saveFileName = ReportPath;
                // Sheet contents are produced while saving, through the OnWriteSheet handler, so
                // _workBookIndex and the sheet counters must be set before this call.
                _btsExcel.SaveExcel(workbook, saveFileName);

                // Runs only when more than one workbook is needed. The do-while writes workbook 1
                // before testing whether a further one is required.
                if (_file.DataCount(0, 0) > (uint)_sysDA.ExcelMaxRow)
                {
                    // Each extra workbook holds the next slice of ExcelMaxRow readings. With
                    // 250000 rows and a 100000 limit, the loop runs for index 1 and index 2 and
                    // stops when 3*100000 is no longer below 250000.
                    do
                    {
                        // Each workbook starts its progress again at its first detail-like sheet.
                        _currDetailSheetIndex = 0;
                        // The index moves forward before the sheets are created and saved, so the
                        // writers called during SaveExcel pick up the new slice.
                        _workBookIndex++;

                        // Extra files keep the report's folder and extension and add "_index". For
                        // example, "report.xlsx" becomes "report_1.xlsx" and "report_2.xlsx".
                        string tempExportFileName =
                            $@"{Path.GetDirectoryName(saveFileName)}\{Path
                                .GetFileNameWithoutExtension(saveFileName)}_{_workBookIndex}{Path.GetExtension(saveFileName)}";
                        
                        // Style ids belong to a single workbook, so every new workbook gets a
                        // fresh helper and InitStyle runs again. Info, Cycle and Step sheets are
                        // written only in the first workbook.
                        _btsExcel = new BtsExcel();
                        // The previous workbook is closed and cleared before a new one replaces
                        // it, which leaves the finally block to release only the last one.
                        workbook.Close();
                        workbook.Clear();
                        // Extra workbooks pass a different title string to CreateWorkBook than the
                        // first one does.
                        workbook = _btsExcel.CreateWorkBook(_productVersion, "Custom Report", HorizontalAlignment.Right);
                        InitStyle(workbook);
                        CreateSheet(workbook, ExportLayerBase.SheetType.Detail);
                        // The same condition as in the first workbook decides whether aux sheets
                        // are repeated, and allTypes from the first pass is reused, so every
                        // workbook carries the same aux sheets in the same order.
                        if (!ExportMainAuxMerge && ExportAux)
                        {
                            foreach (DataType dataType in allTypes)
                            {
                                if (dataType == DataType.T_Voltage || dataType == DataType.T_Temp)
                                {
                                    CreateSheet(workbook, (SheetType)((int)SheetType.DetailTemp + dataType));
                                }

                            }
                        }
                        // Saving runs the Detail and aux writers for this workbook's slice of
                        // readings.
                        _btsExcel.SaveExcel(workbook, tempExportFileName);

                    } while ((long)(_workBookIndex + 1) * _sysDA.ExcelMaxRow <
                             (long)_file.DataCount(0, 0));
                }
            }
            catch (Exception ee)
            {
                // The full exception text, stack trace included, goes to the log, while only the
                // message is kept for the caller.
                Common.LogFile.LogErr($@"ExportLayerExcel {ee.ToString()}");
                // Only the first error is kept, so an error code set earlier is not overwritten.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ee.Message;
                }
            }
            finally
            {
                // Runs whether or not the export failed, so the record's temporary buffer is
                // switched back on even after an exception.
                file.EnableTmpBuf = true;
                // workbook stays null when the failure happened before the first CreateWorkBook
                // call returned.
                if (workbook != null)
                {
                    workbook.Close();
                    workbook.Clear();
                }

            }
        }

        /// <summary>
        /// Registers every style the writers use on the given workbook and stores the returned ids
        /// in the fields. It has to run for each new workbook, after the current helper is created
        /// and before SaveExcel, because GetStyle hands these ids straight to AddCell.
        /// </summary>
        private void InitStyle(XSSFWorkbook workbook)
        {
            // Header styles are created once per workbook. GetStyle hands out these ids for every
            // cell.
            _styleInfoTitle = _btsExcel.AddColorStyle(_colorOddCol, true, workbook, HorizontalAlignment.Center, null);
            // The column styles share a 10 point font. A separate bold font below serves the
            // header row.
            IFont font = workbook.CreateFont();
            font.FontHeightInPoints = 10;
            font.FontName = "宋体";
            // Centered and right-aligned text styles, each in a tinted and an untinted form. The
            // bool after the color is true exactly for the tinted ones.
            _styleOddCol = _btsExcel.AddColorStyle(_colorOddCol, true, workbook, HorizontalAlignment.Center, font);
            _styleEvenCol = _btsExcel.AddColorStyle(Color.Empty, false, workbook, HorizontalAlignment.Center, font);
            _styleOddRightCol = _btsExcel.AddColorStyle(_colorOddCol, true, workbook, HorizontalAlignment.Right, font);
            _styleEvenRightCol = _btsExcel.AddColorStyle(Color.Empty, false, workbook, HorizontalAlignment.Right, font);

            // Bold variant of the same font, used only for the two Title styles.
            IFont fontTitle = workbook.CreateFont();
            fontTitle.FontHeightInPoints = 10;
            fontTitle.Boldweight = (short)FontBoldWeight.Bold;
            fontTitle.FontName = "宋体";
            _styleBoldOddCol = _btsExcel.AddColorStyle(_colorOddCol, true, workbook, HorizontalAlignment.Center,
                fontTitle);
            _styleBoldEvenCol = _btsExcel.AddColorStyle(Color.Empty, false, workbook, HorizontalAlignment.Center,
                fontTitle);

            // Ten number-format styles, for indexes 0 to 9, are registered for each background,
            // with and without the tint.
            for (uint i = 0; i < 10; i++)
            {
                _btsExcel.AddNumberFormatStyle(i, _colorOddCol, workbook, HorizontalAlignment.Right, font);
                _btsExcel.AddNumberFormatStyle(i, Color.Empty, workbook, HorizontalAlignment.Right, font);
            }
            // The [hh] format lets elapsed hours go past 24.
            _styleTimeEvenCol = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", Color.Empty, workbook, HorizontalAlignment.Center, font);
            _styleTimeOddCol = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", _colorOddCol, workbook, HorizontalAlignment.Center, font);

            // Calendar date-time styles for absolute time cells, picked through
            // StyleType.DateTime.
            _styleDateTimeEvenCol = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", Color.Empty, workbook, HorizontalAlignment.Center, font);
            _styleDateTimeOddCol = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", _colorOddCol, workbook, HorizontalAlignment.Center, font);
        }

        /// <summary>
        /// Adds one sheet named after its type and channel, sets column widths in the order its
        /// writer fills columns, and hooks the writer that streams its rows at save time. Widths
        /// and written cells list the same columns in the same order, so adding a column in one
        /// place means adding it in the other.
        /// </summary>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook, ExportLayerBase.SheetType tSheet)
        {
            // With no channel the tag stays empty and names carry no suffix. For device 1, unit 2
            // and channel 3 the tag is _1_2_3, giving names such as Detail_1_2_3.
            string strTag = string.Empty;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                strTag = string.Format("_{0}_{1}_{2}", chl.DevID, chl.UnitIDDisplay, chl.ChlIDDisplay);
            }
            // Optional sheets whose data is absent keep this generic name.
            string strSheetName = "sheet" + (int)tSheet;
            // Sheet types from DetailTemp up to, but not including, PluggableInfo are aux detail
            // sheets named after their data type.
            if (tSheet >= ExportLayerBase.SheetType.DetailTemp && tSheet < ExportLayerBase.SheetType.PluggableInfo)
            {
                
                // The data type is recovered from the sheet type offset. T_Press and T_Pressure
                // get fixed names, and every other aux type is named with AuxDataType.Text.
                if ((DataType)(tSheet - ExportLayerBase.SheetType.DetailTemp) == DataType.T_Press)
                {
                    strSheetName = "DetailPress" + strTag;
                }
                else if ((DataType)(tSheet - ExportLayerBase.SheetType.DetailTemp) == DataType.T_Pressure)
                {
                    strSheetName = "DetailPressure" + strTag;
                }
                else
                {
                    strSheetName = "Detail" + AuxDataType.Text((DataType)(tSheet - ExportLayerBase.SheetType.DetailTemp)) + strTag;
                }

            }
            else if (tSheet == ExportLayerBase.SheetType.DBC)
            {
                // Named only for NDC records whose DBC groups report at least one reading.
                if (_file is NdcFile)
                {
                    if (Grouping.GetAllDbcReadCount(((NdcFile)(_file)).ListDbc) > 0)
                    {
                        strSheetName = "DBC" + strTag;
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.SMBUS)
            {
                if (_file is NdcFile)
                {
                    NdcFile ndcFile = (NdcFile)_file;
                    // Named when the SMBUS block exists and lists at least one chip.
                    if (ndcFile.Smbus != null && ndcFile.Smbus.listChip.Count > 0)
                    {
                        strSheetName = "SMBUS" + strTag;
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.CustomVar)
            {
                if (_file is NdcFile)
                {
                    NdcFile ndcFile = (NdcFile)_file;
                    // Named when at least one custom variable group exists.
                    if (ndcFile.CusVarGroup != null && ndcFile.CusVarGroup.ListCusGroup.Count > 0)
                    {
                        strSheetName = "Var" + strTag;
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.DfParam9)
            {
                // The DfParam9 sheet needs a 9s record with at least one parameter. The null check
                // on _file comes before the Is9s call.
                if ((_file != null) && _file.Is9s())
                {
                    List<Tuple<Curve.AxisType, string[], DfParam>> list = _file.GetDfParam9s();
                    if (list != null && list.Count > 0)
                    {
                        strSheetName = "VarParam" + strTag;
                    }
                }
            }
            else
            {
                // The four base sheets are named here. Info alone carries no channel tag, so its
                // name is the same for every channel.
                switch (tSheet)
                {
                    case ExportLayerBase.SheetType.Info:
                        strSheetName = "Info";
                        break;
                    case ExportLayerBase.SheetType.Cycle:
                        strSheetName = "Cycle" + strTag;
                        break;
                    case ExportLayerBase.SheetType.Step:
                        strSheetName = "Statis" + strTag;
                        break;
                    case ExportLayerBase.SheetType.Detail:
                        strSheetName = "Detail" + strTag;
                        break;
                }
            }
            // The SheetType value is passed as the sheet index, and the write event later reports
            // it back so SheetData_OnWriteSheet can choose the writer.
            XSSFSheet xfsheet = _btsExcel.CreateSheet(workbook, strSheetName, (int)tSheet, true);
            // col counts columns from 0 in the same order the matching writer writes them.
            int col = 0;
            if (tSheet >= ExportLayerBase.SheetType.DetailTemp && tSheet < ExportLayerBase.SheetType.PluggableInfo)
            {
                // These four fixed columns match the first four cells OnWriteAux writes on each
                // row: cycle, step type, accumulated time and absolute time.
                _btsExcel.SetColWidth(xfsheet, col++,
                    GetDataWidth(Curve.AxisType.T_CycleIndex));
                _btsExcel.SetColWidth(xfsheet, col++,
                    GetDataWidth(Curve.AxisType.T_StepTypee));
                _btsExcel.SetColWidth(xfsheet, col++,
                    22);
                _btsExcel.SetColWidth(xfsheet, col++,
                    GetDataWidth(Curve.AxisType.T_ATime));
                // The aux channels of this data type come from GetAuxDataType, the same call
                // OnWriteAux uses to build its columns.
                DataType type = (DataType)(tSheet - ExportLayerBase.SheetType.DetailTemp);
                List<AuxDataTypeWithFlag> lstAux = GetAuxDataType(type);
                // Each aux channel of this type adds one column, in the order GetAuxDataType
                // returns them.
                foreach (AuxDataTypeWithFlag aux in lstAux)
                {
                    string strTitle = AuxTitle(aux);
                    Common.Unit.type eType = Common.AuxDataType.UnitType(aux.AuxDataTypee);
                    strTitle += GetTitleUnit(eType);
                    int nWidth = Math.Max(GetDataWidth(aux.AuxDataTypee), strTitle.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(xfsheet, col++,
                        19);
                }
                // Custom items whose type converts to this sheet's data type add one column each,
                // after the aux channels.
                foreach (DataFlag.CustomItem o in _listCustomItem)
                {
                    DataType dataType = DataFlag.ToDataType(o.T);
                    if (dataType == type)
                    {
                        string strTitle = AuxTitle(DataFlag.ToAuxDataType(o.T), DataFlag.type.EN_DF_CUSTYPE, o.AuxID,
                            o.CustomType);
                        Common.Unit.type eType = Common.AuxDataType.UnitType(dataType);
                        strTitle += GetTitleUnit(eType);
                        int nWidth = Math.Max(GetDataWidth(dataType), strTitle.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(xfsheet, col++, nWidth);
                    }
                }
                // Custom D items matching this data type follow, one column each.
                foreach (DataFlag.CustomDItem o in _listCustomDItem)
                {
                    DataType dataType = DataFlag.ToDataType(o.T);
                    
                    if (dataType == type)
                    {
                        string strTitle = AuxTitle(DataFlag.ToAuxDataType(o.T), DataFlag.type.EN_DF_CUSTYPE, o.AuxID,
                            Common.Ndc.NdcDefine.NDC_DATA_TYPE.none);
                        Common.Unit.type eType = Common.AuxDataType.UnitType(dataType);
                        strTitle += GetTitleUnit(eType);
                        int nWidth = Math.Max(GetDataWidth(dataType), strTitle.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(xfsheet, col++,
                            GetDataWidth(dataType));
                    }
                }
                // At most one difference type is added here: the one DataTypeToAuxDiffType gives
                // for this data type, and only when it is not EN_AUX_DEFAULT.
                List<Common.AuxDataType.type> lstDiff = new List<Common.AuxDataType.type>();
                Common.AuxDataType.type autoAuxType = AuxDataType.DataTypeToAuxDiffType(type);
                if (autoAuxType != Common.AuxDataType.type.EN_AUX_DEFAULT)
                    lstDiff.Add(autoAuxType);
                foreach (Common.AuxDataType.type atype in lstDiff)
                {
                    if (atype != Common.AuxDataType.type.EN_AUX_DEFAULT)
                    {
                        string strTitle = AuxDataType.Text(atype);
                        int nWidth = Math.Max(GetDataWidth(atype), strTitle.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(xfsheet, col++,
                            nWidth);
                    }
                }
                // A further column is sized from the data width of the difference type for this
                // data type.
                _btsExcel.SetColWidth(xfsheet, col++, GetDataWidth(AuxDataType.DataTypeToAuxDiffType(type)));
                // Freezing row 1 keeps the header visible while scrolling.
                xfsheet.CreateFreezePane(0, 1);
            }
            else if (tSheet == ExportLayerBase.SheetType.Info)
            {
                // Ten fixed widths, one for each of the ten header cells OnWriteInfo writes on its
                // device row.
                _btsExcel.SetColWidth(xfsheet, 0,
                    13);
                _btsExcel.SetColWidth(xfsheet, 1,
                    6);
                _btsExcel.SetColWidth(xfsheet, 2,
                    6);
                _btsExcel.SetColWidth(xfsheet, 3,
                    20);
                _btsExcel.SetColWidth(xfsheet, 4,
                    20);
                _btsExcel.SetColWidth(xfsheet, 5,
                    20);
                _btsExcel.SetColWidth(xfsheet, 6,
                    20);
                _btsExcel.SetColWidth(xfsheet, 7,
                    8);
                _btsExcel.SetColWidth(xfsheet, 8,
                    8);
                _btsExcel.SetColWidth(xfsheet, 9,
                    8);
            }
            else if (tSheet == ExportLayerBase.SheetType.Cycle)
            {
                // Widths follow _allCycleType, the same list OnWriteCycle walks for its header and
                // rows.
                foreach (Curve.AxisType type in _allCycleType)
                {
                    string strTitle = GetTitle(type);

                    // Each width is the larger of the data width and the title's GetUnicodeLength
                    // plus one. A title of length 12 over data of width 8 gets 13, so neither the
                    // header nor the values are cut off.
                    int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);

                    _btsExcel.SetColWidth(xfsheet, col++,
                        nWidth);
                }
                xfsheet.CreateFreezePane(0, 1);
            }
            else if (tSheet == ExportLayerBase.SheetType.Step)
            {
                // Widths follow _allStepType, which OnWriteStep walks in the same order.
                foreach (Curve.AxisType type in _allStepType)
                {
                    string strTitle = GetTitle(type);
                    int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(xfsheet, col++,
                        nWidth);
                }
                xfsheet.CreateFreezePane(0, 1);
            }
            else if (tSheet == ExportLayerBase.SheetType.Detail)
            {
                // Main columns come first, in _allDetailType order. Merged aux columns, their
                // difference columns and the IR column follow, in the order OnWriteDetail writes
                // them.
                foreach (Curve.AxisType type in _allDetailType)
                {
                    string strTitle = GetTitle(type);
                    int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(xfsheet, col++,
                        nWidth);
                }

                if (ExportAux && ExportMainAuxMerge)
                {
                    // lstDiff gathers each distinct difference type once, in first-seen order.
                    // Their columns come after all aux columns, matching the header OnWriteDetail
                    // builds from lstUnitDiffType.
                    List<Common.AuxDataType.type> lstDiff = new List<Common.AuxDataType.type>();
                    foreach (AuxDataTypeWithFlag type in GetAllAuxDataType())
                    {
                        // Only these aux types get a column. OnWriteDetail uses the same filter,
                        // so widths and cells stay aligned.
                        if (!(type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CAP ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_ENG ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CURTIME ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_CURTIMESTAMP ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_POWER ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_CYCLE_ID))
                        {
                            continue;
                        }
                        string strTitle = AuxTitle(type);
                        Common.Unit.type eType = Common.AuxDataType.UnitType(type.AuxDataTypee);
                        strTitle += GetTitleUnit(eType);
                        int nWidth = Math.Max(GetDataWidth(type.AuxDataTypee), strTitle.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(xfsheet, col++,
                            nWidth);

                        // An aux type that converts to T_None keeps its own column but adds no
                        // difference column.
                        DataType dataType = AuxDataType.TypeToDataType(type.AuxDataTypee);
                        if (dataType != DataType.T_None)
                        {
                            Common.AuxDataType.type ttype = AuxDataType.DataTypeToAuxDiffType(dataType);
                            if (ttype != Common.AuxDataType.type.EN_AUX_DEFAULT)
                            {
                                if (!lstDiff.Contains(ttype))
                                {
                                    lstDiff.Add(ttype);
                                }
                            }
                        }
                    }

                    foreach (Common.AuxDataType.type type in lstDiff)
                    {
                        string strTitle = AuxTitle(type, DataFlag.type.EN_NORMAL, 0, Common.Ndc.NdcDefine.NDC_DATA_TYPE.none);
                        Common.Unit.type eType = Common.AuxDataType.UnitType(type);
                        // The unit is appended only for types that have a unit and only when units
                        // are shown in the table, which keeps the width in step with the header
                        // text.
                        if (eType != Common.Unit.type.none && CustomReport.UnitInTable)
                        {
                            strTitle += GetTitleUnit(eType);
                        }
                        int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(xfsheet, col++,
                            nWidth);
                    }
                }
                // The IR column exists only for 9s files when IsExport9sIR is set. The title is
                // taken from the IR parameter when one is found.
                if (IsExport9sIR && _file != null && _file.Is9s())
                {
                    // The built-in IR name is the default title. A 9s IR parameter, when present,
                    // replaces it and may add its unit.
                    string strTitle = VarBuildIn.TypeName(VarBuildIn.Type.IR);
                    List<Tuple<Curve.AxisType, string[], DfParam>> lstVar = _file.GetDfParam9s();
                    if (lstVar != null)
                    {
                        // Only the first parameter whose built-in type is IR is used, both here
                        // and in OnWriteDetail.
                        var vari = lstVar.Where(df => df.Item3.VarBuildInType == VarBuildIn.Type.IR).FirstOrDefault();
                        if (vari != null)
                        {
                            strTitle = vari.Item3.TypeName;
                            if (!string.IsNullOrWhiteSpace(vari.Item3.UnitText) && CustomReport.UnitInTable  && CustomReport.UnitAppendTitle)
                            {
                                strTitle += "(" + vari.Item3.UnitText + ")";
                            }
                        }
                    }
                    int nWidth = Math.Max(GetDataWidth(DataType.T_IR), strTitle.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(xfsheet, col++,
                        nWidth);
                }
                xfsheet.CreateFreezePane(0, 1);
            }
            else if (tSheet == ExportLayerBase.SheetType.DBC)
            {
                if (_file is NdcFile)
                {
                    NdcFile ndcFile = (NdcFile)_file;
                    if (Grouping.GetAllDbcReadCount(((NdcFile)(_file)).ListDbc) > 0)
                    {
                        // DBC, SMBUS, custom variable and 9s parameter sheets share four leading
                        // columns: cycle index, step type, accumulated cycle time and absolute
                        // time. Their writers write the same four first on every row.
                        List<Curve.AxisType> allType = new List<Curve.AxisType>();
                        allType.Add(Curve.AxisType.T_CycleIndex);
                        allType.Add(Curve.AxisType.T_StepTypee);
                        allType.Add(Curve.AxisType.T_AccumulatedCycleTime);
                        allType.Add(Curve.AxisType.T_ATime);
                        foreach (Curve.AxisType type in allType)
                        {
                            string strTitle = GetTitle(type);
                            int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }
                        List<Tuple<Curve.AxisType, string[], DBCSignal>> lst =
                            ((NdcFile)(_file)).GetAllDbc();
                        foreach (Tuple<Curve.AxisType, string[], DBCSignal> attri in lst)
                        {
                            string name = attri.Item3.strName;
                            if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                            {
                                name = name + "(" + attri.Item3.Unit + ")";
                            }
                            // Signal columns are sized from the label alone, its GetUnicodeLength
                            // plus one, since no data width is taken for them.
                            int nWidth = name.GetUnicodeLength() + 1;
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        xfsheet.CreateFreezePane(0, 1);
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.SMBUS)
            {
                if (_file is NdcFile)
                {
                    NdcFile ndcFile = (NdcFile)_file;
                    // Widths are set only when the SMBUS block reports at least one reading.
                    if (ndcFile.Smbus != null && ndcFile.Smbus.GetReadCount() > 0)
                    {
                        List<Curve.AxisType> allType = new List<Curve.AxisType>();
                        allType.Add(Curve.AxisType.T_CycleIndex);
                        allType.Add(Curve.AxisType.T_StepTypee);
                        allType.Add(Curve.AxisType.T_AccumulatedCycleTime);
                        allType.Add(Curve.AxisType.T_ATime);
                        foreach (Curve.AxisType type in allType)
                        {
                            string strTitle = GetTitle(type);
                            int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        List<Tuple<Curve.AxisType, string[], Common.BitRegister>> lst = ndcFile.GetAllSmbus();
                        foreach (Tuple<Curve.AxisType, string[], Common.BitRegister> attri in lst)
                        {
                            string name = attri.Item3.Name;
                            if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                            {
                                name = name + "(" + attri.Item3.Unit + ")";
                            }
                            int nWidth = name.GetUnicodeLength() + 1;
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        xfsheet.CreateFreezePane(0, 1);
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.CustomVar)
            {
                if (_file is NdcFile)
                {
                    NdcFile ndcFile = (NdcFile)_file;
                    if (ndcFile.CusVarGroup != null && ndcFile.CusVarGroup.ListCusGroup.Count > 0)
                    {
                        List<Curve.AxisType> allType = new List<Curve.AxisType>();
                        allType.Add(Curve.AxisType.T_CycleIndex);
                        allType.Add(Curve.AxisType.T_StepTypee);
                        allType.Add(Curve.AxisType.T_AccumulatedCycleTime);
                        allType.Add(Curve.AxisType.T_ATime);
                        foreach (Curve.AxisType type in allType)
                        {
                            string strTitle = GetTitle(type);
                            int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        List<Tuple<Curve.AxisType, string[], Common.CustomVar>> lst = ndcFile.GetAllCustomVar();
                        foreach (Tuple<Curve.AxisType, string[], Common.CustomVar> attri in lst)
                        {
                            string name = attri.Item3.Name;
                            if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                            {
                                name = name + "(" + attri.Item3.Unit + ")";
                            }
                            int nWidth = name.GetUnicodeLength() + 1;
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        xfsheet.CreateFreezePane(0, 1);
                    }
                }
            }
            else if (tSheet == ExportLayerBase.SheetType.DfParam9)
            {
                if ((_file != null) && _file.Is9s())
                {
                    List<Tuple<Curve.AxisType, string[], DfParam>> list = _file.GetDfParam9s();
                    if (list != null && list.Count > 0)
                    {
                        List<Curve.AxisType> allType = new List<Curve.AxisType>();
                        allType.Add(Curve.AxisType.T_CycleIndex);
                        allType.Add(Curve.AxisType.T_StepTypee);
                        allType.Add(Curve.AxisType.T_AccumulatedCycleTime);
                        allType.Add(Curve.AxisType.T_ATime);
                        foreach (Curve.AxisType type in allType)
                        {
                            string strTitle = GetTitle(type);
                            int nWidth = Math.Max(GetDataWidth(type), strTitle.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(xfsheet,
                                col++, nWidth);
                        }

                        // Walks the same parameter list OnWriteDfParam9 writes, one column per
                        // parameter.
                        foreach (Tuple<Curve.AxisType, string[], DfParam> tuple in list)
                        {
                            string name = tuple.Item3.TypeName;
                            if (!string.IsNullOrWhiteSpace(tuple.Item3.UnitText))
                            {
                                name = name + "(" + tuple.Item3.UnitText + ")";
                            }
                            int nWidth = name.GetUnicodeLength() + 1;
                            _btsExcel.SetColWidth(xfsheet, col++, nWidth);
                        }

                        xfsheet.CreateFreezePane(0, 1);
                    }
                }
            }
            // Rows are not stored in the sheet. They are streamed when the workbook is saved, and
            // this handler routes each sheet to its writer by the index passed to CreateSheet.
            xfsheet.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
            return xfsheet;
        }
        /// <summary>
        /// Called once per sheet during SaveExcel with that sheet's index and output stream. It
        /// sets up a progress window for detail-like sheets and calls the matching writer. An
        /// exception stops only the current sheet: it is logged here, the first message is kept in
        /// _errCode, and the handler returns normally so the save can go on.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
        {
            try
            {
                // Progress runs from 1 to 100. The first 1 is taken as already done, and the other
                // 99 are split evenly over workbooks and then over detail-like sheets. For
                // example, 3 workbooks with 2 detail sheets give 33 per workbook and 16.5 per
                // sheet, so the second sheet of workbook 1 starts at 1+33+16.5 = 50.5.
                double totalSheetRange = (double)99 / _WorkBookCount;
                double passedSheetTotal = 1 + totalSheetRange * _workBookIndex;

                double totalDetailSheetRange = totalSheetRange / _DetailSheetCount;
                double progressTotalRange = passedSheetTotal + totalDetailSheetRange * _currDetailSheetIndex;
                // The index is the SheetType value CreateSheet registered the sheet with.
                SheetType sheetType = (SheetType)e.SheetIndex;
                Common.LogFile.LogDebug($@"开始写{sheetType}文件");
                if (sheetType >= SheetType.DetailTemp && sheetType < SheetType.PluggableInfo)
                {
                    // The window's start and width are truncated to whole numbers, so 50.5 and
                    // 16.5 become 50 and 16.
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    DataType type = (DataType)(sheetType - SheetType.DetailTemp);
                    OnWriteAux(e, type);
                    // The sheet index is advanced only after the write, so the next detail-like
                    // sheet starts where this one ended.
                    _currDetailSheetIndex++;
                }
                else if (sheetType == SheetType.Info)
                {
                    // Info, Cycle and Step get no new progress window and do not advance
                    // _currDetailSheetIndex; they are not counted in _DetailSheetCount either.
                    OnWriteInfo(e.stream);
                }
                else if (sheetType == SheetType.Cycle)
                {
                    OnWriteCycle(e.stream, e.Sheet);
                }
                else if (sheetType == SheetType.Step)
                {
                    OnWriteStep(e);
                }
                else if (sheetType == SheetType.Detail)
                {
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    OnWriteDetail(e);
                    _currDetailSheetIndex++;
                }
                else if (sheetType == SheetType.DBC)
                {
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    OnWriteDbc(e);
                    _currDetailSheetIndex++;
                }
                else if (sheetType == SheetType.SMBUS)
                {
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    OnWriteSmbus(e);
                    _currDetailSheetIndex++;
                }
                else if (sheetType == SheetType.CustomVar)
                {
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    OnWriteCustomVar(e);
                    _currDetailSheetIndex++;
                }
                else if (sheetType == SheetType.DfParam9)
                {
                    _currProgress = new ExportProgress(this, (int)progressTotalRange, (int)totalDetailSheetRange);
                    OnWriteDfParam9(e);
                    _currDetailSheetIndex++;
                }
                Common.LogFile.LogDebug($@"完成写{sheetType}文件");
            }
            catch (Exception ee)
            {
                Common.LogFile.LogErr($@"SheetData_OnWriteSheet  {ee.ToString()}");
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ee.Message;
                }
            }
        }

        /// <summary>
        /// Writes the Info sheet: six rows for the title, file name, export time, full report path,
        /// cycle mode and step file name, then a header row and one value row of channel and step
        /// details. Every row is framed by AddRowHead and AddRowTail, with row numbers rising by
        /// one each time.
        /// </summary>
        private void OnWriteInfo(StreamWriter sw)
        {
            int row = 0;
            _btsExcel.AddRowHead(sw, row, 0);
            int col = 0;
            CT_Cell cell = _btsExcel.GetCellValue(Common.Resource.Resource.testInfo);
            _btsExcel.AddCell(sw, row, col, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            cell = _btsExcel.GetCellValue(Path.GetFileName(ReportPath));
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            // The export time is the local clock written as text, not as an Excel date value.
            cell = _btsExcel.GetCellValue(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            cell = _btsExcel.GetCellValue(ReportPath);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.cycleCountType);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            // The cycle mode comes from the settings for this channel and NDAX config and is
            // written as its text name.
            cell = _btsExcel.GetCellValue(Common.Nda.Curve.Text(_sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig()).CycleMode));
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.ProcessName + ":");
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            string stepName = _testInfo.GetStepFileName();
            cell = _btsExcel.GetCellValue(stepName);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;


            _btsExcel.AddRowHead(sw, row, 0);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.device);
            // Every cell in this header row uses the Info title style rather than the style
            // GetCellValue returns.
            var style = _styleInfoTitle;
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.unit_lg);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.chl);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.batterySn);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.StepFile);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.beginTime);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.endTime);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.SortingFile);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.grade);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            cell = _btsExcel.GetCellValue(Common.Resource.Resource.remark);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            _btsExcel.AddRowTail(sw);
            row++;
            col = 0;

            _btsExcel.AddRowHead(sw, row, 0);
            Channel chl = _testInfo.GetChl();
            // Each channel field is empty text when no channel is available, and the step fields
            // likewise when there is no step.
            string strDevID = (chl != null) ? chl.DevID.ToString() : string.Empty;

            cell = _btsExcel.GetCellValue(strDevID);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);

            strDevID = (chl != null) ? chl.UnitIDDisplay.ToString() : string.Empty;
            cell = _btsExcel.GetCellValue(strDevID);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);

            strDevID = (chl != null) ? chl.ChlIDDisplay.ToString() : string.Empty;
            cell = _btsExcel.GetCellValue(strDevID);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            Step step = _testInfo.GetStep();
            strDevID = (step != null) ? step.SN : string.Empty;
            cell = _btsExcel.GetCellValue(strDevID);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            cell = _btsExcel.GetCellValue(_testInfo.GetStepFileName());
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            cell = _btsExcel.GetCellValue(_testInfo.GetStartTime());
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            cell = _btsExcel.GetCellValue(_testInfo.GetEndTime());
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            // The sorting file and grade columns are written with the fixed texts NULL and 0.
            cell = _btsExcel.GetCellValue("NULL");
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            cell = _btsExcel.GetCellValue("0");
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            strDevID = (step != null) ? step.Remark : string.Empty;
            cell = _btsExcel.GetCellValue(strDevID);
            _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            _btsExcel.AddRowTail(sw);
        }

        /// <summary>
        /// Writes the cycle table, one row per cycle in _listCycle under a header row, then adds
        /// two line charts beside the table. The charts take row, the index of the last row
        /// written, as their data count, so they are built after the table is complete.
        /// </summary>
        private void OnWriteCycle(StreamWriter sw, ISheet sheet)
        {
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;

            _btsExcel.AddRowHead(sw, row, 27);

            foreach (Curve.AxisType type in _allCycleType)
            {
                string strTitle = GetTitle(type);
                cell = _btsExcel.GetCellValue(strTitle);
                // Header cells alternate between the tinted and plain bold styles by column index.
                UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, style);
            }


            //写数据
            _btsExcel.AddRowTail(sw);
            // 1000 is the range used when no channel is available.
            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // Data rows start at row 1, under the header row.
            foreach (Curve.CycleParam cycle in _listCycle)
            {
                _btsExcel.AddRowHead(sw, ++row, 0);
                col = 0;
                foreach (Curve.AxisType type in _allCycleType)
                {
                    // Each column's unit follows its axis type and _rateType, and the style then
                    // depends on that unit, the channel range and the column's position.
                    Unit.UnitIndex u = _sysUnit.GetUnitIndex(Curve.UnitType(type, _rateType));
                    UInt32 styleIndex = GetStyle(u, fRange, col);
                    if (type == Curve.AxisType.T_ChlID)
                    {
                        if (chl != null)
                            cell = _btsExcel.GetCellValue(chl.ChlIDDisplay);
                    }
                    else if (type == Curve.AxisType.T_CycleID)
                    {
                        cell = _btsExcel.GetCellValue(cycle.CycleID);
                    }
                    else if (type == Curve.AxisType.T_Life)
                    {
                        // Life is computed against the whole cycle list, with the reference cycle
                        // id the settings give for this NDAX config.
                        double life = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
                        cell = _btsExcel.GetCellValue(life);
                    }
                    else
                    {
                        double dValue = cycle.ToDisplayValue(type, _sysUnit, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                        // A NaN value is written as an empty cell.
                        if (double.IsNaN(dValue))
                        {
                            cell = new CT_Cell();
                        }
                        else
                        {
                            cell = _btsExcel.GetCellValue(dValue);
                        }
                    }
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleIndex);
                }
                _btsExcel.AddRowTail(sw);
            }

            // The chart is placed right after the last data column, because col holds the column
            // count after the loop. It spans 7 columns and rows 1 to 18.
            string strLegend = GetTitle(Curve.AxisType.T_Life);
            BtsExcel.ChartParam chartParam = new BtsExcel.ChartParam();
            chartParam.sheet = sheet;
            chartParam.col1 = col;
            chartParam.row1 = 1;
            chartParam.col2 = col + 7;
            chartParam.row2 = 18;
            chartParam.Title = strLegend;
            chartParam.XAxisName = Common.Resource.Resource.cycleIndex;
            chartParam.listLines.Add(new Tuple<string, Point, Point>(strLegend,
                new Point(1, 1), new Point(4, 1)));
            // DataCount is the index of the last row written, so the chart covers every cycle row.
            chartParam.DataCount = row;
            chartParam.CrossBetween = true;
            chartParam.Horizontal = false;
            chartParam.LineNamePosition = NPOI.SS.UserModel.Charts.LegendPosition.Bottom;
            chartParam.ChartTitleSize = 1400;
            chartParam.AxisTitleSize = 1000;
            chartParam.HasYMajorGridlines = true;
            _btsExcel.CreateChart(chartParam);

            //充放电容量曲线
            chartParam = new BtsExcel.ChartParam();
            chartParam.sheet = sheet;
            chartParam.col1 = col;
            chartParam.row1 = 18;
            chartParam.col2 = col + 7;
            chartParam.row2 = 35;
            chartParam.Title = Common.Resource.Resource.cycleChgDchgCap;
            chartParam.XAxisName = Common.Resource.Resource.cycleIndex;
            chartParam.listLines.Add(new Tuple<string, Point, Point>(GetTitle(Curve.AxisType.T_Charge_Q),
                new Point(1, 1), new Point(2, 1)));
            chartParam.listLines.Add(new Tuple<string, Point, Point>(GetTitle(Curve.AxisType.T_DisCharge_Q),
                new Point(1, 1), new Point(3, 1)));
            chartParam.DataCount = row;
            chartParam.CrossBetween = true;
            chartParam.Horizontal = false;
            chartParam.LineNamePosition = NPOI.SS.UserModel.Charts.LegendPosition.Bottom;
            chartParam.ChartTitleSize = 1400;
            chartParam.AxisTitleSize = 1000;
            chartParam.HasYMajorGridlines = true;
            _btsExcel.CreateChart(chartParam);
        }

        /// <summary>
        /// Returns a style id for a cell from its unit index, range and column. A real unit goes to
        /// the helper, which resolves a style from the unit settings, unit and range. IndexNone
        /// falls back to the fixed styles from InitStyle, chosen by t. The two halves differ only
        /// in background.
        /// </summary>
        UInt32 GetStyle(Unit.UnitIndex u, float fRange, int nColIndex, StyleType t = StyleType.Num)
        {
            // Column indexes 0, 2, 4 and so on get the tinted background, so the first visible
            // column is shaded. The plain styles go to the other columns.
            if (nColIndex % 2 == 0)
            {
                // Unit indexes above IndexNone count as real units, and t is ignored for them.
                if (u > Unit.UnitIndex.IndexNone)
                {
                    return _btsExcel.GetStyle(_sysUnit, u, fRange, _colorOddCol);
                }
                else
                {
                    switch (t)
                    {
                        case StyleType.Num:
                            return _btsExcel.GetStyle(Unit.UnitIndex.IndexNone, _colorOddCol);
                        case StyleType.str:
                            return _styleOddCol;
                        case StyleType.strRight:
                            return _styleOddRightCol;
                        case StyleType.Time:
                            return _styleTimeOddCol;
                        case StyleType.DateTime:
                            return _styleDateTimeOddCol;
                        case StyleType.Title:
                            return _styleBoldOddCol;

                    }
                }
            }
            else
            {
                if (u > Unit.UnitIndex.IndexNone)
                {
                    return _btsExcel.GetStyle(_sysUnit, u, fRange, Color.Empty);
                }
                else
                {
                    switch (t)
                    {
                        case StyleType.Num:
                            return _btsExcel.GetStyle(Unit.UnitIndex.IndexNone, Color.Empty);
                        case StyleType.str:
                            return _styleEvenCol;
                        case StyleType.strRight:
                            return _styleEvenRightCol;
                        case StyleType.Time:
                            return _styleTimeEvenCol;
                        case StyleType.DateTime:
                            return _styleDateTimeEvenCol;
                        case StyleType.Title:
                            return _styleBoldEvenCol;
                    }
                }
            }
            // 0 is returned when the style type matches no case.
            return 0;
        }

        /// <summary>
        /// Writes the step statistics sheet: a header row, then one row per step of every cycle, in
        /// cycle order and then step order.
        /// </summary>
        private void OnWriteStep(CT_SheetData.EventWriteSheet e)
        {
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            var stream = e.stream;
            _btsExcel.AddRowHead(stream, row, 27);

            foreach (Curve.AxisType type in _allStepType)
            {
                string strTitle;
                // The absolute-time column on this sheet uses the absTime label instead of the
                // axis title.
                if (type == Curve.AxisType.T_ATime)
                {
                    strTitle = Common.Resource.Resource.absTime;
                }
                else
                {
                    strTitle = GetTitle(type);
                }
                cell = _btsExcel.GetCellValue(strTitle);
                UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }

            //写数据
            _btsExcel.AddRowTail(stream);
            // Every step row uses the channel's range, or 1000 when there is no channel;
            // per-reading ranges are used only on the sheets that walk readings.
            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    _btsExcel.AddRowHead(stream, ++row, 0);
                    col = 0;
                    foreach (Curve.AxisType type in _allStepType)
                    {
                        // The default style comes from the column's unit. Text and time columns
                        // replace it below.
                        Unit.UnitIndex u = _sysUnit.GetUnitIndex(Curve.UnitType(type, _rateType));
                        UInt32 styleIndex = GetStyle(u, fRange, col);
                        if (type == Curve.AxisType.T_ChlID)
                        {
                            if (chl != null)
                                cell = _btsExcel.GetCellValue(chl.ChlIDDisplay);
                        }
                        else if (type == Curve.AxisType.T_CycleID)
                        {
                            cell = _btsExcel.GetCellValue(cycle.CycleID);
                        }
                        else if (type == Curve.AxisType.T_StepIndex)
                        {
                            cell = _btsExcel.GetCellValue(step.StepIndex);
                        }
                        else if (type == Curve.AxisType.T_StepID)
                        {
                            cell = _btsExcel.GetCellValue(step.StepID);
                        }
                        else if (type == Curve.AxisType.T_StepTypee)
                        {
                            cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                            // Step type is text, so it uses a string style instead of the numeric
                            // style picked above.
                            styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.str);
                        }
                        else if (type == Curve.AxisType.T_CycleTime)
                        {
                            // Time units No8 and No9 are written as formatted h:mm:ss text with a
                            // time style. Other units are written as converted numbers.
                            if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                            {
                                // Formatting with No9 even when the unit is No8 keeps milliseconds
                                // in the text, so 90500 ms reads 0:01:30.500.
                                string strTime = ToDisplayValueStr(step.TestTime, Unit.UnitIndex.No9, 0);
                                cell = _btsExcel.GetCellValue(strTime);
                                styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.Time);
                            }
                            else
                            {
                                // Other time units are converted to a number in the chosen unit
                                // and get a number style for that unit.
                                double dValue = SystemUnit.ToDisplayValue(step.TestTime, u);
                                cell = _btsExcel.GetCellValue(dValue);
                                styleIndex = GetStyle(u, fRange, col, StyleType.Num);
                            }

                        }
                        else if (type == Curve.AxisType.T_AccumulatedCycleTime)
                        {
                            double endTime = step.TestTime;
                            // Unless only single-step time is shown, the previous steps' total
                            // time is added, which makes the time accumulate across the cycle.
                            if (!_sysDA.IsDisplaySignelStepTime)
                                endTime += step.LastStepTotalTime;

                            // The accumulated time follows the same No8 and No9 split as the cycle
                            // time column above.
                            if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                            {
                                string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                                cell = _btsExcel.GetCellValue(strTime);
                                styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.Time);
                            }
                            else
                            {
                                double dValue = SystemUnit.ToDisplayValue(endTime, u);
                                cell = _btsExcel.GetCellValue(dValue);
                                styleIndex = GetStyle(u, fRange, col, StyleType.Num);
                            }
                        }
                        else if (type == Curve.AxisType.T_ATime)
                        {
                            string strValue;
                            // The setting decides whether a step is stamped with its start time or
                            // its end time.
                            if (_sysDA.StartTimeInLayerReport)
                            {
                                strValue = _sysUnit.ToAbsTimeStr(step.StartATime, Common.Unit.type.datetime);

                            }
                            else
                                strValue = _sysUnit.ToAbsTimeStr(step.EndATime, Common.Unit.type.datetime);
                            cell = _btsExcel.GetCellValue(strValue);
                            styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.DateTime);
                        }
                        else
                        {
                            // All other columns take the step's display value for the axis type,
                            // with the unit settings, NDAX config and step passed in.
                            double dValue = step.ToDisplayValue(type, _sysUnit, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                            cell = _btsExcel.GetCellValue(dValue);
                        }

                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, styleIndex);
                    }
                    _btsExcel.AddRowTail(stream);

                    // Once more than 10 MiB is buffered, rows are flushed so memory stays bounded
                    // on large records.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                    {
                        ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                    }
                }
            }
        }

        /// <summary>
        /// Names a data flag: EN_CUS_USERINDEX reads as the mainChl resource, and every other flag
        /// reads as the reportAuxTU resource.
        /// </summary>
        protected override string GetAuxDataFlag(DataFlag.type dataFlag)
        {
            if (dataFlag == Common.DataFlag.type.EN_CUS_USERINDEX)
            {
                return Common.Resource.Resource.mainChl;
            }
            return Common.Resource.Resource.reportAuxTU;
        }

        /// <summary>
        /// Writes the Detail sheet for the current workbook's slice: a header row, then one row per
        /// readable reading, found by walking cycles and steps so each reading knows its cycle and
        /// step. With merged aux export, aux values and their difference columns follow the main
        /// columns, and for 9s records with IsExport9sIR set an IR column ends each row. The header
        /// order must match the widths CreateSheet set for Detail.
        /// </summary>
        private void OnWriteDetail(CT_SheetData.EventWriteSheet e)
        {
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            var stream = e.stream;
            // Read once and reused for the header and for every row, so each row carries the same
            // aux columns in the same order.
            var listAuxDataType = GetAllAuxDataType();

            _btsExcel.AddRowHead(stream, row, 27);

            foreach (Curve.AxisType type in _allDetailType)
            {
                string strTitle = GetTitle(type);
                cell = _btsExcel.GetCellValue(strTitle);
                UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }

            // lstUnitDiffType holds the difference columns, each type once. lstUnitGroup adds the
            // 9s statistic types and is what GetAuxDiffValue9 receives. mapUnitGroup collects one
            // row's aux values per difference type.
            List<Common.AuxDataType.type> lstUnitGroup = new List<Common.AuxDataType.type>();
            List<Common.AuxDataType.type> lstUnitDiffType = new List<Common.AuxDataType.type>();
            Dictionary<Common.AuxDataType.type, List<double>> mapUnitGroup =
                new Dictionary<Common.AuxDataType.type, List<double>>();
            
            if (ExportAux && ExportMainAuxMerge)
            {
                foreach (AuxDataTypeWithFlag type in listAuxDataType)
                {
                    string strTitle = AuxTitle(type);
                    DataType dataType = AuxDataType.TypeToDataType(type.AuxDataTypee);
                    if (dataType != DataType.T_None)
                    {
                        // Only the listed aux types get a column, the same filter CreateSheet
                        // applies to the widths.
                        if (!(type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CAP ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_ENG ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CURTIME ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_CURTIMESTAMP ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_POWER ||
                            type.AuxDataTypee == Common.AuxDataType.type.EN_CYCLE_ID))
                        {
                            continue;
                        }
                        Common.Unit.type eType = Common.AuxDataType.UnitType(type.AuxDataTypee);
                        strTitle += GetTitleUnit(eType);
                        cell = _btsExcel.GetCellValue(strTitle);
                        UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                        // A type whose difference type is EN_AUX_DEFAULT gets a value column but
                        // no difference column.
                        Common.AuxDataType.type ttype = AuxDataType.DataTypeToAuxDiffType(dataType);
                        if (ttype != Common.AuxDataType.type.EN_AUX_DEFAULT)
                        {
                            if (!lstUnitDiffType.Contains(ttype))
                            {
                                lstUnitDiffType.Add(ttype);
                            }
                        }
                    }
                }

                foreach (Common.AuxDataType.type type in lstUnitDiffType)
                {
                    if(!lstUnitGroup.Contains(type))
                        lstUnitGroup.Add(type);
                }

                // 9s statistic types join lstUnitGroup without duplicates. They are asked for in
                // GetAuxDiffValue9 but get no header column of their own.
                List<Common.AuxDataType.type> lstAllAuto = new List<Common.AuxDataType.type>();
                if (_auxParam9 != null)
                {
                    lstAllAuto = _auxParam9.GetStatisticsAuxDataType(DataType.T_None);
                }

                foreach (Common.AuxDataType.type type in lstAllAuto)
                {
                    if (!lstUnitGroup.Contains(type))
                    {
                        lstUnitGroup.Add(type);
                    }
                }

                foreach (Common.AuxDataType.type type in lstUnitDiffType)
                {
                    string strTitle = AuxTitle(type, DataFlag.type.EN_NORMAL, 0, Common.Ndc.NdcDefine.NDC_DATA_TYPE.none);
                    Unit.type eType = Common.AuxDataType.UnitType(type);
                    if (eType != Unit.type.none && CustomReport.UnitInTable)
                    {
                        strTitle += GetTitleUnit(eType);
                    }
                    cell = _btsExcel.GetCellValue(strTitle);
                    UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                    _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                    // One list is created per difference column. Their order in the map must match
                    // the header order written here.
                    mapUnitGroup[type] = new List<double>();
                }
            }

            //export his ir
            List<Tuple<Curve.AxisType, string[], DfParam>> lstHisDfParam =
                new List<Tuple<Curve.AxisType, string[], DfParam>>();
            // lstHisDfParam stays an empty list for records that are not 9s.
            if ((_file != null) && _file.Is9s())
            {
                lstHisDfParam = _file.GetDfParam9s();
            }
            if (IsExport9sIR && _file.Is9s())
            {
                string strTitle = VarBuildIn.TypeName(VarBuildIn.Type.IR);
                if (lstHisDfParam != null)
                {
                    var vari = lstHisDfParam.Where(df => df.Item3.VarBuildInType == VarBuildIn.Type.IR).FirstOrDefault();
                    if (vari != null)
                    {
                        strTitle = vari.Item3.TypeName;
                        if (!string.IsNullOrWhiteSpace(vari.Item3.UnitText)
                            && CustomReport.UnitInTable
                            && CustomReport.UnitAppendTitle)
                        {
                            strTitle += "(" + vari.Item3.UnitText + ")";
                        }
                    }
                }

                cell = _btsExcel.GetCellValue(strTitle);
                UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }
            _btsExcel.AddRowTail(stream);

            //写数据
            float fRange = 1000;
            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // Only this workbook's slice of readings is written. For example, with 250000 rows, a
            // 100000 limit and index 2, the start is 200000 and the end is trimmed from 300000 to
            // 200000+50000.
            uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }

            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    // The loop stops at the step's last reading or at endIndex, whichever comes
                    // first, so steps past the slice write nothing. With workbook 1 and a 100000
                    // limit, readings 100001 to 200000 are written, and reading 100000 belongs to
                    // workbook 0.
                    for (uint i = step.StartSeqID; (i <= step.EndSeqID) && (i <= endIndex);
                        i++)
                    {
                        // Readings before this workbook's slice are skipped, but cycles and steps
                        // are still walked in order.
                        if (i <= startIndex)
                        {
                            continue;
                        }
                        // Seek(0, i) positions the record on main reading i. File calls below for
                        // this row read from that position until another Seek moves it.
                        _file.Seek(0, i);
                        // Readings that cannot be read produce no row.
                        if (!_file.IsOK())
                        {
                            continue;
                        }

                        // The range comes from the current reading's step. A zero range falls back
                        // to the channel's range.
                        fRange = _file.CurStepRangeF();
                        if (BTS.IsZero(fRange) && chl != null)
                        {
                            fRange = chl.ChgParalRange;
                        }
                        _btsExcel.AddRowHead(stream, ++row, 0);
                        col = 0;
                        foreach (Curve.AxisType type in _allDetailType)
                        {
                            Unit.UnitIndex u = _sysUnit.GetUnitIndex(Curve.UnitType(type, _rateType));
                            UInt32 styleIndex = GetStyle(u, fRange, col);

                            if (type == Curve.AxisType.T_StepTypee)
                            {
                                cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                                styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.str);
                            }
                            else if (type == Curve.AxisType.T_CapSegID)
                            {
                                // The capacity segment column is the file's step charge count at
                                // this reading.
                                cell = _btsExcel.GetCellValue(_file.StepChgCount());
                            }
                            else if (type == Curve.AxisType.T_CycleID)
                            {
                                cell = _btsExcel.GetCellValue(cycle.CycleID);
                            }
                            else if (type == Curve.AxisType.T_StepIndex)
                            {
                                cell = _btsExcel.GetCellValue(step.StepIndex);
                            }
                            else if (type == Curve.AxisType.T_AccumulatedCycleTime)
                            {
                                // Detail rows use the reading's own test time, so time grows
                                // within a step; carried time from earlier steps is added as on
                                // the step sheet.
                                double endTime = _file.TestTime();

                                if (!_sysDA.IsDisplaySignelStepTime)
                                    endTime += step.LastStepTotalTime;

                                if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                                {
                                    string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                                    cell = _btsExcel.GetCellValue(strTime);
                                    styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.Time);
                                }
                                else
                                {
                                    double dValue = SystemUnit.ToDisplayValue(endTime, u);
                                    cell = _btsExcel.GetCellValue(dValue);
                                    styleIndex = GetStyle(u, fRange, col, StyleType.Num);
                                }
                            }
                            else if (type == Curve.AxisType.T_ATime)
                            {

                                // The absolute time of this reading, written as date-time text.
                                string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Common.Unit.type.datetime);
                                cell = _btsExcel.GetCellValue(strValue);
                                styleIndex = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.DateTime);
                            }
                            else if (type == Curve.AxisType.T_Capacity)
                            {
                                // With accumulation on, charge and discharge steps add the
                                // capacity carried over from earlier steps. Other steps show their
                                // own value.
                                if (_sysDA.EnableCapAccumulation)
                                {
                                    double dValue = Curve.ToDisplayValue(_file, type, _sysUnit);
                                    if (StepType.IsCharge((StepType.type)_file.StepType()) || StepType.IsDisCharge((StepType.type)_file.StepType()))
                                    {
                                        dValue += _sysUnit.ToDisplayCap(step.LastStepCap);
                                    }

                                    cell = _btsExcel.GetCellValue(dValue);
                                }
                                else
                                {
                                    double dValue = Curve.ToDisplayValue(_file, type, _sysUnit);
                                    cell = _btsExcel.GetCellValue(dValue);
                                }
                            }
                            else
                            {
                                // Remaining columns are read from the current reading, with the
                                // NDAX config and step passed for conversions.
                                double dValue = Curve.ToDisplayValue(_file, type, _sysUnit, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
                                cell = _btsExcel.GetCellValue(dValue);
                            }
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, styleIndex);
                        }


                        // Merged aux values follow the main columns on the same row.
                        if (ExportAux && ExportMainAuxMerge)
                        {
                            foreach (KeyValuePair<Common.AuxDataType.type, List<double>> pr in mapUnitGroup)
                            {
                                // The grouped values are reset for every reading, so the
                                // differences use only this row.
                                pr.Value.Clear();
                            }

                            foreach (AuxDataTypeWithFlag type in listAuxDataType)
                            {
                                DataType dataType = AuxDataType.TypeToDataType(type.AuxDataTypee);
                                if (dataType != DataType.T_None)
                                {
                                    
                                    if (!(type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CAP ||
                                        type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_ENG ||
                                        type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CURTIME ||
                                        type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_CURTIMESTAMP ||
                                        type.AuxDataTypee == Common.AuxDataType.type.EN_AUX_POWER ||
                                        type.AuxDataTypee == Common.AuxDataType.type.EN_CYCLE_ID))
                                    {
                                        continue;
                                    }
                                    double dValue = 0;
                                    // Aux types from 60000 to 69999 are read through the 9s path
                                    // from the main record. All others are read by seeking their
                                    // own aux key.
                                    if ((int)type.AuxDataTypee > 60000 && (int)type.AuxDataTypee < 69999)
                                    {
                                        // The 9s branch seeks the main record again, since an
                                        // earlier aux read on this row may have moved the file to
                                        // another key.
                                        _file.Seek(0, i);
                                        if (!_file.IsOK())
                                        {
                                            // The column counter still advances on a failed read,
                                            // so later cells stay under their headers.
                                            col++;
                                            continue;
                                        }
                                        dValue = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(type.AuxDataTypee, (int)type.AuxKey));
                                    } else
                                    {
                                        // Other aux types seek their own aux key at the same
                                        // reading index before the value is read.
                                        _file.Seek(type.AuxKey, i);
                                        if (!_file.IsOK())
                                        {
                                            col++;
                                            continue;
                                        }
                                        dValue = Curve.GetAuxValue(_file, type.AuxDataTypee, type.NdcDataType);
                                    }
                                    Unit.type eType = Common.AuxDataType.UnitType(type.AuxDataTypee);
                                    Unit.UnitIndex u = _sysUnit.GetUnitIndex(eType);
                                    // Each aux value uses its own unit index together with the
                                    // reading's range.
                                    UInt32 styleIndex = GetStyle(u, fRange, col);
                                    if (u != Unit.UnitIndex.IndexNone)
                                    {
                                        dValue = SystemUnit.ToDisplayValue(dValue, u);
                                    }
                                    string strrato = _sysUnit.GetRadioStr(u, fRange);

                                    if (string.IsNullOrWhiteSpace(strrato) && u > Unit.UnitIndex.IndexNone)
                                    {
                                        int rato = Unit.GetRadio(u, fRange);
                                        string ratostr = rato.ToString();

                                    }

                                    // The converted display value is written, and the same value
                                    // is added to the difference group for its data type.
                                    cell = _btsExcel.GetCellValue(dValue);
                                    _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, styleIndex);

                                    // Each value is collected by data type to compute the
                                    // difference columns that follow.
                                    AddAuxDiffValue(mapUnitGroup, dataType, dValue);
                                } //dataType
                            } //foreach auxdata
                            {
                                // Differences from the 9s statistics take precedence. The value
                                // computed from the collected readings is used only when the
                                // statistics lack that type.
                                Dictionary<Common.AuxDataType.type, double> dic = GetAuxDiffValue9(lstUnitGroup, i);
                                foreach (KeyValuePair<Common.AuxDataType.type, List<double>> pr in mapUnitGroup)
                                {
                                    Common.Unit.type eType = Common.AuxDataType.UnitType(pr.Key);
                                    Unit.UnitIndex u = _sysUnit.GetUnitIndex(eType);
                                    double dvalue = 0;
                                    if (dic.ContainsKey(pr.Key))
                                    {
                                        dvalue = dic[pr.Key];
                                    }
                                    else
                                    {
                                        // Without a 9s statistic the difference is computed from
                                        // the values collected on this row.
                                        dvalue = GetAuxDiffValue(pr.Value);
                                    }
                                    cell = _btsExcel.GetCellValue(dvalue);
                                    UInt32 styleIndex = GetStyle(u, fRange, col);
                                    _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, styleIndex);
                                }
                            }
                        }

                        // The IR text defaults to 0 when no IR parameter exists or the reading at
                        // the parameter's AuxID cannot be read.
                        if (IsExport9sIR && _file.Is9s())
                        {
                            string strValue = "0";
                            if (lstHisDfParam != null)
                            {
                                var vari = lstHisDfParam.Where(df => df.Item3.VarBuildInType == VarBuildIn.Type.IR).FirstOrDefault();
                                if (vari != null)
                                {
                                    _file.Seek(vari.Item3.AuxID, i);
                                    if (_file.IsOK())
                                    {
                                        strValue = _file.GetDfParamValueStr(vari.Item1);
                                    }
                                }
                            }
                            // The IR text goes through GetConvertCellValue, and its cell keeps the
                            // style that call returns instead of a column style.
                            cell = _btsExcel.GetConvertCellValue(strValue);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, cell.s);
                        }
                        _btsExcel.AddRowTail(stream);

                        if (_currProgress != null)
                        {
                            // Progress is the position in this workbook's slice. For example,
                            // reading 200500 in a slice starting at 200000 reports 501 of the
                            // slice size plus 1.
                            _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                        }
                        if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        {
                            ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one aux sheet for data type t: four fixed columns, one column per listed aux
        /// channel of that type, then one difference column. Rows cover the current workbook's
        /// slice, one per readable reading, found by walking cycles and steps as the Detail sheet
        /// does.
        /// </summary>
        void OnWriteAux(CT_SheetData.EventWriteSheet e, DataType t)
        {
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            var stream = e.stream;
            List<AuxDataTypeWithFlag> listAuxDataType = GetAuxDataType(t);
            List<Common.AuxDataType.type> listDiff = new List<Common.AuxDataType.type>();
            // This data type's own difference column comes first, followed by any extra 9s
            // statistic types.
            Common.AuxDataType.type thisType = AuxDataType.DataTypeToAuxDiffType(t);
            listDiff.Add(thisType);

            List<Common.AuxDataType.type> lstAllAuto = new List<Common.AuxDataType.type>();
            if (_auxParam9 != null)
            {
                lstAllAuto = _auxParam9.GetStatisticsAuxDataType(t);
            }
            foreach (Common.AuxDataType.type type in lstAllAuto)
            {
                if (!listDiff.Contains(type))
                {
                    listDiff.Add(type);
                }
            }

            _btsExcel.AddRowHead(stream, row, 27);
            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_CycleIndex));
            UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_StepTypee));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);


            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_AccumulatedCycleTime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(Common.Resource.Resource.absTime);
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            // Every aux column on this sheet shares the unit of data type t, so one unit index
            // serves all value cells and the difference cell.
            Common.Unit.type unityType = Common.AuxDataType.UnitType(t);
            Unit.UnitIndex u = _sysUnit.GetUnitIndex(unityType);
            foreach (AuxDataTypeWithFlag aux in listAuxDataType)
            {
                // The same type filter as in CreateSheet keeps cells aligned with the column
                // widths.
                if (!(aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CAP ||
                    aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_ENG ||
                    aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CURTIME ||
                    aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_CURTIMESTAMP ||
                    aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_POWER ||
                    aux.AuxDataTypee == Common.AuxDataType.type.EN_CYCLE_ID))
                {
                    continue;
                }
                string strTitle = AuxTitle(aux);
                strTitle += GetTitleUnit(unityType);
                cell = _btsExcel.GetCellValue(strTitle);
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }

            // The difference header uses thisType's title with no unit appended.
            string strTitleAuto = AuxTitle(thisType, DataFlag.type.EN_NORMAL, 0, Common.Ndc.NdcDefine.NDC_DATA_TYPE.none);
            cell = _btsExcel.GetCellValue(strTitleAuto);
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            _btsExcel.AddRowTail(stream);

            //写数据
            uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            // Slice bounds are computed as in OnWriteDetail, so the Detail and aux sheets of a
            // workbook cover the same readings.
            uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }

            Channel chl = _testInfo.GetChl();
            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    for (uint i = step.StartSeqID; (i <= step.EndSeqID) && (i <= endIndex);
                        i++)
                    {
                        if (i <= startIndex)
                        {
                            continue;
                        }
                        _file.Seek(0, i);
                        if (!_file.IsOK())
                        {
                            continue;
                        }

                        // The range comes from this reading's step, falling back to the channel
                        // range when it is zero; on this sheet it affects only the styles.
                        float fRange = _file.CurStepRangeF();
                        if (BTS.IsZero(fRange) && chl != null)
                        {
                            fRange = chl.ChgParalRange;
                        }

                        _btsExcel.AddRowHead(stream, ++row, 0);
                        col = 0;
                        // The cycle index column is read from the file at this reading, not from
                        // the cycle list, and gets a plain number style.
                        double dValue = Curve.ToDisplayValue(_file, Curve.AxisType.T_CycleIndex, _sysUnit);
                        cell = _btsExcel.GetCellValue(dValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, fRange, col);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                        style = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.str);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        double endTime = _file.TestTime();
                        if (!_sysDA.IsDisplaySignelStepTime)
                            endTime += step.LastStepTotalTime;
                        // The time column's unit is the configured time unit, looked up on every
                        // row.
                        Unit.UnitIndex timeUnit = _sysUnit.GetUnitIndex(Unit.type.time);
                        if (timeUnit == Unit.UnitIndex.No8 || timeUnit == Unit.UnitIndex.No9)
                        {
                            string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                            cell = _btsExcel.GetCellValue(strTime);
                            style = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.Time);
                        }
                        else
                        {
                            double dValue1 = SystemUnit.ToDisplayValue(endTime, timeUnit);
                            cell = _btsExcel.GetCellValue(dValue1);
                            style = GetStyle(timeUnit, fRange, col, StyleType.Num);
                        }
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.datetime);
                        cell = _btsExcel.GetCellValue(strValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, fRange, col, StyleType.DateTime);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        // listData collects this row's displayed aux values. Values whose read
                        // failed are not added, so they do not enter the spread.
                        var listData = new List<double>();
                        foreach (AuxDataTypeWithFlag aux in listAuxDataType)
                        {
                            if (!(aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CAP ||
                            aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_ENG ||
                            aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_MAIN_CURTIME ||
                            aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_CURTIMESTAMP ||
                            aux.AuxDataTypee == Common.AuxDataType.type.EN_AUX_POWER ||
                            aux.AuxDataTypee == Common.AuxDataType.type.EN_CYCLE_ID))
                            {
                                continue;
                            }
                            double dValue1 = 0;
                            if ((int)aux.AuxDataTypee > 60000 && (int)aux.AuxDataTypee < 69999)
                            {
                                // 9s aux types seek the main record again before reading, since an
                                // earlier channel may have moved the file.
                                _file.Seek(0, i);
                                if (!_file.IsOK())
                                {
                                    col++;
                                    continue;
                                }
                                dValue1 = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(aux.AuxDataTypee, (int)aux.AuxKey));
                            } else
                            {
                                _file.Seek(aux.AuxKey, i);
                                if (!_file.IsOK())
                                {
                                    col++;
                                    continue;
                                }
                                dValue1 = Curve.GetAuxValue(_file, aux.AuxDataTypee, aux.NdcDataType);
                            }
                            // All values use unit index u, which comes from the sheet's data type
                            // rather than from each channel.
                            style = GetStyle(u, fRange, col, StyleType.Num);
                            if (u != Unit.UnitIndex.IndexNone)
                                dValue1 = SystemUnit.ToDisplayValue(dValue1, u);
                            listData.Add(dValue1);

                            cell = _btsExcel.GetCellValue(dValue1);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                        }                                       //foreach

                        {
                            Dictionary<Common.AuxDataType.type, double> dic = GetAuxDiffValue9(listDiff, i);

                            style = GetStyle(u, fRange, col, StyleType.Num);
                            // A 9s statistic is used when present. Otherwise the value is the
                            // spread between the readings, for example 3.25 - 3.19 = 0.06 for
                            // 3.21, 3.25 and 3.19.
                            if (dic.ContainsKey(thisType))
                            {
                                double dvalue = dic[thisType];
                                cell = _btsExcel.GetCellValue(dvalue);
                                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                            }
                            else if (listData.Count > 1)
                            {
                                double dmax = listData[0];
                                double dmin = listData[0];
                                foreach (double d in listData)
                                {
                                    if (d > dmax)
                                    {
                                        dmax = d;
                                    }
                                    if (d < dmin)
                                    {
                                        dmin = d;
                                    }
                                }
                                double dcha = dmax - dmin;

                                cell = _btsExcel.GetCellValue(dcha);
                                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                            }
                            else
                            {
                                // With fewer than two values and no statistic, the difference cell
                                // is written as 0.
                                cell = _btsExcel.GetCellValue(0d);
                                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                            }

                            // The row is closed, progress reported and memory flushed inside this
                            // block, once per reading.
                            _btsExcel.AddRowTail(stream);

                            if (_currProgress != null)
                            {
                                _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                            }
                            if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                            {
                                ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the DBC sheet for the current slice: four fixed columns, then one per DBC signal
        /// in GetAllDbc order. Signal values get the right-aligned text style rather than a unit
        /// style.
        /// </summary>
        void OnWriteDbc(CT_SheetData.EventWriteSheet e)
        {
            // Without DBC data the sheet gets no rows, not even a header.
            if (!(_file is NdcFile))
            {
                return;
            }
            NdcFile ndcFile = _file as NdcFile;
            if (Grouping.GetAllDbcReadCount(ndcFile.ListDbc) <= 0)
            {
                return;
            }

            var stream = e.stream;
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            _btsExcel.AddRowHead(stream, row, 27);
            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_CycleIndex));
            UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_StepTypee));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_AccumulatedCycleTime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_ATime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            // The same signal list drives the header here and each row below, so every row has one
            // cell per header cell.
            List<Tuple<Curve.AxisType, string[], DBCSignal>> lst = ((NdcFile)(_file)).GetAllDbc();
            foreach (Tuple<Curve.AxisType, string[], DBCSignal> attri in lst)
            {
                string name = attri.Item3.strName;
                if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                {
                    name = name + "(" + attri.Item3.Unit + ")";
                }
                cell = _btsExcel.GetCellValue(name);
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }
            _btsExcel.AddRowTail(stream);

            //写数据
            uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }
            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    for (uint i = step.StartSeqID; (i <= step.EndSeqID) && (i <= endIndex);
                        i++)
                    {
                        if (i < startIndex)
                        {
                            continue;
                        }
                        _file.Seek(0, i);
                        if (!_file.IsOK())
                        {
                            continue;
                        }

                        _btsExcel.AddRowHead(stream, ++row, 0);
                        col = 0;
                        double dValue = Curve.ToDisplayValue(_file, Curve.AxisType.T_CycleIndex, _sysUnit);
                        cell = _btsExcel.GetCellValue(dValue);
                        // These sheets use a fixed range of 1000 instead of a per-reading range.
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.str);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        double endTime = _file.TestTime();
                        if (!_sysDA.IsDisplaySignelStepTime)
                            endTime += step.LastStepTotalTime;

                        Unit.UnitIndex u = _sysUnit.GetUnitIndex(Unit.type.time);
                        if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                        {
                            string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                            cell = _btsExcel.GetCellValue(strTime);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.Time);
                        }
                        else
                        {
                            double dValue2 = SystemUnit.ToDisplayValue(endTime, u);
                            cell = _btsExcel.GetCellValue(dValue2);
                            style = GetStyle(u, 1000, col);
                        }
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.datetime);
                        cell = _btsExcel.GetCellValue(strValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.DateTime);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        foreach (Tuple<Curve.AxisType, string[], DBCSignal> attri in lst)
                        {
                            // Each signal is read after seeking its own DBC key at the same
                            // reading.
                            _file.Seek(AuxKey.GetDBCKey((int)attri.Item3.AuxID), i);
                            // The value is read from the position the Seek just set.
                            double dValue1 = ndcFile.DbcValue(attri.Item3);
                            cell = _btsExcel.GetCellValue(dValue1);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.strRight);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                        }                                       //foreach

                        _btsExcel.AddRowTail(stream);

                        if (_currProgress != null)
                        {
                            _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                        }
                        if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        {
                            ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes SMBUS registers for the current slice in the same layout as the DBC sheet, with
        /// one column per register from GetAllSmbus.
        /// </summary>
        void OnWriteSmbus(CT_SheetData.EventWriteSheet e)
        {
            // Errors are logged and stop this sheet only, leaving the rows written so far.
            try
            {
                if (!(_file is NdcFile))
                {
                    return;
                }
                NdcFile ndcFile = _file as NdcFile;
                // Without an SMBUS block nothing is written, not even a header.
                if (ndcFile.Smbus == null)
                {
                    return;
                }

                var stream = e.stream;
                CT_Cell cell = new CT_Cell();
                int row = 0;
                int col = 0;
                _btsExcel.AddRowHead(stream, row, 27);
                cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_CycleIndex));
                UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_StepTypee));
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_AccumulatedCycleTime));
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_ATime));
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                List<Tuple<Curve.AxisType, string[], BitRegister>> lst = ndcFile.GetAllSmbus();
                foreach (Tuple<Curve.AxisType, string[], BitRegister> attri in lst)
                {
                    string name = attri.Item3.Name;
                    if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                    {
                        name = name + "(" + attri.Item3.Unit + ")";
                    }
                    cell = _btsExcel.GetCellValue(name);
                    style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                    _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                }
                _btsExcel.AddRowTail(stream);

                //写数据
                uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
                uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
                if (endIndex > _file.DataCount(0, 0))
                {
                    endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
                }
                foreach (Curve.CycleParam cycle in _listCycle)
                {
                    foreach (Curve.StepParam step in cycle.ListStep)
                    {
                        for (uint i = step.StartSeqID;
                            (i <= step.EndSeqID) && (i <= endIndex); i++)
                        {
                            if (i < startIndex)
                            {
                                continue;
                            }
                            _file.Seek(0, i);
                            if (!_file.IsOK())
                            {
                                continue;
                            }

                            _btsExcel.AddRowHead(stream, ++row, 0);
                            col = 0;
                            double dValue = Curve.ToDisplayValue(_file, Curve.AxisType.T_CycleIndex, _sysUnit);
                            cell = _btsExcel.GetCellValue(dValue);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                            cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                            style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.str);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                            double endTime = _file.TestTime();
                            if (!_sysDA.IsDisplaySignelStepTime)
                                endTime += step.LastStepTotalTime;

                            Unit.UnitIndex u = _sysUnit.GetUnitIndex(Unit.type.time);
                            if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                            {
                                string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                                cell = _btsExcel.GetCellValue(strTime);
                                style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.Time);
                            }
                            else
                            {
                                double dValue2 = SystemUnit.ToDisplayValue(endTime, u);
                                cell = _btsExcel.GetCellValue(dValue2);
                                style = GetStyle(u, 1000, col);
                            }
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                            string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.datetime);
                            cell = _btsExcel.GetCellValue(strValue);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.DateTime);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                            foreach (Tuple<Curve.AxisType, string[], BitRegister> attri in lst)
                            {
                                // Each register is located with AuxKey.GetDBCKey on its AuxID at
                                // the same reading before its value is read.
                                _file.Seek(AuxKey.GetDBCKey((int)attri.Item3.AuxID), i);
                                double dValue1 = ndcFile.SmbusValue(attri.Item3);
                                cell = _btsExcel.GetCellValue(dValue1);
                                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.strRight);
                                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                            } //foreach

                            _btsExcel.AddRowTail(stream);

                            if (_currProgress != null)
                            {
                                _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                            }
                            if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                            {
                                ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Errors from this sheet are only logged; _errCode is not set here, and the outer
                // handler never sees them.
                Common.LogFile.LogErr(ee.ToString());
            }
        }

        /// <summary>
        /// Writes custom variables for the current slice in the same layout as the DBC sheet, one
        /// column per variable from GetAllCustomVar. Without custom groups the sheet stays empty.
        /// </summary>
        void OnWriteCustomVar(CT_SheetData.EventWriteSheet e)
        {
            if (!(_file is NdcFile))
            {
                return;
            }
            NdcFile ndcFile = _file as NdcFile;
            if (ndcFile.CusVarGroup == null || ndcFile.CusVarGroup.ListCusGroup.Count <= 0)
            {
                return;
            }

            var stream = e.stream;
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            _btsExcel.AddRowHead(stream, row, 27);
            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_CycleIndex));
            UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_StepTypee));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_AccumulatedCycleTime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_ATime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            List<Tuple<Curve.AxisType, string[], CustomVar>> lst = ndcFile.GetAllCustomVar();
            foreach (Tuple<Curve.AxisType, string[], CustomVar> attri in lst)
            {
                string name = attri.Item3.Name;
                if (!string.IsNullOrWhiteSpace(attri.Item3.Unit))
                {
                    name = name + "(" + attri.Item3.Unit + ")";
                }
                cell = _btsExcel.GetCellValue(name);
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }
            _btsExcel.AddRowTail(stream);

            //写数据
            uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }
            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    for (uint i = step.StartSeqID; (i <= step.EndSeqID) && (i <= endIndex);
                        i++)
                    {
                        if (i < startIndex)
                        {
                            continue;
                        }
                        _file.Seek(0, i);
                        if (!_file.IsOK())
                        {
                            continue;
                        }

                        _btsExcel.AddRowHead(stream, ++row, 0);
                        col = 0;
                        double dValue = Curve.ToDisplayValue(_file, Curve.AxisType.T_CycleIndex, _sysUnit);
                        cell = _btsExcel.GetCellValue(dValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.str);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        double endTime = _file.TestTime();
                        if (!_sysDA.IsDisplaySignelStepTime)
                            endTime += step.LastStepTotalTime;

                        Unit.UnitIndex u = _sysUnit.GetUnitIndex(Unit.type.time);
                        if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                        {
                            string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                            cell = _btsExcel.GetCellValue(strTime);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.Time);
                        }
                        else
                        {
                            double dValue2 = SystemUnit.ToDisplayValue(endTime, u);
                            cell = _btsExcel.GetCellValue(dValue2);
                            style = GetStyle(u, 1000, col);
                        }
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.datetime);
                        cell = _btsExcel.GetCellValue(strValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.DateTime);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        foreach (Tuple<Curve.AxisType, string[], CustomVar> attri in lst)
                        {
                            // Each variable is located with AuxKey.GetDBCKey on its AuxID at the
                            // same reading before its value is read.
                            _file.Seek(AuxKey.GetDBCKey((int)attri.Item3.AuxID), i);
                            double dValue1 = ndcFile.CustomVarValue(attri.Item3);
                            cell = _btsExcel.GetCellValue(dValue1);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.strRight);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                        }                                       //foreach

                        _btsExcel.AddRowTail(stream);

                        if (_currProgress != null)
                        {
                            _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                        }
                        if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        {
                            ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                        }
                    } //for
                } //foreach
            }
        }


        /// <summary>
        /// Writes the 9s parameter sheet for the current slice in the same four-column layout, one
        /// column per parameter. Records that are not 9s or have no parameters leave the sheet
        /// empty.
        /// </summary>
        void OnWriteDfParam9(CT_SheetData.EventWriteSheet e)
        {
            if ((_file == null) || !_file.Is9s())
            {
                return;
            }

            List<Tuple<Curve.AxisType, string[], DfParam>> lst = _file.GetDfParam9s();
            if (lst == null || lst.Count <= 0)
            {
                return;
            }

            var stream = e.stream;
            CT_Cell cell = new CT_Cell();
            int row = 0;
            int col = 0;
            _btsExcel.AddRowHead(stream, row, 27);
            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_CycleIndex));
            UInt32 style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_StepTypee));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_AccumulatedCycleTime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            cell = _btsExcel.GetCellValue(GetTitle(Curve.AxisType.T_ATime));
            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

            foreach (Tuple<Curve.AxisType, string[], DfParam> attri in lst)
            {
                string name = attri.Item3.TypeName;
                if (!string.IsNullOrWhiteSpace(attri.Item3.UnitText))
                {
                    name = name + "(" + attri.Item3.UnitText + ")";
                }
                cell = _btsExcel.GetCellValue(name);
                style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.Title);
                _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
            }
            _btsExcel.AddRowTail(stream);

            //写数据
            uint startIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            uint endIndex = startIndex + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = startIndex + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }
            foreach (Curve.CycleParam cycle in _listCycle)
            {
                foreach (Curve.StepParam step in cycle.ListStep)
                {
                    for (uint i = step.StartSeqID;
                        (i <= step.EndSeqID) && (i <= endIndex);
                        i++)
                    {
                        if (i < startIndex)
                        {
                            continue;
                        }
                        _file.Seek(0, i);
                        if (!_file.IsOK())
                        {
                            continue;
                        }

                        _btsExcel.AddRowHead(stream, ++row, 0);
                        col = 0;
                        double dValue = Curve.ToDisplayValue(_file, Curve.AxisType.T_CycleIndex, _sysUnit);
                        cell = _btsExcel.GetCellValue(dValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        cell = _btsExcel.GetCellValue(StepType.Text(step.StepTypee));
                        style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.str);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        double endTime = _file.TestTime();
                        if (!_sysDA.IsDisplaySignelStepTime)
                            endTime += step.LastStepTotalTime;

                        Unit.UnitIndex u = _sysUnit.GetUnitIndex(Unit.type.time);
                        if (u == Unit.UnitIndex.No8 || u == Unit.UnitIndex.No9)
                        {
                            string strTime = ToDisplayValueStr(endTime, Unit.UnitIndex.No9, 0);
                            cell = _btsExcel.GetCellValue(strTime);
                            style = GetStyle(Unit.UnitIndex.IndexNone, 1000, col, StyleType.Time);
                        }
                        else
                        {
                            double dValue2 = SystemUnit.ToDisplayValue(endTime, u);
                            cell = _btsExcel.GetCellValue(dValue2);
                            style = GetStyle(u, 1000, col);
                        }
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        string strValue = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.datetime);
                        cell = _btsExcel.GetCellValue(strValue);
                        style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.DateTime);
                        _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);

                        foreach (Tuple<Curve.AxisType, string[], DfParam> attri in lst)
                        {
                            // The cursor is moved back to the main record before each parameter is
                            // read.
                            _file.Seek(0, i);
                            // The parameter is read as text for its axis type and turned into a
                            // cell by GetConvertCellValue; the right-aligned text style replaces
                            // the cell's own style.
                            cell = _btsExcel.GetConvertCellValue(this._file.GetDfParamValueStr(attri.Item1));
                            style = GetStyle(Unit.UnitIndex.IndexNone, 0, col, StyleType.strRight);
                            _btsExcel.AddCell(stream, row, col++, cell.v, cell.t, style);
                        }                                           //foreach

                        _btsExcel.AddRowTail(stream);

                        if (_currProgress != null)
                        {
                            _currProgress.UpdateProgress(i - startIndex + 1, endIndex - startIndex + 1);
                        }
                        if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        {
                            ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No8 and No9 are formatted here as h:mm or h:mm:ss text, with milliseconds for No9. Other
        /// units go to SystemUnit.
        /// </summary>
        string ToDisplayValueStr(double dValue, Unit.UnitIndex u, float fCurrRange, bool bTrim = true)
        {
            // Both time units become text with seconds shown; fCurrRange and bTrim matter only for
            // the other units.
            if (u == Unit.UnitIndex.No8)
            {
                return SetTimeDispaly(dValue, false, true);
            }
            if (u == Unit.UnitIndex.No9)
            {
                return SetTimeDispaly(dValue, true, true);
            }
            return SystemUnit.ToDisplayValueStr(dValue, u, fCurrRange, bTrim);
        }
        /// <summary>
        /// bShowMs takes precedence over bShowS. With both false only hours and minutes remain, so
        /// 3723456 ms gives 1:02.
        /// </summary>
        string SetTimeDispaly(double timeValue, bool bShowMs = true, bool bShowS = true)
        {
            // The input is milliseconds. For example, 3723456 becomes "1:02:03.456". Hours are not
            // wrapped at 24.
            long ms = (long)timeValue;//转换成毫秒  
            // The conversion to long has already dropped any fraction of a millisecond, and the
            // remainder 0 to 999 fits in a ushort.
            ushort milli = (ushort)(ms % 1000);//得到秒、毫秒  
            long second = ms / 1000;
            // Seconds and minutes are reduced modulo 60, so each fits in a byte.
            byte sec = (byte)(second % 60);
            long minute = second / 60;
            byte min = (byte)(minute % 60);
            long hour = minute / 60;

            if (bShowMs)
            {
                // Hours get no padding, minutes and seconds two digits and milliseconds three, so
                // 45296789 ms becomes 12:34:56.789.
                string outString = hour.ToString("D") + ":" +
                                 min.ToString("D2") + ":" +
                                 sec.ToString("D2") + "." +
                                 milli.ToString("D3");
                return outString;
            } else if (bShowS)
            {
                string outString = hour.ToString("D") + ":" +
                                 min.ToString("D2") + ":" +
                                 sec.ToString("D2"); 
                return outString;
            } else
            {
                string outString = hour.ToString("D") + ":" +
                min.ToString("D2"); 
                return outString;
            }

        }
    }
}
