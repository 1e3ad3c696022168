/*
 * Writes four auxiliary-data sheets of an Excel export: DBC signals, SMBus registers (numeric and
 * string), custom variables and DfParam values, each streamed row by row into the sheet's
 * StreamWriter through _btsExcel. Each OnWrite sheet method writes a title row one row above
 * AuxDataStartRow, then a header row of COUNT, ATIME and one name per item, then an optional unit
 * row, then one data row per accepted record in this workbook's slice of the file. The name, unit
 * and value helpers share the caller's column counter by ref and enumerate the same item list, so
 * their cells line up under the same headers. All of them move the one shared _file cursor with
 * Seek before reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using NPOI.XSSF.UserModel;

using Common;
using static Common.Nda.Curve;
using Common.Nda;
using Common.Ndc;
using Common.Resource;

using static NPOIStream.CT_SheetData;
using static NPOI.OpenXmlFormats.Spreadsheet.CT_Cell;
using NPOI.OpenXmlFormats.Spreadsheet;


namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        /// <summary>
        /// Writes one header cell per DBC signal, starting at the column the caller passes and
        /// advancing that counter by ref, so the caller's counter ends one past the last signal.
        /// Writes nothing when the file is not an NdcFile.
        /// </summary>
        private void OnWriteDataDbcName(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile))
                {
                    return;
                }

                //  取得目前所有 Dbc Signal
                foreach (Tuple<AxisType, string[], DBCSignal> pair in ((NdcFile)this._file).GetAllDbc())
                {
                    // Signal order comes from GetAllDbc, which the unit and value helpers also
                    // enumerate; header, unit and value columns stay aligned only while all three
                    // see the same sequence.
                    string szHeader = pair.Item3.strName;

                    // Add unit to signal name
                    if (!string.IsNullOrWhiteSpace(pair.Item3.Unit) &&
                        CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                    {
                        // The unit is appended only when UnitInTable and UnitAppendTitle are both
                        // set, and only if the unit is not blank or whitespace; e.g. name "Speed"
                        // with unit "km/h" becomes "Speed(km/h)".
                        szHeader += "(" + pair.Item3.Unit + ")";
                    }

                    // ctData is a by-value parameter, so reassigning it here does not change the
                    // caller's variable; it only serves as local scratch for the cell value and
                    // type.
                    ctData = this._btsExcel.GetCellValue(szHeader);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Cells already written stay in the row and
                // nColIndex keeps the count reached, so the caller can still close the row with
                // AddRowTail.
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the unit row for DBC signals, one right-aligned cell per signal in the same order
        /// as the names, starting at the caller's column.
        /// </summary>
        private void OnWriteDataDbcUnit(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                //  取得目前所有 Dbc Signal 的單位
                foreach (Tuple<AxisType, string[], DBCSignal> pair in ((NdcFile)this._file).GetAllDbc())
                {
                    // A blank or whitespace unit becomes an empty string rather than being
                    // skipped, so every signal still occupies exactly one column and later units
                    // do not shift left.
                    string szUnit = "";
                    if (!String.IsNullOrWhiteSpace(pair.Item3.Unit))
                    {
                        szUnit = pair.Item3.Unit;
                    }

                    ctData = this._btsExcel.GetCellValue(szUnit);

                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrRight);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes one value cell per DBC signal for record iSeqID, advancing the shared column
        /// counter; the cell type and style come from GetCellValue for a double.
        /// </summary>
        private void OnWriteDataDbcValue(StreamWriter sw, CT_Cell ctData, uint iSeqID, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                //  開始填入目前所有 Dbc Signal 的值
                foreach (Tuple<AxisType, string[], DBCSignal> pair in ((NdcFile)this._file).GetAllDbc())
                {
                    // Positions the shared file on this signal's aux key at record iSeqID before
                    // DbcValue reads it. The file is left on that key afterwards, which is why the
                    // record loop re-seeks with key 0 at the start of every iteration.
                    this._file.Seek(AuxKey.GetDBCKey((int)pair.Item3.AuxID), iSeqID);
                    Double tmp = (((NdcFile)(this._file)).DbcValue(pair.Item3));

                    ctData = this._btsExcel.GetCellValue(tmp);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, ctData.s);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the DBC sheet: title, header row, optional unit row, then one row per accepted
        /// record in this workbook's slice. Nothing is written for a non-NdcFile or when the DBC
        /// read count is zero or less.
        /// </summary>
        private void OnWriteDbc(EventWriteSheet e)
        {
            if (!(this._file is NdcFile))
            {
                return;
            }

            if (Grouping.GetAllDbcReadCount(((NdcFile)this._file).ListDbc) <= 0)
            {
                return;
            }

            StreamWriter sw = e.stream;

            CT_Cell ctData;
            // The title row is one above AuxDataStartRow; e.g. AuxDataStartRow = 5 puts "DBC" in
            // row 4, the names in row 5 and the first data row in row 6, or 7 when the unit row is
            // written.
            int rowIndex = CustomReport.AuxDataStartRow - 1;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);
                ctData = this._btsExcel.GetCellValue("DBC");
                // The title cell goes in column 2, the first column after the COUNT and ATIME
                // columns that head the rows below.
                this._btsExcel.AddCell(sw, rowIndex, 2, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                this._btsExcel.AddRowTail(sw);
            }
            rowIndex++;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);

                int curColIdx = 0;
                // COUNT and ATIME always take columns 0 and 1, so the first signal column is 2 in
                // the header, unit and data rows alike.
                List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                foreach (AxisType axisType in typeList)
                {
                    string strHeader = Curve.Text(axisType);
                    ctData = this._btsExcel.GetCellValue(strHeader);
                    this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }

                this.OnWriteDataDbcName(sw, ctData, rowIndex, ref curColIdx);
                this._btsExcel.AddRowTail(sw);
            }

            // 如果不要 Unit in title 且要 Unit in table 才要輸出
            if (!CustomReport.UnitAppendTitle && CustomReport.UnitInTable)
            {
                // This row is written only when units stay out of the titles but are wanted in the
                // table. The name helpers append units only when both flags are set, so a unit
                // appears either in the header or in this row, never both.
                rowIndex++;
                {
                    this._btsExcel.AddRowHead(sw, rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        // Only advances the counter past the COUNT and ATIME columns without
                        // writing cells, so the first unit lands in column 2 under the first
                        // signal name.
                        curColIdx++;
                    }

                    this.OnWriteDataDbcUnit(sw, ctData, rowIndex, ref curColIdx);
                    this._btsExcel.AddRowTail(sw);
                }
            }

            // Both counters start at zero for this sheet and are threaded by ref through every
            // EnableRecord call in the loop below.
            int nCount = 0;
            int nSetuped = 0;
            // Each workbook holds at most ExcelMaxRow records, and _workBookIndex picks the slice;
            // e.g. ExcelMaxRow = 1000 and _workBookIndex = 2 give startIndex 2000 and a tentative
            // end of 3000.
            uint startIndex = (uint)(_workBookIndex * this._sysDA.ExcelMaxRow);
            uint preCount = startIndex;
            uint curCount = preCount + (uint)this._sysDA.ExcelMaxRow;

            // Clamps the end of the last slice; e.g. DataCount 2500 gives 2000 + 2500 % 1000 =
            // 2500, so records 2001..2500 are written. With DataCount 3000 the tentative end is
            // not greater and stays 3000.
            if (curCount > this._file.DataCount())
                curCount = preCount + this._file.DataCount() % (uint)this._sysDA.ExcelMaxRow;
            for (; preCount < curCount; preCount++)
            {
                // Records are addressed from 1, so preCount 2000 seeks record 2001. Key 0 is used
                // so the aux-key position left by the previous row's value helper does not carry
                // into IsOK, ATime or ToDisplayValue.
                this._file.Seek(0, preCount + 1);
                // Records that fail IsOK or EnableRecord are skipped without consuming a row
                // index, so written rows stay contiguous on the sheet.
                if (this._file.IsOK() && this.EnableRecord(ref nCount, ref nSetuped))
                {
                    this._btsExcel.AddRowHead(sw, ++rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        uint styleIndex = 0;
                        if (axisType == AxisType.ATIME)
                        {
                            // ATIME is written as a formatted absolute-time string with the shared
                            // date-time style, not as a number.
                            var timeStr = this._sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.TIME);
                            ctData = this._btsExcel.GetCellValue(timeStr);

                            styleIndex = _styleDetailDateTime;
                        }
                        else
                        {
                            // COUNT goes through ToDisplayValue as a double, and its style is
                            // whatever GetCellValue chose for that value.
                            double txtValue = Curve.ToDisplayValue(this._file,
                            axisType,
                            this._sysUnit);

                            ctData = this._btsExcel.GetCellValue(txtValue);

                            styleIndex = ctData.s;
                        }

                        this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, styleIndex);
                    }

                    // 填入 Dbc值
                    this.OnWriteDataDbcValue(sw, ctData, preCount + 1, rowIndex, ref curColIdx);
                    // Closes the row after the value helper has appended one cell per signal from
                    // column 2 on. That helper receives preCount + 1, the same record the COUNT
                    // and ATIME cells were read from.
                    this._btsExcel.AddRowTail(sw);

                    // Reports rows done against rows in the slice, both counted from 1; e.g.
                    // startIndex 2000 and curCount 2500 give (1, 501) on the first record and
                    // (500, 501) on the last.
                    if (_currProgress != null)
                        _currProgress.UpdateProgress((uint)(preCount - startIndex + 1), (uint)(curCount - startIndex + 1));

                    // Once the underlying stream exceeds 10 MiB (10,485,760 bytes), FlushMemory is
                    // called on the sheet with that stream; the check runs only after a written
                    // row.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }
        }

        /// <summary>
        /// Writes SMBus header cells in two passes, numeric registers first and then string
        /// registers. The unit and value helpers keep the same two-pass order, so a string column
        /// never shifts under a numeric header.
        /// </summary>
        private void OnWriteDataSmbusName(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile))
                {
                    return;
                }

                // 取得目前所有 Smbus Value
                foreach (Tuple<AxisType, string[], BitRegister> pair in ((NdcFile)this._file).GetAllSmbus())
                {
                    // Numeric registers use Name and get a "(unit)" suffix under the same two-flag
                    // rule as the DBC names.
                    string szHeader = pair.Item3.Name;

                    // Add unit to signal name
                    if (!string.IsNullOrWhiteSpace(pair.Item3.Unit) &&
                        CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                    {
                        szHeader += "(" + pair.Item3.Unit + ")";
                    }

                    ctData = this._btsExcel.GetCellValue(szHeader);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }

                // 取得目前所有 Smbus String
                foreach (BitRegister pair in ((NdcFile)this._file).GetAllSmbusString())
                {
                    // String registers follow on from the column where the numeric pass stopped,
                    // with the same suffix rule.
                    string szHeader = pair.Name;

                    // Add unit to signal name
                    if (!string.IsNullOrWhiteSpace(pair.Unit) &&
                        CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                    {
                        szHeader += "(" + pair.Unit + ")";
                    }

                    ctData = this._btsExcel.GetCellValue(szHeader);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the SMBus unit row in the same two-pass order as the names: numeric registers,
        /// then string registers, with blank units written as empty cells.
        /// </summary>
        private void OnWriteDataSmbusUnit(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                // 取得目前所有 Smbus Value 的單位
                foreach (Tuple<AxisType, string[], BitRegister> pair in ((NdcFile)this._file).GetAllSmbus())
                {
                    string szUnit = "";
                    if (!String.IsNullOrWhiteSpace(pair.Item3.Unit))
                    {
                        szUnit = pair.Item3.Unit;
                    }

                    ctData = this._btsExcel.GetCellValue(szUnit);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrRight);
                }

                // 取得目前所有 Smbus String 的單位
                foreach (BitRegister pair in ((NdcFile)this._file).GetAllSmbusString())
                {
                    string szUnit = "";
                    if (!String.IsNullOrWhiteSpace(pair.Unit))
                    {
                        // Appending to the empty string gives the same result as assigning the
                        // unit.
                        szUnit += pair.Unit;
                    }

                    ctData = this._btsExcel.GetCellValue(szUnit);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrRight);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes one row's SMBus values: numeric registers as doubles read at record iSeqID, then
        /// string registers.
        /// </summary>
        private void OnWriteDataSmbusValue(StreamWriter sw, CT_Cell ctData, uint iSeqID, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                // 開始填入目前所有 Smbus Value 的值
                foreach (Tuple<AxisType, string[], BitRegister> pair in ((NdcFile)this._file).GetAllSmbus())
                {
                    // The seek key is built from the register's AuxID with the same GetDBCKey
                    // function the DBC and custom-variable helpers use.
                    this._file.Seek(AuxKey.GetDBCKey((int)pair.Item3.AuxID), iSeqID);
                    Double tmp = (((NdcFile)(this._file)).SmbusValue(pair.Item3));

                    ctData = this._btsExcel.GetCellValue(tmp);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, ctData.s);
                }

                // 開始填入目前所有 Smbus String 的值
                foreach (BitRegister pair in ((NdcFile)this._file).GetAllSmbusString())
                {
                    // String registers take StringData straight from the register object, with no
                    // Seek for this record.
                    ctData = this._btsExcel.GetCellValue(pair.StringData);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, ctData.s);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the SMBus sheet with the same layout as the DBC sheet. Unlike the others, its
        /// whole body is inside one try block, so a failure part-way leaves the rows already
        /// streamed and logs the error.
        /// </summary>
        private void OnWriteSmbus(EventWriteSheet e)
        {
            try
            {
                if (!(this._file is NdcFile))
                {
                    return;
                }

                // The sheet is skipped when the file carries no SMBus data, so no title or header
                // is written either.
                if (((NdcFile)this._file).Smbus == null)
                {
                    return;
                }

                StreamWriter sw = e.stream;

                CT_Cell ctData;

                int rowIndex = CustomReport.AuxDataStartRow - 1;
                {
                    this._btsExcel.AddRowHead(sw, rowIndex, 0);
                    // "SMBUS" goes in column 2 of the title row, above the first register column.
                    ctData = this._btsExcel.GetCellValue("SMBUS");
                    this._btsExcel.AddCell(sw, rowIndex, 2, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                    this._btsExcel.AddRowTail(sw);
                }

                rowIndex++;
                {
                    this._btsExcel.AddRowHead(sw, rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        string strHeader = Curve.Text(axisType);
                        ctData = this._btsExcel.GetCellValue(strHeader);
                        this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                    }

                    this.OnWriteDataSmbusName(sw, ctData, rowIndex, ref curColIdx);
                    this._btsExcel.AddRowTail(sw);
                }

                // 如果不要 Unit in title 且要 Unit in table 才要輸出
                if (!CustomReport.UnitAppendTitle && CustomReport.UnitInTable)
                {
                    // Same unit-row rule as the DBC sheet: written only when units are in the
                    // table but not in the titles.
                    rowIndex++;
                    {
                        this._btsExcel.AddRowHead(sw, rowIndex, 0);

                        int curColIdx = 0;
                        List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                        foreach (AxisType axisType in typeList)
                        {
                            curColIdx++;
                        }

                        this.OnWriteDataSmbusUnit(sw, ctData, rowIndex, ref curColIdx);
                        this._btsExcel.AddRowTail(sw);
                    }
                }

                int nCount = 0;
                int nSetuped = 0;
                // Slice bounds follow the same arithmetic as the DBC sheet; e.g. ExcelMaxRow 1000
                // and _workBookIndex 0 give records 1..1000, or fewer when DataCount is smaller.
                uint startIndex = (uint)(_workBookIndex * this._sysDA.ExcelMaxRow);
                uint preCount = startIndex;
                uint curCount = preCount + (uint)this._sysDA.ExcelMaxRow;

                if (curCount > this._file.DataCount())
                    curCount = preCount + this._file.DataCount() % (uint)this._sysDA.ExcelMaxRow;

                // Called once, after the slice bounds are known and before the first record is
                // read.
                GetAllLogData();

                for (; preCount < curCount; preCount++)
                {
                    // Re-seeks with key 0 on every iteration, since the value helper leaves the
                    // file on an aux key.
                    this._file.Seek(0, preCount + 1);

                    if (this._file.IsOK() && this.EnableRecord(ref nCount, ref nSetuped))
                    {
                        this._btsExcel.AddRowHead(sw, ++rowIndex, 0);

                        int curColIdx = 0;
                        List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                        foreach (AxisType axisType in typeList)
                        {
                            uint styleIndex;

                            if (axisType == AxisType.ATIME)
                            {
                                var timeStr = this._sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.TIME);
                                ctData = this._btsExcel.GetCellValue(timeStr);

                                styleIndex = _styleDetailDateTime;
                            }
                            else
                            {
                                double txtValue = Curve.ToDisplayValue(this._file,
                                    axisType,
                                    this._sysUnit);

                                ctData = this._btsExcel.GetCellValue(txtValue);

                                styleIndex = ctData.s;
                            }

                            this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, styleIndex);
                        }

                        // 填入 Smbus值
                        this.OnWriteDataSmbusValue(sw, ctData, preCount + 1, rowIndex, ref curColIdx);
                        // Closes a row that holds COUNT, ATIME, the numeric register values and
                        // then the string register values.
                        this._btsExcel.AddRowTail(sw);

                        // Progress is measured in records of this slice, not rows written, so
                        // skipped records still move it on.
                        if (_currProgress != null)
                            _currProgress.UpdateProgress((uint)(preCount - startIndex + 1), (uint)(curCount - startIndex + 1));

                        // Same 10 MiB threshold and flush call as the other sheets.
                        if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                            ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs any failure; rows already sent to the stream are not removed.
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes one header cell per custom variable, using Name plus an optional "(unit)" suffix
        /// under the two-flag rule.
        /// </summary>
        private void OnWriteDataCustomVarName(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile))
                {
                    return;
                }

                // 取得目前所有 Custom Var
                foreach (Tuple<AxisType, string[], CustomVar> pair in ((NdcFile)this._file).GetAllCustomVar())
                {
                    // Order comes from GetAllCustomVar, which the unit and value helpers also
                    // enumerate, keeping the three rows aligned.
                    string szHeader = pair.Item3.Name;

                    // Add unit to signal name
                    if (!string.IsNullOrWhiteSpace(pair.Item3.Unit) &&
                        CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                    {
                        szHeader += "(" + pair.Item3.Unit + ")";
                    }

                    ctData = this._btsExcel.GetCellValue(szHeader);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the custom-variable unit row, one right-aligned cell per variable, with blank
        /// units written as empty strings.
        /// </summary>
        private void OnWriteDataCustomVarUnit(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                // 取得目前所有 Custom Var 的單位
                foreach (Tuple<AxisType, string[], CustomVar> pair in ((NdcFile)this._file).GetAllCustomVar())
                {
                    string szUnit = "";
                    if (!String.IsNullOrWhiteSpace(pair.Item3.Unit))
                    {
                        szUnit = pair.Item3.Unit;
                    }

                    ctData = this._btsExcel.GetCellValue(szUnit);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrRight);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes one row's custom-variable values for record iSeqID, one double cell per variable.
        /// </summary>
        private void OnWriteDataCustomVarValue(StreamWriter sw, CT_Cell ctData, uint iSeqID, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (!(this._file is NdcFile)) { return; }

                // 開始填入目前所有 Custom Var 的值
                foreach (Tuple<AxisType, string[], CustomVar> pair in ((NdcFile)this._file).GetAllCustomVar())
                {
                    // Seeks to the variable's aux key at this record before CustomVarValue reads;
                    // the file is left on that key for the caller to re-seek.
                    this._file.Seek(AuxKey.GetDBCKey((int)pair.Item3.AuxID), iSeqID);
                    Double tmp = (((NdcFile)(this._file)).CustomVarValue(pair.Item3));

                    ctData = this._btsExcel.GetCellValue(tmp);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, ctData.s);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        /// <summary>
        /// Builds the custom-variable sheet with the same layout as the DBC sheet. It is skipped
        /// for non-NdcFile files and when there is no custom-variable group or the group list is
        /// empty.
        /// </summary>
        private void OnWriteCustomVar(EventWriteSheet e)
        {
            if (!(this._file is NdcFile))
            {
                return;
            }
            // The local has the same name as its type, so NdcFile.CusVarGroup below reads the
            // member from this instance.
            NdcFile NdcFile = (NdcFile)this._file;

            if (NdcFile.CusVarGroup == null || NdcFile.CusVarGroup.ListCusGroup.Count <= 0)
            {
                return;
            }

            StreamWriter sw = e.stream;

            CT_Cell ctData;
            int rowIndex = CustomReport.AuxDataStartRow - 1;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);
                // The title text comes from Resource.CustomVar rather than a literal.
                ctData = this._btsExcel.GetCellValue(Resource.CustomVar);
                this._btsExcel.AddCell(sw, rowIndex, 2, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                this._btsExcel.AddRowTail(sw);
            }

            rowIndex++;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);

                int curColIdx = 0;
                List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                foreach (AxisType axisType in typeList)
                {
                    string strHeader = Curve.Text(axisType);
                    ctData = this._btsExcel.GetCellValue(strHeader);
                    this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }

                this.OnWriteDataCustomVarName(sw, ctData, rowIndex, ref curColIdx);
                this._btsExcel.AddRowTail(sw);
            }

            // Unit row only when units are in the table but not appended to the titles.
            if (!CustomReport.UnitAppendTitle && CustomReport.UnitInTable)
            {
                rowIndex++;
                {
                    this._btsExcel.AddRowHead(sw, rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        curColIdx++;
                    }

                    this.OnWriteDataCustomVarUnit(sw, ctData, rowIndex, ref curColIdx);
                    this._btsExcel.AddRowTail(sw);
                }
            }

            int nCount = 0;
            int nSetuped = 0;
            // Same slice start as the other sheets, assigned to preCount first and then copied to
            // startIndex for the progress arithmetic.
            uint preCount = (uint)(_workBookIndex * this._sysDA.ExcelMaxRow);
            uint startIndex = preCount;
            uint curCount = preCount + (uint)this._sysDA.ExcelMaxRow;

            // Clamps the last slice; e.g. ExcelMaxRow 1000, index 1, DataCount 1200 gives 1000 +
            // 200 = 1200.
            if (curCount > this._file.DataCount())
                curCount = preCount + this._file.DataCount() % (uint)this._sysDA.ExcelMaxRow;

            for (; preCount < curCount; preCount++)
            {
                // Records are 1-based, and key 0 undoes the aux-key seek left by the previous
                // row's values.
                this._file.Seek(0, preCount + 1);
                if (this._file.IsOK() && this.EnableRecord(ref nCount, ref nSetuped))
                {
                    this._btsExcel.AddRowHead(sw, ++rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        uint styleIndex = 0;

                        if (axisType == AxisType.ATIME)
                        {
                            var timeStr = this._sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.TIME);
                            ctData = this._btsExcel.GetCellValue(timeStr);

                            styleIndex = _styleDetailDateTime;
                        }
                        else
                        {
                            double txtValue = Curve.ToDisplayValue(this._file,
                                axisType,
                                this._sysUnit);

                            ctData = this._btsExcel.GetCellValue(txtValue);

                            styleIndex = ctData.s;
                        }

                        this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, styleIndex);
                    }

                    // 填入 Custom Var 值
                    this.OnWriteDataCustomVarValue(sw, ctData, preCount + 1, rowIndex, ref curColIdx);
                    // Closes a row whose value cells start at column 2, in GetAllCustomVar order.
                    this._btsExcel.AddRowTail(sw);

                    // Progress counts from 1 against the slice size plus one, the same as the
                    // other sheets.
                    if (_currProgress != null)
                        _currProgress.UpdateProgress((uint)(preCount - startIndex + 1), (uint)(curCount - startIndex + 1));

                    // Same 10 MiB flush threshold as the other sheets.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }
        }

        /// <summary>
        /// Writes DfParam header cells from TypeName plus an optional UnitText suffix. It works on
        /// any file for which Is9s is true rather than needing an NdcFile cast, and writes nothing
        /// when _file is null.
        /// </summary>
        private void OnWriteDataDfParamName(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (this._file == null || !this._file.Is9s())
                {
                    return;
                }

                // 取得目前所有 DfParam
                foreach (Tuple<AxisType, string[], DfParam> pair in this._file.GetDfParam9s())
                {
                    // Order comes from GetDfParam9s, which the unit and value helpers call again,
                    // so all three rows follow the same list.
                    string szHeader = pair.Item3.TypeName;

                    // Add unit to signal name
                    if (!string.IsNullOrWhiteSpace(pair.Item3.UnitText) &&
                        CustomReport.UnitInTable && CustomReport.UnitAppendTitle)
                    {
                        szHeader += "(" + pair.Item3.UnitText + ")";
                    }

                    ctData = this._btsExcel.GetCellValue(szHeader);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the DfParam unit row from UnitText, with blank units written as empty cells so
        /// each parameter keeps its column.
        /// </summary>
        private void OnWriteDataDfParamUnit(StreamWriter sw, CT_Cell ctData, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (this._file == null || !this._file.Is9s()) { return; }

                // 取得目前所有 DfParam 的單位
                foreach (Tuple<AxisType, string[], DfParam> pair in this._file.GetDfParam9s())
                {
                    string szUnit = "";
                    if (!String.IsNullOrWhiteSpace(pair.Item3.UnitText))
                    {
                        szUnit = pair.Item3.UnitText;
                    }

                    ctData = this._btsExcel.GetCellValue(szUnit);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, this._btsExcel.StyleStrRight);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes one row's DfParam values. Each value is fetched as a string by its axis type, not
        /// by an aux key.
        /// </summary>
        private void OnWriteDataDfParamValue(StreamWriter sw, CT_Cell ctData, uint iSeqID, int nRowIndex, ref int nColIndex)
        {
            try
            {
                if (this._file == null || !this._file.Is9s()) { return; }

                // 開始填入目前所有 DfParam 的值
                foreach (Tuple<AxisType, string[], DfParam> pair in this._file.GetDfParam9s())
                {
                    // Seeks with key 0 at record iSeqID before every parameter. The values are
                    // selected by Item1 inside GetDfParamValueStr, not by repositioning on a
                    // per-item key.
                    this._file.Seek(0, iSeqID);
                    var tmp = this._file.GetDfParamValueStr(pair.Item1);

                    // The string goes through GetConvertCellValue rather than GetCellValue, and
                    // the resulting type and style are written as returned.
                    ctData = this._btsExcel.GetConvertCellValue(tmp);
                    this._btsExcel.AddCell(sw, nRowIndex, nColIndex++, ctData.v, ctData.t, ctData.s);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the DfParam sheet with the same layout as the others. It is skipped when the file
        /// is null, is not Is9s, or has no parameters.
        /// </summary>
        private void OnWriteDfParam(EventWriteSheet e)
        {
            if (this._file == null || !this._file.Is9s())
            {
                return;
            }
            // The list is fetched once here for the emptiness check; the helpers fetch it again on
            // each call.
            List<Tuple<AxisType, string[], DfParam>> dfList = this._file.GetDfParam9s();

            if (dfList == null || dfList.Count <= 0)
            {
                return;
            }

            StreamWriter sw = e.stream;

            CT_Cell ctData;
            int rowIndex = CustomReport.AuxDataStartRow - 1;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);
                // The title cell uses the same Resource.CustomVar text as the custom-variable
                // sheet.
                ctData = this._btsExcel.GetCellValue(Resource.CustomVar);
                this._btsExcel.AddCell(sw, rowIndex, 2, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                this._btsExcel.AddRowTail(sw);
            }

            rowIndex++;
            {
                this._btsExcel.AddRowHead(sw, rowIndex, 0);

                int curColIdx = 0;
                List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                foreach (AxisType axisType in typeList)
                {
                    string strHeader = Curve.Text(axisType);
                    ctData = this._btsExcel.GetCellValue(strHeader);
                    this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, this._btsExcel.StyleStrMiddle);
                }

                this.OnWriteDataDfParamName(sw, ctData, rowIndex, ref curColIdx);
                this._btsExcel.AddRowTail(sw);
            }

            // Unit row only when units are in the table but not appended to the titles; the first
            // two columns are left empty.
            if (!CustomReport.UnitAppendTitle && CustomReport.UnitInTable)
            {
                rowIndex++;
                {
                    this._btsExcel.AddRowHead(sw, rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        curColIdx++;
                    }

                    this.OnWriteDataDfParamUnit(sw, ctData, rowIndex, ref curColIdx);
                    this._btsExcel.AddRowTail(sw);
                }
            }

            int nCount = 0;
            int nSetuped = 0;
            // Slice start and clamp match the other three sheets, so every sheet of one workbook
            // covers the same records.
            uint preCount = (uint)(_workBookIndex * this._sysDA.ExcelMaxRow);
            uint startIndex = preCount;
            uint curCount = preCount + (uint)this._sysDA.ExcelMaxRow;

            if (curCount > this._file.DataCount())
                curCount = preCount + this._file.DataCount() % (uint)this._sysDA.ExcelMaxRow;

            for (; preCount < curCount; preCount++)
            {
                // Records are 1-based. The value helper also seeks with key 0, but this seek still
                // has to come first so that IsOK and the leading columns read this record.
                this._file.Seek(0, preCount + 1);
                if (this._file.IsOK() && this.EnableRecord(ref nCount, ref nSetuped))
                {
                    this._btsExcel.AddRowHead(sw, ++rowIndex, 0);

                    int curColIdx = 0;
                    List<AxisType> typeList = new List<AxisType>() { AxisType.COUNT, AxisType.ATIME };
                    foreach (AxisType axisType in typeList)
                    {
                        uint styleIndex = 0;

                        if (axisType == AxisType.ATIME)
                        {
                            var timeStr = this._sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.TIME);
                            ctData = this._btsExcel.GetCellValue(timeStr);

                            styleIndex = _styleDetailDateTime;
                        }
                        else
                        {
                            double txtValue = Curve.ToDisplayValue(this._file,
                                axisType,
                                this._sysUnit);

                            ctData = this._btsExcel.GetCellValue(txtValue);

                            styleIndex = ctData.s;
                        }

                        this._btsExcel.AddCell(sw, rowIndex, curColIdx++, ctData.v, ctData.t, styleIndex);
                    }

                    // 填入 DfParam 值
                    this.OnWriteDataDfParamValue(sw, ctData, preCount + 1, rowIndex, ref curColIdx);
                    // Closes a row that holds COUNT, ATIME and one converted value per parameter.
                    this._btsExcel.AddRowTail(sw);

                    // Progress counts from 1 against the slice size plus one.
                    if (_currProgress != null)
                        _currProgress.UpdateProgress((uint)(preCount - startIndex + 1), (uint)(curCount - startIndex + 1));

                    // Same 10 MiB check and flush as the other sheets.
                    if (e.stream.BaseStream.Length > 10 * 1024 * 1024)
                        ((XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }
        }
    }
}
