/*
 * Builds the worksheets of a custom report workbook: it names each sheet, sizes its columns,
 * freezes its header rows, merges header cells and, for virtual sheets, hooks the callback that
 * later fills the sheet body. CreateSheet picks the name from the CustomSheet value and the data
 * present in _file, then lays out column widths left to right with a running column index. The
 * SetSheet*ColWidth helpers continue that same index by ref, so the columns they add follow
 * whatever the caller has already sized. SheetData_OnWriteSheet casts the sheet index back to
 * CustomSheet, sets the file's temp-buffer flag and a progress slice, dispatches to the matching
 * writer and records the first error message.
 */
namespace BTSDALib.Export
{
    using System;
    using System.Collections.Generic;
    using ICSharpCode.SharpZipLib.Zip;

    using NPOI.SS.Formula.Functions;
    using NPOI.SS.UserModel;
    using NPOI.XSSF.UserModel;

    using CommonCtrl;

    using Common;
    using static Common.SystemDA;
    using StartMode = Common.SystemSet.StartMode;
    using DataType = Common.AuxDataType.DataType;
    using type = Common.AuxDataType.type;
    using Common.Nda;
    using static Common.Unit;
    using static Common.AuxDataType;
    using static Common.Nda.Curve;

    using NPOI.OpenXmlFormats.Spreadsheet;
    using CT_SheetData = NPOIStream.CT_SheetData;
    using static NPOIStream.CT_SheetData;
    using System.Windows.Forms;
    using static BTSDALib.Export.ReportBase;
    using NPOI.SS.Util;
    using NPOI.HSSF.Util;
    using Common.Ndc;
    using static Common.Grouping;
    using static Common.CustomVar;

    /// <summary>
    /// 自定义报表表格
    /// </summary>
    public partial class ExportCustomExcel : ExportCustomBase
    {
        /// <summary>
        /// 创建表头
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="tSheet"></param>
        /// <returns></returns>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook, CustomSheet tSheet, bool bVirtual = true)
        {
            // Fallback name built from the enum's numeric value; the DBC, SMBus, custom variable
            // and DF parameter sheets keep it when the file has no data of that kind.
            string sheetName = "sheet" + (int)tSheet;
            // Every value from Aux up to but not including Smbus stands for one aux data type; the
            // offset from Aux is that type's numeric value, e.g. Aux + 3 maps to DataType 3.
            if (tSheet >= CustomSheet.Aux && tSheet < CustomSheet.Smbus)
            {
                var auxDataTypee = (DataType)((int)tSheet - (int)(CustomSheet.Aux));
                sheetName = CustomReport.AuxTableName + AuxDataType.Text(auxDataTypee);
            }
            else if (tSheet == CustomSheet.Dbc)
            {
                // The DBC sheet gets its aux-style name only for an NdcFile with at least one DBC
                // read; otherwise the "sheet" + number fallback stays.
                if (_file is NdcFile && ((NdcFile)_file).ListDbc.GetAllDbcReadCount() > 0)
                {
                    sheetName = CustomReport.AuxTableName + AuxDataType.Text(DataType.Dbc);
                }
            }
            else if (tSheet == CustomSheet.Smbus)
            {
                // Smbus may be null on an NdcFile, so it is checked before its read count is
                // queried.
                if ((_file is NdcFile) && ((NdcFile)_file).Smbus != null && ((NdcFile)_file).Smbus.GetReadCount() > 0)
                {
                    sheetName = CustomReport.AuxTableName + AuxDataType.Text(DataType.Smbus);
                }
            }
            else if (tSheet == CustomSheet.CustomVar)
            {
                if ((_file is NdcFile) && ((NdcFile)_file).CusVarGroup != null && ((NdcFile)_file).CusVarGroup.ListCusGroup.Count > 0)
                {
                    sheetName = CustomReport.AuxTableName + AuxDataType.Text(DataType.CustomVar);
                }
            }
            else if (tSheet == CustomSheet.DfSource)
            {
                // DF parameter sheets exist only for files where Is9s() is true and GetDfParam9s
                // returns a non-empty collection.
                if (_file != null && _file.Is9s())
                {
                    var collection = _file.GetDfParam9s();
                    if (collection != null && collection.Count > 0)
                    {
                        sheetName = CustomReport.AuxTableName + AuxDataType.Text(DataType.DfParam);
                    }
                }
            }
            else
            {
                // Any value not listed here (for example ChlInfo only appears above) keeps the
                // name already assigned; ChlInfo is listed and uses ChlInfoTableName.
                switch (tSheet)
                {
                    case CustomSheet.Unit:
                        sheetName = CustomReport.UnitTableName;
                        break;
                    case CustomSheet.ChlInfo:
                        sheetName = CustomReport.ChlInfoTableName;
                        break;
                    case CustomSheet.Cycle:
                        sheetName = CustomReport.CycleTableName;
                        break;
                    case CustomSheet.Step:
                        sheetName = CustomReport.StepTableName;
                        break;
                    case CustomSheet.Record:
                        sheetName = CustomReport.RecordTableName;
                        break;
                    case CustomSheet.Curve:
                        sheetName = CustomReport.CurveTableName;
                        break;
                    case CustomSheet.Log:
                        sheetName = CustomReport.LogTableName;
                        break;
                    case CustomSheet.Msg:
                        sheetName = CustomReport.FreeTableName;
                        break;
                }
            }
            // The integer value of tSheet is passed along with the sheet; SheetData_OnWriteSheet
            // casts e.SheetIndex back to CustomSheet to pick the writer, so that value is what
            // identifies the sheet later.
            var curSheet = _btsExcel.CreateSheet(workbook, sheetName, (int)tSheet, bVirtual);
            // Running column index shared by every branch below and by the SetSheet*ColWidth
            // helpers; each sized column advances it by one.
            var nColIndex = 0;
            if (tSheet >= CustomSheet.Aux && tSheet < CustomSheet.Smbus)
            {//Aux
                // Aux sheets start with a channel id column and a date-time column before the aux
                // value columns.
                _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.ChlId));
                _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.DateTime));
                var auxDataTypee = (DataType)((int)tSheet - (int)(CustomSheet.Aux));
                var listAuxDataTypeWithFlag = this.GetAuxDataType(auxDataTypee);

                // One column per aux channel of this data type, as returned by GetAuxDataType.
                foreach (AuxDataTypeWithFlag auxDataTypeWithFlag in listAuxDataTypeWithFlag)
                {
                    _btsExcel.SetColWidth(curSheet, nColIndex++, GetDataWidth(auxDataTypeWithFlag.AuxDataTypee));
                }

                // Custom items and custom D items of the same data type add further columns after
                // the aux channels, in list order.
                foreach (DataFlag.CustomItem dataTypeItem in _listCustomItem)
                {
                    DataType dt = DataFlag.ToDataType(dataTypeItem.T);
                    if (dt == auxDataTypee)
                    {
                        _btsExcel.SetColWidth(curSheet, nColIndex++, GetDataWidth(dt));
                    }
                }
                foreach (DataFlag.CustomDItem dataTypeItem in _listCustomDItem)
                {
                    DataType dt = DataFlag.ToDataType(dataTypeItem.T);
                    if (dt == auxDataTypee)
                    {
                        _btsExcel.SetColWidth(curSheet, nColIndex++, GetDataWidth(dt));
                    }
                }

                //统计列。
                List<type> listMaxMinAvgDiffType = new List<type>();
                // Statistics columns start with the single max/min/diff type derived from the data
                // type, unless that is NONE.
                var maxMinDiffType = AuxDataType.DataTypeToAuxDiffType(auxDataTypee);
                if (maxMinDiffType != type.NONE)
                {
                    listMaxMinAvgDiffType.Add(maxMinDiffType);
                }
                List<type> listMaxMinAvgDiffType9 = new List<type>();

                if (_auxParam9 != null)
                {
                    // When _auxParam9 is set, its statistics types for this data type are merged
                    // in, skipping any already present, so each type gets at most one column.
                    listMaxMinAvgDiffType9 = _auxParam9.GetStatisticsAuxDataType(auxDataTypee);
                }
                foreach (type tempDiffType in listMaxMinAvgDiffType9)
                {
                    if (!listMaxMinAvgDiffType.Contains(tempDiffType))
                    {
                        listMaxMinAvgDiffType.Add(tempDiffType);
                    }
                }
                foreach (var diffType in listMaxMinAvgDiffType)
                {
                    // NONE may still arrive from the _auxParam9 list, so it is filtered here as
                    // well.
                    if (diffType == type.NONE)
                    {
                        continue;
                    }

                    var diffTypeStr = AuxDataType.Text(diffType, 0);

                    // Width is the larger of the configured data width and the title length plus
                    // one; e.g. a data width of 10 and a title of length 14 gives 15.
                    int nUnicodeLength = Math.Max(GetDataWidth(diffType), diffTypeStr.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                }
                // When units sit in their own row under the titles (UnitInTable without
                // UnitAppendTitle) the header is one row taller, so two rows past AuxDataStartRow
                // are frozen and both header rows are merged from column 3 to the last column.
                if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                {
                    curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 2);
                    // Merging only happens when more than three columns were sized; with three or
                    // fewer there is nothing past column 3 to merge into.
                    if (nColIndex > 3)
                    {
                        _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                        _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow + 1, CustomReport.AuxDataStartRow + 1, 3, nColIndex);
                    }
                }
                else
                {
                    // Units appended to titles or not shown: one header row, so only
                    // AuxDataStartRow itself is merged and frozen.
                    curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 1);
                    if (nColIndex > 3)
                        _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                }
            }
            else if (tSheet == CustomSheet.Unit)
            {
                // The unit sheet gets a fixed width of 12 on its first nine columns.
                for (int i = 0; i < 9; i++)
                {
                    _btsExcel.SetColWidth(curSheet, i, 12);
                }
            }
            else if (tSheet == CustomSheet.Cycle)
            {
                // Cycle columns follow the order of ListCycleDisplay; an aux-based display type
                // expands into one column per aux channel whose unit type matches it.
                foreach (var dataType in CustomReport.ListCycleDisplay)
                {
                    if (Curve.IsAuxData(dataType))
                    {
                        var unitType = Curve.UnitType(dataType, _rateType);
                        foreach (var auxDataTypeWithFlag in this._listAuxDataType)
                        {
                            var auxDataUnitType = AuxDataType.UnitType(auxDataTypeWithFlag.AuxDataTypee);

                            // In V0131 start mode the three cycle voltage types carry an
                            // over-discharge companion column that is placed directly after each
                            // matching aux channel column instead of in its own list position.
                            if (_startMode == StartMode.V0131)
                            {
                                if (dataType == AxisType.VoltageBeforeCycle || dataType == AxisType.VoltageBeforeCycleGap || dataType == AxisType.VoltageAfterCycleCCEnd)
                                {
                                    // The parent column is only added for aux channels whose unit
                                    // matches; the companion check below also requires the match.
                                    if (unitType == auxDataUnitType)
                                    {
                                        string title = GetTitle(dataType, auxDataTypeWithFlag, CustomReport.DicCycleDisplayTitle);
                                        int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                                        _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                                    }
                                    AxisType nextType = AxisType.NONE;
                                    if (dataType == AxisType.VoltageBeforeCycle)
                                    {
                                        //过放流加进来。
                                        nextType = AxisType.VoltageBeforeCycleOverDischargeAdd;
                                    }
                                    else if (dataType == AxisType.VoltageBeforeCycleGap)
                                    {
                                        //过放流加进来。
                                        nextType = AxisType.VoltageBeforeCycleGapOverDischargeAdd;
                                    }
                                    else if (dataType == AxisType.VoltageAfterCycleCCEnd)
                                    {
                                        nextType = AxisType.VoltageAfterCycleCCEndOverDischargeAdd;
                                    }
                                    // The companion column is emitted only when the companion type
                                    // is itself selected in ListCycleDisplay.
                                    if (nextType != AxisType.NONE && CustomReport.ListCycleDisplay.Contains(nextType) && unitType == auxDataUnitType)
                                    {
                                        string title = GetTitle(nextType, auxDataTypeWithFlag, CustomReport.DicCycleDisplayTitle);
                                        int nUnicodeLength = Math.Max(GetDataWidth(nextType), title.GetUnicodeLength() + 1);
                                        _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                                    }
                                }
                                else
                                {
                                    // A companion type that appears in the list is skipped when
                                    // its parent is also listed, because the parent's pass has
                                    // already sized its columns; without these checks the
                                    // companion columns would be counted twice and every later
                                    // width would land one column off.
                                    if (dataType == AxisType.VoltageBeforeCycleOverDischargeAdd && CustomReport.ListCycleDisplay.Contains(AxisType.VoltageBeforeCycle) && unitType == auxDataUnitType)
                                    {
                                        continue;
                                    }
                                    if (dataType == AxisType.VoltageBeforeCycleGapOverDischargeAdd && CustomReport.ListCycleDisplay.Contains(AxisType.VoltageBeforeCycleGap) && unitType == auxDataUnitType)
                                    {
                                        continue;
                                    }
                                    if (dataType == AxisType.VoltageAfterCycleCCEndOverDischargeAdd && CustomReport.ListCycleDisplay.Contains(AxisType.VoltageAfterCycleCCEnd) && unitType == auxDataUnitType)
                                    {
                                        continue;
                                    }
                                    // Other aux-based types in V0131 mode take a column only for
                                    // aux channels with the same unit type.
                                    if (unitType != auxDataUnitType)
                                    {
                                        continue;
                                    }
                                    string title = GetTitle(dataType, auxDataTypeWithFlag, CustomReport.DicCycleDisplayTitle);
                                    int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                                    _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                                }
                            }
                            else if (unitType == auxDataUnitType)
                            {
                                string title = GetTitle(dataType, auxDataTypeWithFlag, CustomReport.DicCycleDisplayTitle);
                                int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                                _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                            }
                        }
                    }
                    else
                    {
                        // Non-aux types get a single column sized from the larger of data width
                        // and title length plus one.
                        string title = GetTitle(dataType, CustomReport.DicCycleDisplayTitle);
                        int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                    }
                }
                // No pane is frozen when CycleDataStartRow exceeds 10; otherwise the rows above
                // the data are frozen, plus one more when units are on their own row.
                if (CustomReport.CycleDataStartRow <= 10)
                {
                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        curSheet.CreateFreezePane(0, CustomReport.CycleDataStartRow + 1);
                    }
                    else
                    {
                        curSheet.CreateFreezePane(0, CustomReport.CycleDataStartRow);
                    }
                }
            }
            else if (tSheet == CustomSheet.Step)
            {
                // Step columns follow ListStepDisplay with the same expansion as the cycle sheet
                // but without the V0131 companion handling.
                foreach (var dataType in CustomReport.ListStepDisplay)
                {
                    if (Curve.IsAuxData(dataType))
                    {
                        var unitType = Curve.UnitType(dataType, _rateType);
                        foreach (var auxDataTypeWithFlag in this._listAuxDataType)
                        {
                            var auxDataUnitType = AuxDataType.UnitType(auxDataTypeWithFlag.AuxDataTypee);
                            if (unitType != auxDataUnitType)
                            {
                                continue;
                            }
                            string title = GetTitle(dataType, auxDataTypeWithFlag, CustomReport.DicStepDisplayTitle);
                            int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                        }
                    }
                    else
                    {
                        string title = GetTitle(dataType, CustomReport.DicStepDisplayTitle);
                        int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                        _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                    }
                }
                // Same freeze rule as the cycle sheet, keyed on StepDataStartRow.
                if (CustomReport.StepDataStartRow <= 10)
                {
                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        curSheet.CreateFreezePane(0, CustomReport.StepDataStartRow + 1);
                    }
                    else
                    {
                        curSheet.CreateFreezePane(0, CustomReport.StepDataStartRow);
                    }
                }
            }
            else if (tSheet == CustomSheet.Log)
            {
                // The log sheet only widens columns 2 and 4 and freezes its first row; other
                // columns keep the default width.
                _btsExcel.SetColWidth(curSheet, 2, 20);
                _btsExcel.SetColWidth(curSheet, 4, 100);
                curSheet.CreateFreezePane(0, 1);
            }
            else if (tSheet == CustomSheet.Record)
            {
                //AuxData中的二次集，集成到明细数据中了。
                foreach (var dataType in CustomReport.ListDetailDisplay)
                {
                    // In V0131 mode PointType and CopyType are replaced by one column per aux
                    // channel whose data type is Point or Copy; in other modes they fall through
                    // and get a single column like any other type.
                    if (dataType == AxisType.PointType || dataType == AxisType.CopyType)
                    {
                        if (_startMode == StartMode.V0131)
                        {
                            DataType tempDt;
                            if (dataType == AxisType.PointType)
                            {
                                tempDt = DataType.Point;
                            }
                            else
                            {
                                tempDt = DataType.Copy;
                            }
                            foreach (var auxDataTypeWithFlag in this._listAuxDataType)
                            {
                                var auxDataUnitType = AuxDataType.TypeToDataType(auxDataTypeWithFlag.AuxDataTypee);
                                if (auxDataUnitType != tempDt)
                                {
                                    continue;
                                }

                                _btsExcel.SetColWidth(curSheet, nColIndex++, GetDataWidth(auxDataTypeWithFlag.AuxDataTypee));
                            }
                            // Skips the generic single-column sizing below, since the aux channel
                            // columns already stand in for this type.
                            continue;
                        }
                    }
                    string title = GetTitle(dataType, CustomReport.DicDetailDisplayTitle);
                    int nUnicodeLength = Math.Max(GetDataWidth(dataType), title.GetUnicodeLength() + 1);
                    _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                }
                // With main and aux data merged into the detail sheet, aux columns follow the
                // detail columns; channels whose data type is Record or is not in ListAuxDataType
                // are left out.
                if (ExportMainAuxMerge)
                {
                    List<type> listMaxMinAvgDiffType = new List<type>();
                    foreach (var auxDataTypeWithFlag in this._listAuxDataType)
                    {
                        DataType auxDataType = AuxDataType.TypeToDataType(auxDataTypeWithFlag.AuxDataTypee);
                        if (auxDataType != DataType.Record && CustomReport.ListAuxDataType.Contains(auxDataType))
                        {
                            _btsExcel.SetColWidth(curSheet, nColIndex++, GetDataWidth(auxDataTypeWithFlag.AuxDataTypee));

                            var maxMinAvgDiffType = AuxDataType.DataTypeToAuxDiffType(auxDataType);
                            // Statistics types are collected once per type even when several aux
                            // channels share it.
                            if (maxMinAvgDiffType != type.NONE && !listMaxMinAvgDiffType.Contains(maxMinAvgDiffType))
                            {
                                listMaxMinAvgDiffType.Add(maxMinAvgDiffType);
                            }
                        }
                    }
                    // The collected list is passed to GetAllAuxMaxMinDiffType9 before the
                    // statistics columns are sized from it.
                    this.GetAllAuxMaxMinDiffType9(listMaxMinAvgDiffType);
                    foreach (var diffType in listMaxMinAvgDiffType)
                    {
                        // The same Record and ListAuxDataType filter is applied to the statistics
                        // types, so a statistics column appears only for an included aux data
                        // type.
                        DataType auxDataType = AuxDataType.TypeToDataType(diffType);
                        if (auxDataType != DataType.Record && CustomReport.ListAuxDataType.Contains(auxDataType))
                        {
                            var diffTypeStr = AuxDataType.Text(diffType, 0);
                            var unit = AuxDataType.UnitType(diffType);
                            // The unit text is appended to the statistics title only when units
                            // are shown and appended to titles, so the width accounts for the
                            // longer title; e.g. a title of length 6 plus "(V)" gives length 9
                            // and, if the data width is smaller, width 10.
                            if (unit != Common.Unit.type.NONE && CustomReport.UnitInTable && CustomReport.UnitAppendTitle == true)
                            {
                                diffTypeStr += "(" + _sysUnit.GetUnitStr(unit) + ")";
                            }
                            int nUnicodeLength = Math.Max(GetDataWidth(diffType), diffTypeStr.GetUnicodeLength() + 1);
                            _btsExcel.SetColWidth(curSheet, nColIndex++, nUnicodeLength);
                        }
                    }
                    // DBC, SMBus and custom variable columns follow the statistics columns in this
                    // order, each helper continuing from the current nColIndex.
                    SetSheetDbcColWidth(curSheet, ref nColIndex);
                    SetSheetSmbusColWidth(curSheet, ref nColIndex);
                    SetSheetCustomVarColWidth(curSheet, ref nColIndex);
                }

                // Same freeze rule as the other data sheets, keyed on DetailDataStartRow.
                if (CustomReport.DetailDataStartRow <= 10)
                {
                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        curSheet.CreateFreezePane(0, CustomReport.DetailDataStartRow + 1);
                    }
                    else
                    {
                        curSheet.CreateFreezePane(0, CustomReport.DetailDataStartRow);
                    }
                }

            }
            else if (tSheet == CustomSheet.Dbc)
            {
                // Without DBC reads in an NdcFile the sheet is created but no widths, pane or
                // merge are set.
                if (_file is NdcFile && ((NdcFile)_file).ListDbc.GetAllDbcReadCount() > 0)
                {
                    _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.ChlId));
                    _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.DateTime));

                    SetSheetDbcColWidth(curSheet, ref nColIndex);

                    if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                    {
                        // Freeze and merge follow the aux sheet layout and its AuxDataStartRow,
                        // except only the first header row is merged here.
                        curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 2);
                    }
                    else
                    {
                        curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 1);
                    }
                    if (nColIndex > 3)
                    {
                        _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                    }
                }
            }
            else if (tSheet == CustomSheet.Smbus)
            {
                // SMBus sheet layout: channel id and date-time columns, then one column per SMBus
                // value and string item, only when the file holds SMBus reads.
                if (_file is NdcFile)
                {
                    if (((NdcFile)_file).Smbus != null && ((NdcFile)_file).Smbus.GetReadCount() > 0)
                    {
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.ChlId));
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.DateTime));

                        SetSheetSmbusColWidth(curSheet, ref nColIndex);

                        if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 2);
                        }
                        else
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 1);
                        }
                        if (nColIndex > 3)
                        {
                            _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                        }
                    }
                }
            }
            else if (tSheet == CustomSheet.CustomVar)
            {
                // Custom variable sheet layout mirrors the SMBus sheet, present only when the
                // NdcFile has at least one custom variable group.
                if (_file is NdcFile)
                {
                    if (((NdcFile)_file).CusVarGroup != null && ((NdcFile)_file).CusVarGroup.ListCusGroup.Count > 0)
                    {
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.ChlId));
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.DateTime));

                        SetSheetCustomVarColWidth(curSheet, ref nColIndex);

                        if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 2);
                        }
                        else
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 1);
                        }
                        if (nColIndex > 3)
                        {
                            _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                        }
                    }
                }
            }
            else if (tSheet == CustomSheet.DfSource)
            {
                // DF parameter sheet layout mirrors the SMBus sheet, present only for Is9s files
                // with parameter entries.
                if (_file != null && _file.Is9s())
                {
                    var items = _file.GetDfParam9s();
                    if (items != null && items.Count > 0)
                    {
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.ChlId));
                        _btsExcel.SetColWidth(curSheet, nColIndex++, this.GetDataWidth(AxisType.DateTime));

                        SetSheetDfParamColWidth(curSheet, ref nColIndex);

                        if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 2);
                        }
                        else
                        {
                            curSheet.CreateFreezePane(0, CustomReport.AuxDataStartRow + 1);
                        }
                        if (nColIndex > 3)
                        {
                            _btsExcel.MergeCells(curSheet, CustomReport.AuxDataStartRow, CustomReport.AuxDataStartRow, 3, nColIndex);
                        }
                    }
                }
            }
            else if (tSheet == CustomSheet.Msg)
            {
                // _listFreeData is a field, so it is cleared before rebuilding; it holds this
                // sheet's column list after CreateSheet returns.
                _listFreeData.Clear();

                _listFreeData.Add(new DataTypeItem(AxisType.ChlId));
                _listFreeData.Add(new DataTypeItem(AxisType.DateTime));
                _listFreeData.Add(new DataTypeItem(AxisType.MsgName));
                _listFreeData.Add(new DataTypeItem(AxisType.MsgType));
                _listFreeData.Add(new DataTypeItem(AxisType.MsgValue));
                // After the five fixed message columns, each aux channel adds one custom aux
                // column carrying its data type, key and mapped id.
                foreach (var dataTypeItem in _listAuxDataType)
                {
                    _listFreeData.Add(new DataTypeItem(AxisType.CusAuxData, dataTypeItem.AuxDataTypee, dataTypeItem.AuxKey, dataTypeItem.MapAuxID));
                }
                
                // Column i takes its width from item i - 1, so column 0 is sized before the list
                // and column Count is sized from the last item; e.g. DateTime at item 1 makes
                // column 2 width 20, all others width 10.
                for (int i = 0; i <= _listFreeData.Count; i++)
                {
                    int nColWidth = 10;
                    if (i != 0 && _listFreeData[i - 1].AxisType == AxisType.DateTime)
                    {
                        nColWidth = 20;
                    }
                    _btsExcel.SetColWidth(curSheet, i, nColWidth);
                }

                // Only the first row of the message sheet is frozen.
                curSheet.CreateFreezePane(0, 1);
            }

            // For virtual sheets the body is not written here; the handler is attached to the
            // sheet data's write event and fills the rows when that event fires. With bVirtual
            // false no handler is attached.
            if (bVirtual)
            {
                var sheetData = curSheet.GetCTWorksheet().sheetData;
                sheetData.OnWriteSheet += new CT_SheetData.WriteSheetEventHandle(SheetData_OnWriteSheet);
            }
            return curSheet;
        }

        /// <summary>
        /// 设置Dbc数据的列宽
        /// </summary>
        /// <param name="nColIndex"></param>
        private void SetSheetDbcColWidth(XSSFSheet sheet, ref int nColIndex)
        {
            // Exceptions are logged and swallowed, so a failure leaves nColIndex advanced only for
            // the items already sized and the caller carries on.
            try
            {
                if (_file is NdcFile)
                {
                    var listDbcInfo = ((NdcFile)_file).GetAllDbc();
                    foreach (var item in listDbcInfo)
                    {
                        // Width is the signal name's length plus one; with UnitInTable and
                        // UnitAppendTitle set and a non-blank unit, "(unit)" is added first, e.g.
                        // a name of length 4 and unit "A" give length 7 and width 8.
                        var title = item.Item3.strName;

                        if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            title = title + "(" + item.Item3.Unit + ")";
                        }
                        var nUnicodeLength = title.GetUnicodeLength() + 1; ;

                        _btsExcel.SetColWidth(sheet, nColIndex++, nUnicodeLength);
                    }
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
            }
        }
        /// <summary>
        /// 设置Smbus数据的列宽
        /// </summary>
        /// <param name="nColIndex"></param>
        private void SetSheetSmbusColWidth(XSSFSheet sheet, ref int nColIndex)
        {
            // Any exception is logged and swallowed; nColIndex keeps the columns sized before the
            // failure.
            try
            {
                if (_file is NdcFile)
                {
                    // Numeric SMBus items come first, then string items; the order of these two
                    // loops sets which column each width lands on.
                    var listSmbus = ((NdcFile)_file).GetAllSmbus();
                    foreach (var item in listSmbus)
                    {
                        var title = item.Item3.Name;

                        if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            title = title + "(" + item.Item3.Unit + ")";
                        }
                        var nUnicodeLength = title.GetUnicodeLength() + 1;
                        _btsExcel.SetColWidth(sheet, nColIndex++, nUnicodeLength);
                    }

                    var listSmbusString = ((NdcFile)_file).GetAllSmbusString();
                    foreach (var item in listSmbusString)
                    {
                        var title = item.Name;
                        // String items are sized to fit the longer of the title and the item's
                        // current string value, e.g. a title of length 5 and a value of length 12
                        // give width 13.
                        string strValue = item.StringData;
                        if (!string.IsNullOrWhiteSpace(item.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            title = title + "(" + item.Unit + ")";
                        }

                        var nUnicodeLength = Math.Max(title.GetUnicodeLength(), strValue.GetUnicodeLength()) + 1; ;
                        _btsExcel.SetColWidth(sheet, nColIndex++, nUnicodeLength);
                    }
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
            }
        }

        /// <summary>
        /// 设置用户变量数据的列宽
        /// </summary>
        /// <param name="nColIndex"></param>
        private void SetSheetCustomVarColWidth(XSSFSheet sheet, ref int nColIndex)
        {
            // Any exception is logged and swallowed; nColIndex keeps the columns sized before the
            // failure.
            try
            {
                if (_file is NdcFile)
                {
                    // One column per custom variable, sized from its name plus an appended unit
                    // under the same UnitInTable and UnitAppendTitle rule.
                    var listVar = ((NdcFile)_file).GetAllCustomVar();
                    foreach (var item in listVar)
                    {
                        var title = item.Item3.Name;

                        if (!string.IsNullOrWhiteSpace(item.Item3.Unit) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            title = title + "(" + item.Item3.Unit + ")";
                        }
                        var nUnicodeLength = title.GetUnicodeLength() + 1;
                        _btsExcel.SetColWidth(sheet, nColIndex++, nUnicodeLength);
                    }
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
            }
        }

        /// <summary>
        /// 设置DfParam数据的列宽
        /// </summary>
        /// <param name="nColIndex"></param>
        private void SetSheetDfParamColWidth(XSSFSheet sheet, ref int nColIndex)
        {
            // Any exception is logged and swallowed; nColIndex keeps the columns sized before the
            // failure.
            try
            {
                if (_file != null && _file.Is9s())
                {
                    // One column per DF parameter entry, titled by TypeName with UnitText appended
                    // under the same unit rule as the other helpers.
                    var listVar = _file.GetDfParam9s();
                    foreach (var item in listVar)
                    {
                        var title = item.Item3.TypeName;

                        if (!string.IsNullOrWhiteSpace(item.Item3.UnitText) && CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                        {
                            title = title + "(" + item.Item3.UnitText + ")";
                        }
                        var nUnicodeLength = title.GetUnicodeLength() + 1;
                        _btsExcel.SetColWidth(sheet, nColIndex++, nUnicodeLength);
                    }
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
            }
        }

        /// <summary>
        /// 数据写工作表。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
        {
            // Runs once per virtual sheet when its data is written; any exception is logged and
            // stops only this sheet's writer.
            try
            {
                // Progress runs from 1 to 100: each workbook gets 99 / _WorkBookCount points and
                // each detail-style sheet a share of that. E.g. 2 workbooks, index 1, 3 detail
                // sheets, detail index 0: rate 49.5, start 50.5, rateDetail 16.5, so the progress
                // slice starts at 50 with width 16 after truncation to int.
                double rate = 99.0 / _WorkBookCount;
                double startProgress = 1.0 + rate * _workBookIndex;

                double rateDetail = rate / _DetailSheetCount;
                double startProgressDetail = startProgress + rateDetail * _currDetailSheetIndex;

                // The integer passed to CreateSheet comes back here and selects the writer.
                var sheetIndex = (CustomSheet)e.SheetIndex;
                LogFile.LogDebug(string.Format("开始写{0}文件", sheetIndex));
                if (sheetIndex >= CustomSheet.Aux && sheetIndex < CustomSheet.Smbus)
                {//Aux
                    // Each detail-style sheet replaces _currProgress with its own slice before its
                    // writer runs and then advances _currDetailSheetIndex, so the next such sheet
                    // reports into the following slice.
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    // Same offset mapping as in CreateSheet: the distance from Aux is the aux
                    // DataType value.
                    DataType dataType = (DataType)((int)sheetIndex - (int)(CustomSheet.Aux));
                    OnWriteAux(e, dataType);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.Unit)
                {
                    // The unit and channel info sheets only need the output stream and do not
                    // touch progress or the temp-buffer flag.
                    OnWriteUnit(e.stream);
                }
                else if (sheetIndex == CustomSheet.ChlInfo)
                {
                    OnWriteTest(e.stream);
                }
                else if (sheetIndex == CustomSheet.Cycle)
                {
                    //CycleTable
                    _file.EnableTmpBuf = true;
                    // Cycle and step writers run with the file's temp buffer enabled; every other
                    // writer below turns it off first.
                    OnWriteCycleData(e);
                }
                else if (sheetIndex == CustomSheet.Step)
                {
                    //StepTable
                    _file.EnableTmpBuf = true;
                    OnWriteStepData(e);
                }
                else if (sheetIndex == CustomSheet.Record)
                {
                    //DetailTable
                    _file.EnableTmpBuf = false;
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    OnWriteDetailData(e);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.Log)
                {
                    _file.EnableTmpBuf = false;
                    OnWriteLog(e);
                }
                else if (sheetIndex == CustomSheet.Dbc)
                {
                    _file.EnableTmpBuf = false;
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    OnWriteDbc(e);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.Smbus)
                {
                    _file.EnableTmpBuf = false;
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    OnWriteSmbus(e);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.CustomVar)
                {
                    _file.EnableTmpBuf = false;
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    OnWriteCustomVar(e);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.DfSource)
                {
                    _file.EnableTmpBuf = false;
                    _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    OnWriteDfParam(e);

                    _currDetailSheetIndex++;
                }
                else if (sheetIndex == CustomSheet.Curve)
                {
                    //曲线
                }
                else if (sheetIndex == CustomSheet.Msg)
                {
                    _file.EnableTmpBuf = false;
                    // The message sheet only gets its own progress slice when _hasFreeProgress is
                    // set, but it advances _currDetailSheetIndex either way.
                    if (_hasFreeProgress)
                    {
                        _currProgress = new ExportProgress(this, (int)startProgressDetail, (int)rateDetail);
                    }
                    OnWriteFree(e.stream);

                    _currDetailSheetIndex++;
                }
                LogFile.LogDebug(string.Format("完成写{0}文件", sheetIndex));
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("SheetData_OnWriteSheet  {0}", err.ToString()));
                // Only the first error message is kept in _errCode; later failures are logged but
                // do not overwrite it.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = err.Message;
                }
            }
        }
    }
}
