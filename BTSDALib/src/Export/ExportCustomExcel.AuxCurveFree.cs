/*
 * Writes the spreadsheet content of a custom export: per-type auxiliary data sheets streamed as
 * row XML, a sheet of rendered curve images, and a sheet of free data records. Each value is read
 * by positioning the shared _file cursor with Seek and then calling a getter, so every read
 * depends on the most recent Seek and its IsOK result. Values are converted to display units
 * through _sysUnit, rounded with a precision string or radio, and written through _btsExcel as row
 * head, cells, then row tail. In each sheet the header loop and the data loop walk the same lists
 * in the same order, so the two must be kept in step when columns are added. Free data output
 * needs _file to be an NdcFile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Common;
using Common.Ndc;
using Common.Resource;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.XSSF.UserModel;
using NdaCurve = Common.Nda.Curve;
using AxisType = Common.Nda.Curve.AxisType;

namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        /// <summary>
        /// Writes one auxiliary sheet for data type t: a title row, an optional unit row, a header
        /// row, then one row per usable record in this workbook's slice of _file. Columns run in a
        /// fixed order: two axis columns, listAuxData, custom items of type t, custom D items of
        /// type t, then the listAux1 difference columns.
        /// </summary>
        private void OnWriteAux(CT_SheetData.EventWriteSheet e, AuxDataType.DataType t)
        {
            // listAux1 gathers the difference types: the one derived from t (when not NULL) plus
            // any statistics types from _auxParam9, added only if not already present so each type
            // gets a single column.
            List<AuxDataTypeWithFlag> listAuxData = GetAuxDataType(t);
            List<AuxDataType.type> listAux1 = new List<AuxDataType.type>();
            AuxDataType.type aux1 = AuxDataType.DataTypeToAuxDiffType(t);
            if (aux1 != AuxDataType.type.NULL) listAux1.Add(aux1);
            List<AuxDataType.type> listAux2 = new List<AuxDataType.type>();
            if (_auxParam9 != null)
                listAux2 = _auxParam9.GetStatisticsAuxDataType(t);
            foreach (AuxDataType.type aux2 in listAux2)
                if (!listAux1.Contains(aux2)) listAux1.Add(aux2);
            StreamWriter sw = e.stream;
            // The title row index is derived from AuxDataStartRow; for example a start row of 3
            // puts the title on row index 2, and every later row is counted up from there.
            int row = CustomReport.AuxDataStartRow - 1;
            _btsExcel.AddRowHead(sw, row, 0);
            string colunm = AuxDataType.ToString(t);
            Unit.type typ = AuxDataType.UnitType(t);
            // The unit goes into the title only when the type has a unit and both UnitInTable and
            // UnitAppendTitle are set; with UnitInTable alone the unit gets its own row below
            // instead.
            if (typ != Unit.type.MAX && CustomReport.UnitInTable &&  CustomReport.UnitAppendTitle)
            {
                colunm += "(" + _sysUnit.GetUnitStr(typ) + ")";
            }
            CT_Cell cell = _btsExcel.GetCellValue(colunm);
            // The title text and the unit row both sit in column 2.
            _btsExcel.AddCell(sw, row, 2, cell.v, cell.t, 
                _btsExcel.StyleStrMiddle);
            _btsExcel.AddRowTail(sw);

            if (CustomReport.UnitInTable && !CustomReport.UnitAppendTitle)
            {
                row++;
                _btsExcel.AddRowHead(sw, row, 0);
                colunm = _sysUnit.GetUnitStr(typ);
                cell = _btsExcel.GetCellValue(colunm);
                _btsExcel.AddCell(sw, row, 2, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                _btsExcel.AddRowTail(sw);
            }
            row++;
            _btsExcel.AddRowHead(sw, row, 0);
            int col = 0;
            // These two fixed leading columns come before all data columns, and the record loop
            // writes them in this same order.
            List<AxisType> listAxisType = new List<AxisType>() { AxisType.MD_INDEX, AxisType.DATE_WEEKDAY };
            foreach (AxisType axis in listAxisType)
            {
                colunm = NdaCurve.Text(axis);
                cell = _btsExcel.GetCellValue(colunm);
                _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            }
            foreach (AuxDataTypeWithFlag aux in listAuxData)
            {
                colunm = AuxDataType.Text(aux, true);
                cell = _btsExcel.GetCellValue(colunm);
                _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            }
            // Custom items are filtered by data type t here and again in the record loop, so
            // header and data columns stay aligned.
            foreach (DataFlag.CustomItem i in _listCustomItem)
            {
                if (DataFlag.ToDataType(i.T) == t)
                {
                    colunm = AuxDataType.Text(DataFlag.ToAuxDataType(i.T), AuxKey.GetKey(i.AuxID, 0, 0, i.CustomType));
                    cell = _btsExcel.GetCellValue(colunm);
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                }
            }
            foreach (DataFlag.CustomDItem i in _listCustomDItem)
            {
                if (DataFlag.ToDataType(i.T) == t)
                {
                    colunm = AuxDataType.Text(DataFlag.ToAuxDataType(i.T), AuxKey.GetKey(i.AuxID, 0, 0, i.CustomType));
                    cell = _btsExcel.GetCellValue(colunm);
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
                }
            }

            // NULL entries are skipped both here and in the record loop, keeping the column counts
            // equal.
            foreach (AuxDataType.type aux in listAux1)
            {
                if (aux == AuxDataType.type.NULL) continue;
                colunm = AuxDataType.Text(aux, 0);
                cell = _btsExcel.GetCellValue(colunm);
                _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, _btsExcel.StyleStrMiddle);
            }
            _btsExcel.AddRowTail(sw);

            int iCountTestLog = 0;
            int iCountRecordLog = 0;
            // The workbook index selects a slice of ExcelMaxRow records. Example: ExcelMaxRow 100,
            // _workBookIndex 2 and DataCount 250 give starIndex 200 and endIndex 300; since 300 >
            // 250, endIndex becomes 200 + 250 % 100 = 250, so records 200 to 249 are written.
            uint starIndex = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            uint index = starIndex;
            uint endIndex = index + (uint)_sysDA.ExcelMaxRow;
            if (endIndex > _file.DataCount(0, 0))
            {
                endIndex = index + _file.DataCount(0, 0) % (uint)_sysDA.ExcelMaxRow;
            }
            Channel chn = _testInfo.GetChl();
            for (; index < endIndex; index++)
            {
                // Seek takes a one-based record number, hence index + 1.
                _file.Seek(0, index + 1);
                if (_file.IsOK())
                {
                    // 判断时应按时应按正常情况下所导出的数据记录的序号来判断,这样不会出现与数据库里显示的记录数不一致的情况
                    if (!EnableRecord(ref iCountTestLog, ref iCountRecordLog)) continue;
                }
                else
                {
                    continue;
                }
                // row is incremented before use so the first record lands directly under the
                // header row.
                _btsExcel.AddRowHead(sw, ++row, 0);
                col = 0;
                uint styleInt = 0;
                foreach (AxisType axis in listAxisType)
                {
                    // The date column is an absolute time string with the detail date-time style;
                    // the index column is a numeric display value with the cell's own style.
                    if (axis == AxisType.DATE_WEEKDAY)
                    {
                        string time = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.S_s);
                        cell = _btsExcel.GetCellValue(time);
                        styleInt = _styleDetailDateTime;
                    }
                    else
                    {
                        double val = NdaCurve.ToDisplayValue(_file, axis, _sysUnit);
                        cell = _btsExcel.GetCellValue(val);
                        styleInt = cell.s;
                    }
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                }

                #region V_TO_I
                // The step range defaults to the file's current step range but is replaced by the
                // channel's ChgParalRange when a channel is present; it drives both the cell style
                // and the precision below.
                double fStepRangeF = _file.CurStepRangeF();
                if (chn != null)
                {
                    fStepRangeF = chn.ChgParalRange;
                }
                #endregion

                // When typ has a unit, this one style is shared by every value cell in the row;
                // when typ is MAX, each cell takes its own style instead.
                styleInt = _btsExcel.GetStyle(_sysUnit, typ, (float)fStepRangeF);
                // radioStr sets the rounding for every value in the row; if it is blank and the
                // type has a unit, it falls back to the numeric radio for the step range.
                string radioStr = _sysUnit.GetRadioStr(typ);
                if (string.IsNullOrWhiteSpace(radioStr) && typ != Unit.type.MAX)
                {
                    radioStr = _sysUnit.GetRadio(typ, (float)fStepRangeF).ToString();
                }

                // values keeps the rounded display values of the aux and custom columns, used for
                // the max minus min fallback in the difference columns.
                List<double> values = new List<double>();
                foreach (AuxDataTypeWithFlag aux in listAuxData)
                {
                    double v = 0;
                    // Types from 60001 to 69998 are read through GetAuxData9s with the cursor at
                    // key 0; every other type seeks its own aux key before reading.
                    if ((int)aux.AuxDataTypee > 60000 && (int)aux.AuxDataTypee < 69999)
                    {
                        _file.Seek(0, index + 1);
                        if (!_file.IsOK())
                        {
                            // On a failed seek the column is still advanced, leaving an empty cell
                            // so later values keep their columns; nothing is added to values.
                            col++;
                            continue;
                        }
                        v = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(aux.AuxDataTypee, (int)aux.AuxKey));
                    }
                    else
                    {
                        _file.Seek(aux.AuxKey, index + 1);
                        if (!_file.IsOK())
                        {
                            col++;
                            continue;
                        }
                        v = NdaCurve.GetAuxValue(_file, aux.AuxDataTypee, aux.NdcDataType);
                    }
                    if (typ != Unit.type.MAX)
                    {
                        v = _sysUnit.ToDisplayValue(v, typ);
                    }
                    // Rounding is applied after unit conversion, so the precision refers to the
                    // displayed unit.
                    v = _btsExcel.SetPointCount(v, radioStr);
                    cell = _btsExcel.GetCellValue(v);
                    if (typ == Unit.type.MAX)
                    {
                        styleInt = cell.s;
                    }
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                    values.Add(v);
                }
                foreach (DataFlag.CustomItem i in _listCustomItem)
                {
                    if (DataFlag.ToDataType(i.T) != t)
                        continue;
                    _file.Seek(i.AuxID, index + 1);
                    if (!_file.IsOK())
                    {
                        col++;
                        continue;
                    }
                    double v = _file.GetCustomValue(i.CustomType, t);
                    if (typ != Unit.type.MAX)
                    {
                        v = _sysUnit.ToDisplayValue(v, typ);
                    }
                    v = _btsExcel.SetPointCount(v, radioStr);
                    cell = _btsExcel.GetCellValue(v);
                    if (typ == Unit.type.MAX)
                    {
                        styleInt = cell.s;
                    }
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                    values.Add(v);
                }
                foreach (DataFlag.CustomDItem i in _listCustomDItem)
                {
                    if (DataFlag.ToDataType(i.T) != t)
                        continue;
                    _file.Seek(i.AuxID, index + 1);
                    if (!_file.IsOK())
                    {
                        col++;
                        continue;
                    }
                    double v = _file.GetCustomD(i.CustomType);
                    if (typ != Unit.type.MAX)
                    {
                        // Custom D values are first turned into the base unit from the item's own
                        // unit and then into the display unit; the other columns convert directly
                        // from the raw value.
                        double v1 = SystemUnit.ToBaseValue(v, DataFlag.GetUnit(i.T));
                        v = _sysUnit.ToDisplayValue(v1, typ);
                    }
                    v = _btsExcel.SetPointCount(v, radioStr);
                    cell = _btsExcel.GetCellValue(v);
                    if (typ == Unit.type.MAX)
                    {
                        styleInt = cell.s;
                    }
                    _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                    values.Add(v);
                }
                // Precomputed differences win; otherwise, with at least two values, the column
                // shows their spread, e.g. values 3.2, 3.5 and 3.1 give 3.5 - 3.1 = 0.4; with
                // fewer than two values it writes 0. Precomputed differences are only rounded, not
                // unit-converted, here.
                Dictionary<AuxDataType.type, double> countResult = GetAuxDiffValue9(listAux1, index + 1);
                foreach (AuxDataType.type aux in listAux1)
                {
                    if (aux == AuxDataType.type.NULL) continue;
                    if (countResult.ContainsKey(aux))
                    {
                        double v = countResult[aux];
                        v = _btsExcel.SetPointCount(v, radioStr);
                        cell = _btsExcel.GetCellValue(v);
                        if (typ == Unit.type.MAX)
                        {
                            styleInt = cell.s;
                        }
                        _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                    }
                    else if (values.Count > 1)
                    {
                        double max = values[0];
                        double min = values[0];
                        foreach (double v in values)
                        {
                            if (v > max) max = v;
                            if (v < min) min = v;
                        }
                        double v1 = max - min;
                        v1 = _btsExcel.SetPointCount(v1, radioStr);
                        cell = _btsExcel.GetCellValue(v1);
                        if (typ == Unit.type.MAX)
                        {
                            styleInt = cell.s;
                        }
                        _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, styleInt);
                    }
                    else
                    {
                        // The zero cell uses its own style rather than the row's shared style.
                        cell = _btsExcel.GetCellValue(0d); _btsExcel.AddCell(sw, row, col++, cell.v, cell.t, cell.s);
                    }
                }
                _btsExcel.AddRowTail(sw);

                // Progress is reported relative to this workbook's slice, not to the whole file.
                if (_currProgress != null)
                    _currProgress.UpdateProgress(index - starIndex + 1, endIndex - starIndex + 1);

                // Once the underlying stream passes 10 MiB (10 * 1024 * 1024 bytes), the sheet's
                // FlushMemory is called with this stream.
                if (e.stream.BaseStream.Length > 1024*1024*10)
                {
                    ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }

        }

        /// <summary>
        /// Renders every shown curve from CustomReport.ListCurve to a 648 by 648 bitmap, pairs it
        /// with a caption from the curve parameters, and inserts all the images into the sheet in
        /// one InsertBmp call.
        /// </summary>
        private void OnWriteCurve(XSSFWorkbook workbook, XSSFSheet sheet)
        {
            List<Tuple<Bitmap, string>> listBmp = new List<Tuple<Bitmap, string>>();
            int width = 324*2;
            int height = 324*2;
            foreach (CurveParam param in CustomReport.ListCurve)
            {
                if (!param.IsShow)
                    continue;
                global::Curve.CurverItem cf;
                global::Curve.MultiYDemo d;
                InitCurve(param, width, height, out cf, out d);
                // range ends up as the scale of the last shown Y line, or stays 1 when no line is
                // shown, and is passed to ResetScale.
                double range = 1;
                for (int lineIndex = 0; lineIndex < param.ListYLine.Count; lineIndex++)
                {
                    if (!param.ListYLine[lineIndex].IsShow)
                        continue;

                    // Each shown line gets a new CurveDisplay built on the same d and cf, so all
                    // lines are drawn into the same graph.
                    CurveDisplay curveDisplay = new CurveDisplay(param, d, cf);
                    curveDisplay.CustomReport = this.CustomReport;
                    UpdateSingleLine(curveDisplay, lineIndex);
                    range = AuxDataType.GetAuxDataScale9(param.ListYLine[lineIndex].AuxDataType);
                }

                d.UnitMag = GetUnitMag(cf.UnitIndex, AuxDataType.type.NULL);
                // The scale is reset and the axes and panes recomputed before drawing, so the
                // bitmap reflects every added line.
                d.ResetScale(true, true, -1, range);
                d.BTSGraphControl.AxisChange();
                d.BTSGraphControl.ResizeMasterPane();
                d.BTSGraphControl.Invalidate();
                Bitmap fitmap = new Bitmap(width, height);
                d.BTSGraphControl.DrawToBitmap(fitmap, new Rectangle(0, 0, width, height));
                listBmp.Add(new Tuple<Bitmap, string>(fitmap, param.ToString().Replace("&", "&&")));
            }
            _btsExcel.InsertBmp(workbook, sheet, listBmp, 36, 9, 0, 0);
        }

        private void OnWriteFree(StreamWriter sw)
        {
            // The header must be written first: it is row 0 and the detail rows start at row 1.
            WriteFreeHead(sw);
            WriteFreeDetail(sw);
        }

        /// <summary>
        /// Writes row 0 of the free data sheet: an index label, then one column per _listFreeData
        /// entry, in the same order WriteFreeDetail fills them.
        /// </summary>
        private void WriteFreeHead(StreamWriter sw)
        {
            int index = 0;
            _btsExcel.AddRowHead(sw, index, 0);
            int col = 0;
            CT_Cell cell = _btsExcel.GetCellValue(Resource.index);
            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, cell.s);
            foreach (DataTypeItem item in _listFreeData)
            {
                // For non-aux axes the unit suffix is left out when the unit index is NONE or
                // PERCENT; aux columns get a suffix whenever their unit type is not MAX.
                if (item.AxisType != AxisType.AUX_VALUE)
                {
                    string text = NdaCurve.Text(item.AxisType);
                    Unit.type u = NdaCurve.UnitType(item.AxisType, _rateType);
                    if (u != Unit.type.MAX)
                    {
                        Unit.UnitIndex ui = _sysUnit.GetUnitIndex(u);
                        if (ui != Unit.UnitIndex.NONE && ui != Unit.UnitIndex.PERCENT)
                        {
                            text += string.Format("({0})", Unit.GetUnit(ui));
                        }
                    }
                    cell = _btsExcel.GetCellValue(text);
                }
                else
                {
                    string text = AuxDataType.Text(item, true);
                    Unit.type u = AuxDataType.UnitType(item.AuxDataTypee);
                    if ((int)u != (int)Common.Unit.type.MAX)
                    {
                        text += string.Format("({0})", _sysUnit.GetUnitStr(u));
                    }
                    cell = _btsExcel.GetCellValue(text);
                }
                _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, cell.s);
            }
            _btsExcel.AddRowTail(sw);
        }

        /// <summary>
        /// Writes one row per free data record, starting at row 1 with a one-based sequence number
        /// in the first column. If _file is not an NdcFile, no detail rows are written and only the
        /// header remains.
        /// </summary>
        private void WriteFreeDetail(StreamWriter sw)
        {
            int index = 1;
            NdcFile ndc = _file as NdcFile;
            if (ndc == null)
            {
                return;
            }
            // The record count comes from the free key built from zeros, and each record is then
            // read per item with that item's own free key.
            uint count = ndc.DataCount(AuxKey.GetFreeKey(0, 0, 0), 0);
            for (uint i = 0; i < count; i++)
            {
                _btsExcel.AddRowHead(sw, index, 0);

                int col = 0;
                CT_Cell cell = _btsExcel.GetCellValue((double)(i + 1));
                _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _btsExcel.GetStyle(0));
                foreach (DataTypeItem item in _listFreeData)
                {
                    // Each item seeks its own free key at record i + 1; when the seek fails, col
                    // is advanced so the cell stays empty and later items keep their columns.
                    ndc.Seek(AuxKey.GetFreeKey(item.AuxID, item.AuxType, item.TypeID), i + 1);
                    if (ndc.IsOK())
                    {
                        if (item.AxisType == AxisType.DATE_WEEKDAY)
                        {
                            string date = _sysConfig.SysUnit.ToAbsTimeStr(ndc.ATime(), Unit.type.S_s);
                            cell = _btsExcel.GetCellValue(date);
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _styleDetailDateTime);
                        }
                        else if (item.AxisType == AxisType.MD_INDEX)
                        {
                            uint soundCheckCode = ndc.FreeDataSeqID();
                            cell = _btsExcel.GetCellValue((double)soundCheckCode);
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _btsExcel.GetStyle(0));
                        }
                        else if (item.AxisType == AxisType.WORK_RULE)
                        {
                            string labSimul = WorkType.Text(ndc.WorkTypee());
                            cell = _btsExcel.GetCellValue(labSimul);
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, cell.s);
                        }
                        else if (item.AxisType == AxisType.VOLTAGE)
                        {
                            double vol = ndc.Volt(_sysUnit);
                            // Voltage precision uses a fixed range of 1000, while current and aux
                            // precision use the record's current step range.
                            int radio = _sysUnit.GetRadio(Unit.type.U_V, 1000f);
                            cell = _btsExcel.GetCellValue(vol);
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _btsExcel.GetStyle(radio));
                        }
                        else if (item.AxisType == AxisType.CURRENT)
                        {
                            double curr = ndc.Curr(_sysUnit);
                            int radio = _sysUnit.GetRadio(Unit.type.A_A, ndc.CurStepRangeF());
                            cell = _btsExcel.GetCellValue(curr);
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _btsExcel.GetStyle(radio));
                        }
                        else if (item.AxisType == AxisType.AUX_VALUE)
                        {
                            // _file and ndc are the same object, so this reads from the position
                            // set by the seek above.
                            double v = NdaCurve.GetAuxValue(_file, item.AuxDataTypee, item.NdcDataType);
                            Unit.type u = AuxDataType.UnitType(item.AuxDataTypee);
                            int radio = _sysUnit.GetRadio(u, ndc.CurStepRangeF());
                            v = _sysUnit.ToDisplayValue(v, u);
                            cell = _btsExcel.GetCellValue(v); 
                            _btsExcel.AddCell(sw, index, col++, cell.v, cell.t, _btsExcel.GetStyle(radio));
                        }
                    }
                    else
                    {
                        col++;
                    }

                }
                // Progress for free data is reported only when _hasFreeProgress is set, counting
                // records rather than rows.
                if (_currProgress != null && _hasFreeProgress)
                {
                    _currProgress.UpdateProgress(i + 1, count);
                }
                _btsExcel.AddRowTail(sw);
                index++;
            }
        }
    }
}
