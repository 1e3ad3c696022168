/*
 * Exports a test record to one or more Excel workbooks, laid out in three layers: a row per cycle,
 * a row per step and a row per recorded data point, under three matching header rows. Run counts
 * the rows the export needs, creates a workbook whose sheet carries a write handler, and saves it.
 * Run never calls the row writers itself; they run from that handler when the sheet data is
 * written out, and they take either the displayed tree rows (visual report) or a full walk of
 * cycles, steps and sequence IDs (general report). When the count exceeds the configured row
 * limit, Run saves further workbooks with a _1, _2 suffix, each with a fresh sheet and styles. The
 * writers then resume where the previous file stopped: the visual path by offsetting with the
 * workbook index, the general path through cursors kept in fields. Style IDs made in InitStyle are
 * stored in fields that every row writer reads, and every row is padded with empty cells to a
 * common column count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.OpenXmlFormats.Spreadsheet;
using CT_SheetData = NPOIStream.CT_SheetData;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;
using Common.Resource;

namespace BTSDALib.Export
{
  /// <summary>
  /// Holds the state shared by all the workbooks one Run may produce: the workbook index, the
  /// resume cursors for the general report, and the column count and style IDs of the current
  /// workbook.
  /// </summary>
  public class ExportGeneralExcel : ExportGeneralBase
  {
    /// <summary>
    /// Zero-based number of the workbook being written: 0 is the file at ReportPath, and n is the
    /// file with suffix _n. The visual report multiplies it by ExcelMaxRow to find its first
    /// display row.
    /// </summary>
    private int _workBookIndex;
    /// <summary>
    /// Resume cursors for the general report. They persist from one workbook to the next, so the
    /// next file's handler skips the cycles, steps and sequence IDs already written and does not
    /// repeat the cycle or step row of the one in progress.
    /// </summary>
    private uint _currCycleID;
    private int _currStepIndex;
    /// <summary>
    /// Last sequence ID handed to a detail row; IDs at or below it are skipped.
    /// </summary>
    private uint _currSeqID;
    /// <summary>
    /// Width of every written row: the largest of the cycle, step and detail column counts from
    /// CreateSheet. Shorter layers are padded with empty cells up to it.
    /// </summary>
    private int _colCount;
    /// <summary>
    /// Style IDs returned by BtsExcel. InitStyle refills them each time a workbook is created,
    /// before that workbook's sheet data is written.
    /// </summary>
    private uint _styleCycleHead;
    private uint _styleStepHead;
    private uint _styleDetailHead;
    private uint _styleDetailRight;
    private uint _styleStepRight;
    private uint _styleCycleTime;
    private uint _styleStepTime;
    private uint _styleDetailTime;
    private uint _styleDetailDateTime;

    /// <summary>
    /// Replaced with a new instance for every extra workbook in Run.
    /// </summary>
    private BtsExcel _btsExcel = new BtsExcel();
    /// <summary>
    /// Number of files the row count calls for: the ceiling of the rows over ExcelMaxRow, and at
    /// least 1.
    /// </summary>
    private int _WorkBookCount = 1;

    /// <summary>
    /// Counts the rows, builds and saves the first workbook, then any extra ones. Errors are logged
    /// and the first message is kept in _errCode rather than thrown.
    /// </summary>
    public override void Run(SysConfigParam sysConfig,
      IBTSFile file,
      string strProductVersion,
      ITestInfo testInfo,
      ReportBase.IProgress progress)
    {
      try
      {
        LogFile.LogDebug("启动导出");
        base.Run(sysConfig, file, strProductVersion, testInfo, progress);
        uint nRowCount = 0;

        //获取总行数
        if (IsVisualReport)
        {
          // Visual report: one output row per displayed tree row.
          nRowCount = (uint)_testInfo.GetDisplayRows().Count();
        }
        else
        {
          //计算总数据计数
          foreach (CycleParam cycle in _listCycle)
          {
            nRowCount++;

            foreach (StepParam step in cycle.ListStep)
            {
              nRowCount++;
              nRowCount += step.DataCount;
            }
          }
        }

        LogFile.LogDebug("创建表");
        // CreateSheet hooks the write handler and InitStyle fills the style fields; both must run
        // before SaveExcel because the rows are written from the handler, not here.
        XSSFWorkbook workbook = _btsExcel.CreateWorkBook(_productVersion, "Normal Report", HorizontalAlignment.Right);
        CreateSheet(workbook);
        InitStyle(workbook);
        // First workbook; the visual report reads this index to pick its slice of display rows.
        _workBookIndex = 0;

        //如果行数超过最大行数，进行分割sheet
        _WorkBookCount = 1;
        // Ceiling division. Example: 250000 rows with ExcelMaxRow 100000 give 250000 / 100000 = 2,
        // and the remainder of 50000 adds one, giving 3.
        if (nRowCount > _sysDA.ExcelMaxRow)
        {
          _WorkBookCount = (int)(nRowCount / _sysDA.ExcelMaxRow);

          //余数不为0再加1
          if (nRowCount % _sysDA.ExcelMaxRow != 0)
          {
            _WorkBookCount += 1;
          }
        }

        string strExcelPath = ReportPath;
        // Rows reach the file only through SheetData_OnWriteSheet as the sheet data is written
        // out. The handler stops after ExcelMaxRow data rows and leaves the cursors set for the
        // next file.
        _btsExcel.SaveExcel(workbook, strExcelPath);

        if (nRowCount > _sysDA.ExcelMaxRow)
        {
          // Each pass builds a new BtsExcel, workbook, sheet and style set and saves them as
          // name_N.ext. The loop goes on while rows remain beyond (index + 1) * ExcelMaxRow.
          // Example: with 250000 rows and a limit of 100000 it writes _1, where 200000 < 250000
          // holds, then _2, where 300000 < 250000 fails, giving three files in all.
          do
          {
            _workBookIndex += 1;
            // Builds dir\name_N.ext from ReportPath, so report.xlsx is followed by report_1.xlsx,
            // report_2.xlsx and so on in the same directory.
            string fileName = string.Format("{0}\\{1}_{2}{3}", Path.GetDirectoryName(strExcelPath),
              Path.GetFileNameWithoutExtension(strExcelPath), _workBookIndex, Path.GetExtension(strExcelPath));
            _btsExcel = new BtsExcel();
            workbook = _btsExcel.CreateWorkBook(_productVersion, "Normal Report", HorizontalAlignment.Right);
            CreateSheet(workbook);
            InitStyle(workbook);
            _btsExcel.SaveExcel(workbook, fileName);
          } while ((_workBookIndex + 1) * _sysDA.ExcelMaxRow < nRowCount);
        }
      }
      catch (Exception ex)
      {
        LogFile.LogErr(string.Format("ExportGeneralExcel {0}", ex.ToString()));
        // Only the first error is kept, so a message already set, for example by the write
        // handler, is not overwritten.
        if (string.IsNullOrEmpty(_errCode))
        {
          _errCode = ex.Message;
        }
      }
    }

    /// <summary>
    /// Registers the cell styles for the current workbook and stores their IDs. It must run once
    /// per workbook before its sheet data is written, because every row writer reads these fields.
    /// </summary>
    private void InitStyle(XSSFWorkbook workbook)
    {
      _styleCycleHead = _btsExcel.AddColorStyle(_sysDA.CycleLayerColor, false, workbook);
      _styleStepHead = _btsExcel.AddColorStyle(_sysDA.StepLayerColor, false, workbook);
      _styleDetailHead = _btsExcel.AddColorStyle(_sysDA.DetailLayerColor, false, workbook);
      _styleDetailRight = _btsExcel.AddColorStyle(_sysDA.DetailLayerColor, false, workbook, HorizontalAlignment.Right);
      _styleStepRight = _btsExcel.AddColorStyle(_sysDA.StepLayerColor, false, workbook, HorizontalAlignment.Right);

      // Number-format styles are registered for n = 0..10 in each layer color. The writers ask
      // GetStyle for an n in the same color, either parsed from the unit settings or fixed at 0,
      // 2, 4 or 5.
      for (uint idx = 0; idx <= 10; idx++)
      {
        _btsExcel.AddNumberFormatStyle(idx, _sysDA.CycleLayerColor, workbook, HorizontalAlignment.Right);
      }

      for (uint idx = 0; idx <= 10; idx++)
      {
        _btsExcel.AddNumberFormatStyle(idx, _sysDA.StepLayerColor, workbook, HorizontalAlignment.Right);
      }

      for (uint idx = 0; idx <= 10; idx++)
      {
        _btsExcel.AddNumberFormatStyle(idx, _sysDA.DetailLayerColor, workbook, HorizontalAlignment.Right);
      }

      // In "[hh]:mm:ss.000", [hh] lets elapsed hours run past 24 and .000 shows milliseconds;
      // there is one such style per layer color. The date-time style is used for TimeLongFormat
      // detail cells.
      _styleCycleTime = _btsExcel.AddTimeStyle("[hh]:mm:ss.000",
        _sysDA.CycleLayerColor, workbook, HorizontalAlignment.Right);
      _styleStepTime = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", _sysDA.StepLayerColor, workbook,
        HorizontalAlignment.Right);
      _styleDetailTime = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", _sysDA.DetailLayerColor, workbook,
        HorizontalAlignment.Right);
      _styleDetailDateTime = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", _sysDA.DetailLayerColor, workbook,
        HorizontalAlignment.Right);
    }

    /// <summary>
    /// Creates sheet1, sizes the columns, freezes the headers and hooks the row writer onto the
    /// sheet data.
    /// </summary>
    private XSSFSheet CreateSheet(XSSFWorkbook workbook)
    {
      XSSFSheet sheet = _btsExcel.CreateSheet(workbook, "sheet1", 0, true);
      // Columns per layer. The step layer adds one leading blank column and the detail layer adds
      // two, matching the blank cells that WriteHead, WriteStep and WriteDetail put first.
      int nCycleCol = AllCycleAxis.Count();
      int nStepCol = AllStepAxis.Count() + 1; //第一列作为循环编号计数列

      // With ExportAux, the step layer gains one column per step aux type. The detail layer gains
      // one per aux, DBC, SMBus, custom-variable and DF-parameter entry; these are the same lists
      // WriteHead and WriteDetail walk.
      if (ExportAux)
      {
        nStepCol += _listStepAuxDataType.Count();
      }

      int nDetailCol = AllDetailAxis.Count() + 2; //第一二列作为循环、工步编号计数列

      if (ExportAux)
      {
        nDetailCol += _listAuxDataType.Count;
        nDetailCol += _listDbcDataType.Count;
        nDetailCol += _listSmbusDataType.Count;
        nDetailCol += _listCustomVarDataType.Count;
        nDetailCol += _listDfParamDataType.Count;
      }

      // Every row is padded to this width. Example: 10 cycle axes, 12 step axes (13 columns) and
      // 20 detail axes (22 columns) give 22.
      _colCount = Math.Max(nCycleCol, Math.Max(nStepCol, nDetailCol));

      // Column 0 is narrow. From column 2 on, a column is wider when the detail axis it carries is
      // TimeLongFormat; the axis index is shifted by the two blank columns, so column 5 is wide
      // when _listDetailAxis[3] is TimeLongFormat. Columns beyond the detail list get the default
      // width.
      for (int nColIndex = 0; nColIndex < _colCount; nColIndex++)
      {
        if (nColIndex == 0)
        {
          _btsExcel.SetColWidth(sheet, nColIndex, 9);
        }
        else if (nColIndex >= 2 && nColIndex - 2 < _listDetailAxis.Count && _listDetailAxis[nColIndex - 2] == AxisType.TimeLongFormat)
        {
          _btsExcel.SetColWidth(sheet, nColIndex, 21);
        }
        else
        {
          _btsExcel.SetColWidth(sheet, nColIndex, 16);
        }
      }

      // Freezes the first three columns and the three header rows written by WriteHead.
      sheet.CreateFreezePane(3, 3);

      CT_Worksheet ctSheet = sheet.GetCTWorksheet();
      // Rows are not added to the sheet model; SheetData_OnWriteSheet writes them straight to the
      // stream the sheet data is written to.
      ctSheet.sheetData.OnWriteSheet += new CT_SheetData.WriteSheetEventHandle(SheetData_OnWriteSheet);

      return sheet;
    }

    private void SheetData_OnWriteSheet(object sender, CT_SheetData.EventWriteSheet e)
    {
      // Exceptions are logged and kept as the error code here. A failure leaves a truncated sheet,
      // and Run still saves the file.
      try
      {
        // IsVisualReport chooses the row source: the tree rows currently displayed, or every
        // cycle, step and record.
        if (IsVisualReport)
        {
          WriteVisualReport(sender, e);
        }
        else
        {
          WriteGeneralReport(sender, e);
        }

        LogFile.LogDebug(string.Format("完成写文件"));
      }
      catch (Exception ex)
      {
        LogFile.LogErr(string.Format("SheetData_OnWriteSheet  {0}", ex.ToString()));
        if (string.IsNullOrEmpty(_errCode))
        {
          _errCode = ex.Message;
        }
      }
    }

    /// <summary>
    /// Writes this workbook's slice of the displayed tree rows after the header. A cycle, step or
    /// detail index past its list stops the sheet early with a logged error. Detail rows read the
    /// record at their index and need the step they belong to.
    /// </summary>
    private void WriteVisualReport(object sender, CT_SheetData.EventWriteSheet e)
    {
      // currRecord holds the copy of the record being written, and lastRecord the previous detail
      // row, for columns such as DQDV that use it. lastRecord is cleared at every cycle and step
      // row.
      IBTSFile currRecord = null;
      IBTSFile lastRecord = null;
      //写文件头
      int nRowIndex = WriteHead(e.stream);

      List<TreeGridRow> row = _testInfo.GetDisplayRows();
      int totolRow = row.Count;
      StepParam step = null;
      StepParam lastStep = null;

      // Slice for this workbook: display rows from ExcelMaxRow * _workBookIndex on, at most
      // ExcelMaxRow of them. Example: with a limit of 100000 and workbook 2, i = 5 reads row
      // 200005.
      for (int i = 0; i < _sysDA.ExcelMaxRow; i++)
      {
        int nCurRow = i + _sysDA.ExcelMaxRow * _workBookIndex;

        if (nCurRow >= totolRow)
        {
          break;
        }

        TreeGridRow treeRow = row[nCurRow];

        if (treeRow.Type == DataType.Cycle)
        {
          if (treeRow.Index >= _listCycle.Count)
          {
            LogFile.LogErr(string.Format("WriteVisualReport 循环序号过大:{0}，循环总数:{1}", treeRow.Index, _listCycle.Count));

            // return ends the whole sheet, not just this row.
            return;
          }

          WriteCycle(e.stream, _listCycle[treeRow.Index], nRowIndex++);
          lastRecord = null;
        }
        else if (treeRow.Type == DataType.Step)
        {
          if (treeRow.Index >= _listStep.Count)
          {
            LogFile.LogErr(string.Format("WriteVisualReport 工步序号过大:{0}，工步总数:{1}", treeRow.Index, _listStep.Count));

            return;
          }

          // The step written before is passed so that TotalIR can use it.
          WriteStep(e.stream, _listStep[treeRow.Index], lastStep, nRowIndex++);
          step = _listStep[treeRow.Index];
          lastRecord = null;
          lastStep = _listStep[treeRow.Index];
        }
        else if (treeRow.Type == DataType.Detail)
        {
          // Seeks with key 0 to the sequence ID the row carries. A record that does not read back
          // as OK gets no row.
          if (treeRow.Index > _file.DataCount(0, 0))
          {
            LogFile.LogErr(string.Format("WriteVisualReport 数据序号过大:{0}，数据总数:{1}", treeRow.Index,
              _file.DataCount(0, 0)));

            return;
          }

          _file.Seek(0, (uint)treeRow.Index);

          if (!_file.IsOK())
          {
            continue;
          }

          // A workbook that starts inside a step has seen no step row yet, so the nearest step row
          // above it in the display list supplies the step. If none exists, the detail row is
          // dropped.
          if (step == null)
          {
            for (int stepIdx = nCurRow - 1; stepIdx >= 0; stepIdx--)
            {
              if (row[stepIdx].Type == DataType.Step)
              {
                step = _listStep[row[stepIdx].Index];

                break;
              }
            }

            if (step == null)
            {
              LogFile.LogErr(string.Format("WriteVisualReport 获取工步信息为空"));

              continue;
            }
          }

          // The first record allocates a copy with Clone(); later records pass that copy to
          // Clone(currRecord) to refill it.
          if (currRecord == null)
          {
            currRecord = _file.Clone();
          }
          else
          {
            _file.Clone(currRecord);
          }

          WriteDetail(step, e.stream, nRowIndex++, currRecord, lastRecord);
          
          // After the row is written, its record becomes lastRecord for the next detail row, with
          // the same allocate-once pattern.
          if (lastRecord == null)
          {
            lastRecord = currRecord.Clone();
          }
          else
          {
            currRecord.Clone(lastRecord);
          }

          // Once the stream's base length passes 10 MiB (10,485,760 bytes), the sheet's
          // FlushMemory is called with that stream.
          if (e.stream.BaseStream.Length > 1024 * 1024 * 10) // Magic Number 10Mb Cache
          {
            var sheet = (XSSFSheet)e.Sheet;
            sheet.FlushMemory(e.stream);
          }
        }
        else
        {
          LogFile.LogErr(string.Format("WriteVisualReport 未定义数据类型:{0}", treeRow.Type));
        }

        // Progress counts display rows over the full display list, so later workbooks continue
        // from where the previous one stopped.
        _currProgress.UpdateProgress(nCurRow, totolRow);
      }
    }

    /// <summary>
    /// Walks cycles, steps and sequence IDs in order, resuming from the cursor fields, and writes
    /// at most ExcelMaxRow rows after the header, counting cycle, step and detail rows together.
    /// </summary>
    private void WriteGeneralReport(object sender, CT_SheetData.EventWriteSheet e)
    {
      IBTSFile currRecord = null;
      //写文件头
      int nRowIndex = WriteHead(e.stream);
      // Number of header rows (3), subtracted so that only data rows count toward the limit.
      int nHeadRows = nRowIndex;
      StepParam lastStep = null;

      foreach (CycleParam cycle in _listCycle)
      {
        // Cycles below the cursor were finished in an earlier workbook. A cursor equal to the
        // cycle ID means this cycle was started there, so its row is not repeated; only a new ID
        // writes a cycle row.
        if (cycle.CycleID < _currCycleID)
        {
          continue;
        }

        if (cycle.CycleID != _currCycleID)
        {
          WriteCycle(e.stream, cycle, nRowIndex++);
          _currCycleID = cycle.CycleID;
        }

        foreach (StepParam step in cycle.ListStep)
        {
          // Same rule for steps: lower indexes are skipped, and the current one continues without
          // a new step row.
          if (step.StepIndex < _currStepIndex)
          {
            continue;
          }

          if (step.StepIndex != _currStepIndex)
          {
            _currStepIndex = step.StepIndex;
            WriteStep(e.stream, step, lastStep, nRowIndex++);
          }

          // Reset for each step, so the first record of each step, and of each workbook, is
          // written with no previous record.
          IBTSFile lastRecord = null;

          // Sequence IDs at or below _currSeqID were written in an earlier workbook. The cursor
          // moves before the OK check, so a record that fails to read is not retried in the next
          // file.
          for (uint i = step.StartSeqID; i <= step.EndSeqID; i++)
          {
            if (i <= _currSeqID)
            {
              continue;
            }

            _currSeqID = i;
            _file.Seek(0, i);

            if (!_file.IsOK())
            {
              continue;
            }

            if (currRecord == null)
            {
              currRecord = _file.Clone();
            }
            else
            {
              _file.Clone(currRecord);
            }

            WriteDetail(step, e.stream, nRowIndex++, currRecord, lastRecord);
            
            if (lastRecord == null)
            {
              lastRecord = currRecord.Clone();
            }
            else
            {
              currRecord.Clone(lastRecord);
            }

            // Progress is the sequence ID over the file's record count, not the number of rows.
            _currProgress.UpdateProgress(i, _file.DataCount(0, 0));

            // The header rows are not counted, so each file holds ExcelMaxRow rows besides the
            // header. All three loops stop at this limit; the next workbook resumes from the
            // cursors.
            if (nRowIndex - nHeadRows >= _sysDA.ExcelMaxRow)
            {
              break;
            }

            if (e.stream.BaseStream.Length > 1024 * 1024 * 10) // Magic Number 10Mb Cache
            {
              var sheet = (XSSFSheet)e.Sheet;
              sheet.FlushMemory(e.stream);
            }
          }

          // The row limit breaks out of the step loop here and out of the cycle loop below;
          // lastStep is not updated for a step that is cut short.
          if (nRowIndex - nHeadRows >= _sysDA.ExcelMaxRow)
          {
            break;
          }

          lastStep = step;
        }

        if (nRowIndex - nHeadRows >= _sysDA.ExcelMaxRow)
        {
          return;
        }
      }
    }

    /// <summary>
    /// Writes the three header rows (cycle titles, step titles, detail titles), each in its layer
    /// color and padded to _colCount, and returns 3, the index of the first data row.
    /// </summary>
    private int WriteHead(StreamWriter sw)
    {
      CT_Cell cell = new CT_Cell();
      CT_Cell nullcell = new CT_Cell();
      int nRow = 0;
      int nCol = 0;

      _btsExcel.AddRowHead(sw, nRow, 0);

      foreach (AxisType axisType in _listCycleAxis)
      {
        string strTitle = GetTitle(axisType, AuxDataType.type.None, 0, null);
        cell = _btsExcel.GetCellValue(strTitle);
        _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleCycleHead);
      }

      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRow, i, nullcell.v, nullcell.t, _styleCycleHead);
      }

      _btsExcel.AddRowTail(sw);
      nRow++;
      nCol = 0;

      _btsExcel.AddRowHead(sw, nRow, 0);
      // This leading blank cell lines up with the blank first cell that WriteStep puts on every
      // step row.
      _btsExcel.AddCell(sw, nRow, nCol++, nullcell.v, nullcell.t, _styleStepHead); //步次编号计数单元

      foreach (AxisType axisType in _listStepAxis)
      {
        string strTitle = GetTitle(axisType, AuxDataType.type.None, 0, null);
        cell = _btsExcel.GetCellValue(strTitle);
        _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleStepHead);
      }

      // Step aux titles follow the step axes in the same order that WriteStep writes their values.
      if (ExportAux)
      {
        foreach (AuxDataTypeItem auxDataTypeItem in _listStepAuxDataType)
        {
          string strTitle = GetTitle(auxDataTypeItem);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleStepHead);
        }
      }

      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRow, i, nullcell.v, nullcell.t, _styleStepHead);
      }

      _btsExcel.AddRowTail(sw);
      nRow++;
      nCol = 0;

      _btsExcel.AddRowHead(sw, nRow, 0);
      _btsExcel.AddCell(sw, nRow, nCol++, nullcell.v, nullcell.t, _styleDetailHead); //循环编号计数单元
      _btsExcel.AddCell(sw, nRow, nCol++, nullcell.v, nullcell.t, _styleDetailHead); //步次编号计数单元

      // Detail titles after the two blanks must follow the exact order in which WriteDetail writes
      // cells: main axes, aux types, DBC, SMBus, custom variables, then DF parameters. A change to
      // either method must be made in both.
      foreach (AxisType axisType in _listDetailAxis)
      {
        string strTitle = GetTitle(axisType, AuxDataType.type.None, 0, null);
        cell = _btsExcel.GetCellValue(strTitle);
        _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
      }

      if (ExportAux)
      {
        foreach (AuxDataTypeItem auxDataTypeItem in _listAuxDataType)
        {
          string strTitle = GetTitle(auxDataTypeItem);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
        }

        foreach (Tuple<AxisType, string[], DBCSignal> dbc in _listDbcDataType)
        {
          string strTitle = GetTitle(dbc.Item1, AuxDataType.type.None, 0, dbc.Item3);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
        }

        foreach (Tuple<AxisType, string[], BitRegister> dbc in _listSmbusDataType)
        {
          string strTitle = GetTitle(dbc.Item1, AuxDataType.type.None, 0, dbc.Item3);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
        }

        foreach (Tuple<AxisType, string[], CustomVar> dbc in _listCustomVarDataType)
        {
          string strTitle = GetTitle(dbc.Item1, AuxDataType.type.None, 0, dbc.Item3);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
        }

        foreach (Tuple<AxisType, string[], DfParam> dfParam in _listDfParamDataType)
        {
          string strTitle = GetTitle(dfParam.Item1, AuxDataType.type.None, 0, dfParam.Item3);
          cell = _btsExcel.GetCellValue(strTitle);
          _btsExcel.AddCell(sw, nRow, nCol++, cell.v, cell.t, _styleDetailHead);
        }
      }

      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRow, i, nullcell.v, nullcell.t, _styleDetailHead);
      }

      _btsExcel.AddRowTail(sw);

      return nRow + 1;
    }

    /// <summary>
    /// Writes one cycle summary row. Each cycle axis gets a value computed from the cycle, some of
    /// which also need the file, the cycle list or the channel, and a number style chosen from the
    /// unit settings or fixed.
    /// </summary>
    private void WriteCycle(StreamWriter sw, CycleParam cycle, int nRowIndex)
    {
      // Range used when no channel is available; otherwise the channel's ChgParalRange is used.
      float fChgParalRange = 1000;
      Channel chl = _testInfo.GetChl();

      if (chl != null)
      {
        fChgParalRange = chl.ChgParalRange;
      }

      CT_Cell cell = new CT_Cell();
      int nCol = 0;

      _btsExcel.AddRowHead(sw, nRowIndex, 0);

      foreach (AxisType axisType in _listCycleAxis)
      {
        // The unit's string from GetRadioStr is parsed into n for GetStyle. When the string is
        // blank and the unit index is above D_NaN, Unit.GetRadio supplies it; a string that does
        // not parse leaves n at 0.
        Unit.UnitIndex ui = _sysUnit.GetUnitIndex(UnitType(axisType, _rateType));
        string strRadio = _sysUnit.GetRadioStr(ui, fChgParalRange);

        if (string.IsNullOrWhiteSpace(strRadio) && ui > Unit.UnitIndex.D_NaN)
        {
          strRadio = Unit.GetRadio(ui, fChgParalRange).ToString();
        }

        int n = 0;
        Int32.TryParse(strRadio, out n);
        uint nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);

        // Cycle IDs use the n = 0 style.
        if (axisType == AxisType.CycleID)
        {
          n = 0;
          nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
        }

        switch (axisType)
        {
          // This column, EngEfficiency, CCCapPercent, PCPercent and MaxIR override the style with
          // n = 2.
          case AxisType.EigthCCap:
          {
            double dValue = cycle.GetChgDchgEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
            cell = _btsExcel.GetCellValue(dValue);
            n = 2;
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;
          case AxisType.EngEfficiency:
          {
            double dValue =
              cycle.GetEngEff(_sysDA.GetChgDchgEff(_testInfo.GetChl(), _testInfo.GetNdaxConfig()));
            cell = _btsExcel.GetCellValue(dValue);
            n = 2;
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;
          case AxisType.CCCap:
          {
            double dValue = 0;

            // Without a channel there is no voltage range to pass, so the value stays 0 before
            // unit conversion.
            if (chl != null)
            {
              dValue = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
            }

            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Cap_mAh);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          // GetCCCap as a percent of the cycle's CCap: 800 over 1000 gives 80. A zero CCap or a
          // missing channel gives 0.
          case AxisType.CCCapPercent:
          {
            double dValue = 0;

            if (chl != null)
            {
              double dCCCap = cycle.GetCCCap(_testInfo.GetStep(), _file, chl.VoltRange);
              double dCCap = cycle.CCap; //原始容量

              if (!Common.BTS.IsZero(dCCap))
              {
                dValue = dCCCap * 100 / dCCap;
              }
              else
              {
                dValue = 0;
              }
            }

            cell = _btsExcel.GetCellValue(dValue);

            n = 2;
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;
          case AxisType.PCCap:
          {
            double dValue = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Cap_mAh);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.PCCapTime:
          {
            double dPCCap = cycle.GetPlatPlatTime(_file, _sysDA, _testInfo.GetNdaxConfig());

            string strValue = _sysUnit.ToDisplayValueStr(dPCCap, Unit.type.Time, fChgParalRange, false, 0);
            cell = _btsExcel.GetCellValue(strValue);
            // Time columns are written as formatted strings in the cycle time style rather than as
            // numbers.
            nStyle = _styleCycleTime;
          }
            break;
          case AxisType.PCRate:
          {
            double dValue = cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig());
            // The value is converted to mAh and then passed to GetRate; n keeps its unit-derived
            // value.
            dValue = SystemUnit.ToDisplayValue(dValue, Unit.UnitIndex.mAh);
            dValue = Curve.GetRate(dValue, _testInfo.GetNdaxConfig(),
              _testInfo.GetStep(), _sysUnit, true);
            cell = _btsExcel.GetCellValue(dValue);
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;
          case AxisType.PCPercent:
          {
            double dValue = 0;
            double dTotalCCap = cycle.GetPlatTotalCap(_sysDA);//主恒流容量(限制电压影响)

            // A zero total leaves the percentage at 0 instead of dividing.
            if (!Common.BTS.IsZero(dTotalCCap))
            {
              dValue = (cycle.GetPlatCap(_file, _sysDA, _testInfo.GetNdaxConfig()) * 100) / dTotalCCap;
            }

            cell = _btsExcel.GetCellValue(dValue);

            n = 2;
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;

          case AxisType.ChgSupperCap:
          {
            double dValue = cycle.GetChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Cap_F);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.ChgSupperCapEfficiency:
          {
            double dValue = cycle.GetDChgSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Cap_F);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.AvgSupperCapWorkVoltage:
          {
            double dValue = cycle.GetMidVolt(_file);
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;

          case AxisType.MaxIR:
          {
            double dValue = cycle.GetDChgFadingRate(_listCycle, _sysDA.GetAttCycleID(_testInfo.GetNdaxConfig()));
            cell = _btsExcel.GetCellValue(dValue);
            n = 2;
            nStyle = _btsExcel.GetStyle(n, _sysDA.CycleLayerColor);
          }
            break;
          case AxisType.ChgIR:
          {
            double dValue = cycle.GetChgIR(_listCycle, _file);
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Ir_mR);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.DChgIR:
          {
            double dValue = cycle.GetDChgIR(_listCycle, _file);
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Ir_mR);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;

          default:
          {
            double dValue = cycle.ToDisplayValue(axisType, _sysUnit,
              _testInfo.GetNdaxConfig(), _testInfo.GetStep());

            // A NaN from the cycle leaves the cell empty instead of writing NaN.
            if (double.IsNaN(dValue))
            {
              cell = new CT_Cell();
            }
            else
            {
              cell = _btsExcel.GetCellValue(dValue);
            }
          }
            break;
        }

        _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, nStyle);
      }

      CT_Cell nullcell = new CT_Cell();

      // Pads the rest of the row with empty cells in the cycle header style.
      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRowIndex, i, nullcell.v, nullcell.t, _styleCycleHead);
      }

      _btsExcel.AddRowTail(sw);
    }

    /// <summary>
    /// Writes one step row: a blank first cell, a value per step axis, then, with ExportAux, the
    /// step aux values. lastStep is null when no earlier step has been written in this workbook.
    /// </summary>
    private void WriteStep(StreamWriter sw, StepParam step, StepParam lastStep, int nRowIndex)
    {
      float fChgParalRange = 1000;
      Channel chl = _testInfo.GetChl();

      if (chl != null)
      {
        fChgParalRange = chl.ChgParalRange;
      }

      CT_Cell cell = new CT_Cell();
      int nCol = 0;

      _btsExcel.AddRowHead(sw, nRowIndex, 0);
      _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, _styleStepHead);

      foreach (AxisType axisType in _listStepAxis)
      {
        Unit.UnitIndex ui = _sysUnit.GetUnitIndex(UnitType(axisType, _rateType));
        string strRadio = _sysUnit.GetRadioStr(ui, fChgParalRange);

        if (string.IsNullOrWhiteSpace(strRadio) && ui > Unit.UnitIndex.D_NaN)
        {
          strRadio = Unit.GetRadio(ui, fChgParalRange).ToString();
        }

        int n = 0;
        Int32.TryParse(strRadio, out n);
        uint nStyle = _btsExcel.GetStyle(n, _sysDA.StepLayerColor);

        // Style overrides by axis: time columns use the step time style, IDs and the step type use
        // right-aligned text, and step numbers use n = 0.
        if (axisType == (AxisType.TestTime) || axisType == (AxisType.Time) || axisType == AxisType.StepTime)
        {
          nStyle = _styleStepTime;
        }
        else if (axisType == AxisType.StepIndex || axisType == AxisType.CycleID || axisType == AxisType.StepType)
        {
          nStyle = _styleStepRight;
        }
        else if (axisType == (AxisType.StepNumber))
        {
          nStyle = _btsExcel.GetStyle(0, _sysDA.StepLayerColor);
        }

        switch (axisType)
        {
          case AxisType.StepType:
          {
            string strValue = Common.StepType.Text(step.StepTypee);
            cell = _btsExcel.GetCellValue(strValue);
          }
            break;

          case AxisType.SupperCapFactor:
          {
            double dValue = step.GetSupperCap(_file, _sysDA, _testInfo.GetNdaxConfig());
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Cap_F);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;

          case AxisType.ChgSupperCapWorkVoltage:
          {
            double dValue = step.GetChgMidVolt(_file);
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.DChgSupperCapWorkVoltage:
          {
            double dValue = step.GetDChgMidVolt(_file);
            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
          case AxisType.TestTime:
          case AxisType.StepTime:
          {
            double dTestTime = step.TestTime;

            // Unless single-step time display is on, step.LastStepTotalTime is added, so a
            // TestTime of 30 with 120 carried shows 150.
            if (!_sysDA.IsDisplaySignelStepTime)
            {
              dTestTime += step.LastStepTotalTime;
            }

            string strValue = _sysUnit.ToDisplayValueStr(dTestTime, Unit.type.Time, 1000, false, 0);
            cell = _btsExcel.GetCellValue(strValue);
          }
            break;

          case AxisType.Protect:
          {
            double dValue;
            string strValue;

            // With sub-step ID 0 at position 1 the value is numeric with the n = 0 style;
            // otherwise it is a right-aligned string.
            if (step.GetSubStepID(1) == 0)
            {
              dValue = step.ToDisplayValue(axisType, _sysUnit, _testInfo.GetNdaxConfig(), null);
              cell = _btsExcel.GetCellValue(dValue);
              nStyle = _btsExcel.GetStyle(0, _sysDA.StepLayerColor);
            }
            else
            {
              strValue = step.ToDisplayValueStr(axisType, _sysUnit, false, _testInfo.GetNdaxConfig(), null);
              cell = _btsExcel.GetCellValue(strValue);
              nStyle = _styleStepRight;
            }
          }
            break;

          case AxisType.TotalIR:
          {
            double dValue = 0;

            // TotalIR needs a preceding step; with no lastStep it is written as 0 after unit
            // conversion.
            if (lastStep != null)
            {
              dValue = DcirCalculation.MackSingleDcir(_file, lastStep,
                step, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2,
                _testInfo.GetStep()).DCIR;
            }

            dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Ir_mR);
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;

          default:
          {
            double dValue = step.ToDisplayValue(axisType, _sysUnit,
              _testInfo.GetNdaxConfig(), _testInfo.GetStep());
            cell = _btsExcel.GetCellValue(dValue);
          }
            break;
        }

        _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, nStyle);
      }

      if (ExportAux)
      {
        foreach (AuxDataTypeItem nAux in _listStepAuxDataType)
        {
          AuxDataType.type nAuxDataType = nAux.AuxDataTypee;

          // Aux types in [STEPBEGIN, STEPEND) read the step's first record, and those in [STEPEND,
          // NONE) read its last. Subtracting the range start turns them into the plain aux type,
          // so STEPEND + 3 reads type 3 at EndSeqID. Types outside both ranges are read from
          // wherever the file is positioned.
          if (nAux.AuxDataTypee >= AuxDataType.type._9s_AUX_CURVE_TYPE_STEPBEGIN
              && nAux.AuxDataTypee < AuxDataType.type._9s_AUX_CURVE_TYPE_STEPEND)
          {
            _file.Seek(nAux.AuxKey, step.StartSeqID);
            nAuxDataType = nAuxDataType - (int)AuxDataType.type._9s_AUX_CURVE_TYPE_STEPBEGIN;
          }
          else if (nAux.AuxDataTypee >= AuxDataType.type._9s_AUX_CURVE_TYPE_STEPEND
                   && nAux.AuxDataTypee < AuxDataType.type._9s_AUX_CURVE_TYPE_NONE)
          {
            _file.Seek(nAux.AuxKey, step.EndSeqID);
            nAuxDataType = nAuxDataType - (int)AuxDataType.type._9s_AUX_CURVE_TYPE_STEPEND;
          }

          Unit.UnitIndex ui = _sysUnit.GetUnitIndex(AuxDataType.UnitType(nAuxDataType));
          string strRadio = _sysUnit.GetRadioStr(ui, fChgParalRange);

          if (string.IsNullOrWhiteSpace(strRadio) && ui > Unit.UnitIndex.D_NaN)
          {
            strRadio = Unit.GetRadio(ui, (int)_file.CurStepRangeF()).ToString();
          }

          int n = 0;
          Int32.TryParse(strRadio, out n);
          uint nStyle = _btsExcel.GetStyle(n, _sysDA.StepLayerColor);

          double dValue = Curve.GetAuxValue(_file, nAuxDataType, nAux.NdcDataType);

          // With D_NaN the raw value is written without conversion.
          if (ui != Unit.UnitIndex.D_NaN)
          {
            dValue = SystemUnit.ToDisplayValue(dValue, ui);
          }

          cell = _btsExcel.GetCellValue(dValue);
          _btsExcel.AddCell(sw, nRowIndex, nCol++, cell.v, cell.t, nStyle);
        }
      }

      CT_Cell nullcell = new CT_Cell();

      // Pads the rest of the row with empty cells in the step header style.
      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRowIndex, i, nullcell.v, nullcell.t, _styleStepHead);
      }

      _btsExcel.AddRowTail(sw);
    }

    /// <summary>
    /// Writes one detail row: two blank leading cells, then the main axes, then, with ExportAux,
    /// the aux, DBC, SMBus, custom-variable and DF-parameter columns. The column index advances for
    /// every entry even when WriteDetailCell writes nothing, so later columns stay under their
    /// headers.
    /// </summary>
    private void WriteDetail(StepParam step, StreamWriter sw, int nRowIndex, IBTSFile ndcCurr, IBTSFile ndcLast)
    {
      int nCol = 0;

      _btsExcel.AddRowHead(sw, nRowIndex, 0);
      CT_Cell nullcell = new CT_Cell();
      _btsExcel.AddCell(sw, nRowIndex, nCol++, nullcell.v, nullcell.t, _styleDetailRight);
      _btsExcel.AddCell(sw, nRowIndex, nCol++, nullcell.v, nullcell.t, _styleDetailRight);

      // Main axes come before the aux columns, whose cells reseek _file, so main cells that read
      // _file still see this row's record.
      foreach (AxisType t in _listDetailAxis)
      {
        WriteDetailCell(step, sw, nRowIndex, t, AuxDataType.type.None, 0, nCol++, ndcCurr, ndcLast);
      }

      if (ExportAux)
      {
        foreach (AuxDataTypeItem type in _listAuxDataType)
        {
          WriteDetailCell(step, sw, nRowIndex, AxisType.Aux, type.AuxDataTypee, type.AuxKey, nCol++, ndcCurr, ndcLast);
        }

        foreach (Tuple<AxisType, string[], DBCSignal> dbc in _listDbcDataType)
        {
          WriteDetailCell(step, sw, nRowIndex, dbc.Item1, AuxDataType.type.None, AuxKey.GetDBCKey(dbc.Item3.AuxID),
            nCol++, ndcCurr, ndcLast);
        }

        foreach (Tuple<AxisType, string[], BitRegister> smbus in _listSmbusDataType)
        {
          WriteDetailCell(step, sw, nRowIndex, smbus.Item1, AuxDataType.type.None, AuxKey.GetDBCKey(smbus.Item3.AuxID),
            nCol++, ndcCurr, ndcLast);
        }

        foreach (Tuple<AxisType, string[], CustomVar> dbc in _listCustomVarDataType)
        {
          WriteDetailCell(step, sw, nRowIndex, dbc.Item1, AuxDataType.type.None, AuxKey.GetDBCKey(dbc.Item3.AuxID),
            nCol++, ndcCurr, ndcLast);
        }

        foreach (Tuple<AxisType, string[], DfParam> dfParam in _listDfParamDataType)
        {
          WriteDetailCell(step, sw, nRowIndex, dfParam.Item1, AuxDataType.type.None, 0, nCol++, ndcCurr, ndcLast);
        }
      }

      // Pads the rest of the row with right-aligned empty detail cells.
      for (int i = nCol; i < _colCount; i++)
      {
        _btsExcel.AddCell(sw, nRowIndex, i, nullcell.v, nullcell.t, _styleDetailRight);
      }

      _btsExcel.AddRowTail(sw);
    }

    /// <summary>
    /// Routes a detail column by axis type. Aux goes to WriteDetailAuxCell; the open ranges between
    /// the DBC, SMBus, custom-variable and DF-parameter Begin and End markers go to their readers;
    /// everything else goes to WriteDetailMainCell.
    /// </summary>
    private void WriteDetailCell(StepParam step, StreamWriter sw, int nRowIndex, AxisType t, AuxDataType.type at,
      long nAuxKey, int nColIndex, IBTSFile ndcCurr, IBTSFile ndcLast)
    {
      if (t == (AxisType.Aux))
      {
        WriteDetailAuxCell(sw, nRowIndex, at, nAuxKey, nColIndex);
      }
      else if (t > (AxisType.DbcBegin) && t < (AxisType.DbcEnd))
      {
        // DBC values are read only from an NdcFile; for other files no cell is written and the
        // column stays blank. The seek keeps the current sequence ID and switches to the signal's
        // aux key; SMBus and custom variables below follow the same pattern.
        if (_file is NdcFile)
        {
          NdcFile ndc = (NdcFile)_file;
          _file.Seek(nAuxKey, _file.SeqID(true));
          double dValue = ndc.DbcValue(t);
          CT_Cell cell = _btsExcel.GetCellValue(dValue);
          _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _styleDetailRight);
        }
      }
      else if (t > (AxisType.SmbusBegin) && t < (AxisType.SmbusEnd))
      {
        if (_file is NdcFile)
        {
          NdcFile ndc = (NdcFile)_file;
          _file.Seek(nAuxKey, _file.SeqID(true));
          double dValue = ndc.SmbusValue(t);
          CT_Cell cell = _btsExcel.GetCellValue(dValue);
          _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _styleDetailRight);
        }
      }
      else if (t > (AxisType.CustomVarBegin) && t < (AxisType.CustomVarEnd))
      {
        if (_file is NdcFile)
        {
          NdcFile ndc = (NdcFile)_file;
          _file.Seek(nAuxKey, _file.SeqID(true));
          double dValue = ndc.CustomVarValue(t);
          CT_Cell cell = _btsExcel.GetCellValue(dValue);
          _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _styleDetailRight);
        }
      }else if (t > (AxisType.DfParamBegin) && t < (AxisType.DfParamEnd))
      {
        // DF parameters are read only from 9s files, as a string passed to GetConvertCellValue.
        if (_file.Is9s())
        {
          _file.Seek(nAuxKey, _file.SeqID(true));
          string strValue = _file.GetDfParamValueStr(t);
          CT_Cell cell = _btsExcel.GetConvertCellValue(strValue);
          _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, _styleDetailRight);
        }
      }
      else
      {
        WriteDetailMainCell(step, sw, nRowIndex, t, nColIndex, ndcCurr, ndcLast);
      }
    }

    /// <summary>
    /// Writes one aux column for the record at the current sequence ID. The max, min, average and
    /// difference types are read by sequence ID; diagnosis-message types come from the key 0
    /// record; other types reseek to their own aux key.
    /// </summary>
    private void WriteDetailAuxCell(StreamWriter sw, int nRowIndex, AuxDataType.type t, long nAuxKey,
      int nColIndex)
    {
      CT_Cell cell = new CT_Cell();
      Unit.UnitIndex ui = _sysUnit.GetUnitIndex(AuxDataType.UnitType(t));
      // The style comes from the aux type's unit, using the current step's range.
      string strRadio = _sysUnit.GetRadioStr(ui, _file.CurStepRangeF());

      if (string.IsNullOrWhiteSpace(strRadio) && ui > Unit.UnitIndex.D_NaN)
      {
        strRadio = Unit.GetRadio(ui, _file.CurStepRangeF()).ToString();
      }

      int n = 0;
      Int32.TryParse(strRadio, out n);
      uint nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);

      switch (t)
      {
        case AuxDataType.type._9s_AUX_MAX_VOLT:
        {
          // Each of these aggregates reads at the current sequence ID and converts with the unit
          // type of its quantity.
          double dValue = _file.MaxAuxVolt(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_VOLT:
        {
          double dValue = _file.MinAuxVolt(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_VOLT:
        {
          double dValue = _file.AvgAuxVolt(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_VOLT:
        {
          double dValue = _file.DiffAuxVolt(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Volt_V);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MAX_CURR:
        {
          double dValue = _file.MaxAuxCurr(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Curr_mA);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_CURR:
        {
          double dValue = _file.MinAuxCurr(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Curr_mA);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_CURR:
        {
          double dValue = _file.AvgAuxCurr(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Curr_mA);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_CURR:
        {
          double dValue = _file.DiffAuxCurr(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Curr_mA);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MAX_TEMP:
        {
          double dValue = _file.MaxAuxTemp(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Temperature_C);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_TEMP:
        {
          double dValue = _file.MinAuxTemp(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Temperature_C);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_TEMP:
        {
          double dValue = _file.AvgAuxTemp(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Temperature_C);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_TEMP:
        {
          double dValue = _file.DiffAuxTemp(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Temperature_C);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MAX_PRESSURE:
        {
          double dValue = _file.MaxAuxPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Battery_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_PRESSURE:
        {
          double dValue = _file.MinAuxPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Battery_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_PRESSURE:
        {
          double dValue = _file.AvgAuxPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Battery_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_PRESSURE:
        {
          double dValue = _file.DiffAuxPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Battery_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MAX_Air_PRESSURE:
        {
          double dValue = _file.MaxAuxAirPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Air_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_Air_PRESSURE:
        {
          double dValue = _file.MinAuxAirPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Air_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_Air_PRESSURE:
        {
          double dValue = _file.AvgAuxAirPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Air_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_Air_PRESSURE:
        {
          double dValue = _file.DiffAuxAirPress(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Air_Pressure_KPa);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MAX_HUMIDITY:
        {
          double dValue = _file.MaxAuxHumidity(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Humidity_Percent);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_MIN_HUMIDITY:
        {
          double dValue = _file.MinAuxHumidity(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Humidity_Percent);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_AVE_HUMIDITY:
        {
          double dValue = _file.AvgAuxHumidity(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Humidity_Percent);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AuxDataType.type._9s_AUX_DIFF_HUMIDITY:
        {
          double dValue = _file.DiffAuxHumidity(_file.SeqID(true));
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Humidity_Percent);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        default:
        {
          double dValue = 0;

          // Diagnosis types are read through key 0, with the aux key folded into the axis type by
          // TypeToAxisType9. A failed seek leaves 0, which is still unit-converted and written.
          if (t > (AuxDataType.type.DiagnosisMessage_Begin) && t < (AuxDataType.type.DiagnosisMessage_End))
          {
            _file.Seek(0, _file.SeqID(true));

            if (_file.IsOK())
            {
              dValue = _file.GetAuxData9s(AuxDataType.TypeToAxisType9(t, (int)nAuxKey));
            }

            dValue = _sysUnit.ToDisplayValue(dValue, AuxDataType.UnitType(AuxDataType.TypeToDataType(t)));
            cell = _btsExcel.GetCellValue(dValue);
          }
          else
          {
            // Other aux types seek their own key at the same sequence ID. A failed read writes 0,
            // and D_NaN skips the conversion.
            _file.Seek(nAuxKey, _file.SeqID(true));

            if (_file.IsOK())
            {
              dValue = Curve.GetAuxValue(_file, t, AuxKey.GetNdcDataType(nAuxKey));
            }

            if (ui != Unit.UnitIndex.D_NaN)
            {
              dValue = SystemUnit.ToDisplayValue(dValue, ui);
            }

            cell = _btsExcel.GetCellValue(dValue);
          }
        }
          break;
      }

      _btsExcel.AddCell(sw, nRowIndex, nColIndex, cell.v, cell.t, nStyle);
    }

    /// <summary>
    /// Writes one main-axis detail cell. Values come mostly from ndcCurr, the copied record;
    /// ndcLast is used for DQDV, and the step supplies the accumulation and carried totals.
    /// </summary>
    private void WriteDetailMainCell(StepParam step, StreamWriter sw, int nRowIndex, AxisType t, int nColIndex,
      IBTSFile ndcCurr, IBTSFile ndcLast)
    {
      CT_Cell cell = new CT_Cell();
      Unit.UnitIndex ui = _sysUnit.GetUnitIndex(Curve.UnitType(t, _rateType));
      string strRadio = _sysUnit.GetRadioStr(ui, ndcCurr.CurStepRangeF());

      if (string.IsNullOrWhiteSpace(strRadio) && ui > Unit.UnitIndex.D_NaN)
      {
        strRadio = Unit.GetRadio(ui, ndcCurr.CurStepRangeF()).ToString();
      }

      int n = 0;

      // Cycle columns keep n = 0 instead of the unit-derived value.
      if (t != (AxisType.Cycle))
      {
        Int32.TryParse(strRadio, out n);
      }

      uint nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);

      switch (t)
      {
        case AxisType.StepType:
        {
          string strStepType = Common.StepType.Text(step.StepTypee);
          cell = _btsExcel.GetCellValue(strStepType);
        }
          break;
        case AxisType.CurMaxCap:
        {
          double dCap = ndcCurr.Cap(Unit.UnitIndex.mAh);

          // With accumulation on, charge and discharge steps add step.LastStepCap in mAh, so 200
          // into a step with 300 carried gives 500 before GetRate.
          if (_sysDA.EnableCapAccumulation)
          {
            if (Common.StepType.IsCharge(step.StepTypee)
                || Common.StepType.IsDisCharge(step.StepTypee))
            {
              dCap += SystemUnit.ToDisplayValue(step.LastStepCap, Unit.UnitIndex.mAh);
            }
          }

          dCap = Curve.GetRate(dCap, _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, true);
          cell = _btsExcel.GetCellValue(dCap);
        }
          break;
        case AxisType.CurChgMaxCap:
        {
          double dValue = Curve.GetRate(ndcCurr.CCap(Unit.UnitIndex.mAh), _testInfo.GetNdaxConfig(),
            _testInfo.GetStep(), _sysUnit, true);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.CurDChgMaxCap:
        {
          double dValue = Curve.GetRate(ndcCurr.DCap(Unit.UnitIndex.mAh), _testInfo.GetNdaxConfig(),
            _testInfo.GetStep(), _sysUnit, true);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.CurMaxEnergy:
        {
          // Energy columns pass false to GetRate, where the capacity columns pass true.
          double dValue = Curve.GetRate(ndcCurr.Eng(Unit.UnitIndex.mWh),
            _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.CurChgMaxEnergy:
        {
          double dValue = Curve.GetRate(ndcCurr.CEng(Unit.UnitIndex.mWh),
            _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.CurDChgMaxEnergy:
        {
          double dValue = Curve.GetRate(ndcCurr.DEng(Unit.UnitIndex.mWh),
            _testInfo.GetNdaxConfig(), _testInfo.GetStep(), _sysUnit, false);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.DQDV:
        {
          // ndcLast is null for the first record of a step, and in the visual report after every
          // cycle or step row.
          double dValue = Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig());
          cell = _btsExcel.GetCellValue(dValue);
          n = 4;
          nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);
        }
          break;
        case AxisType.DQDVs:
        {
          double dValue = Curve.GetDQDV(ndcCurr, ndcLast, _testInfo.GetNdaxConfig(), _testInfo.GetStep());
          cell = _btsExcel.GetCellValue(dValue);
          n = 4;
          nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);
        }
          break;
        case AxisType.ContactIR:
        {
          double dValue = Curve.GetContactIR(_file);
          dValue = _sysUnit.ToDisplayValue(dValue, Unit.type.Power_Ir_mR);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        // The cycle ID comes from the step, not from the record.
        case AxisType.CycleID:
        {
          cell = _btsExcel.GetCellValue(step.CycleID);
          n = 0;
          nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);
        }
          break;
        case AxisType.RunTime:
        {
          double dTestTime = 0;

          // 9s files give the total time directly. Other files add step.LastStepTotalTime to the
          // record's test time, whatever the single-step setting that Time obeys.
          if (ndcCurr.Is9s())
          {
            dTestTime = ndcCurr.TotalTime();
          }
          else
          {
            dTestTime = ndcCurr.TestTime() + step.LastStepTotalTime;
          }

          string strValue = _sysUnit.ToDisplayValueStr(dTestTime, Unit.type.Time, 0, false, 0);
          cell = _btsExcel.GetCellValue(strValue);
          nStyle = _styleDetailTime;
        }
          break;
        case AxisType.Time: //实际显示的测试时间，最大值为xx:59:59
        {
          double dTestTime = ndcCurr.TestTime();

          if (!_sysDA.IsDisplaySignelStepTime)
          {
            dTestTime += step.LastStepTotalTime;
          }

          string strValue = _sysUnit.ToDisplayValueStr(dTestTime, Unit.type.Time, 0, false, 0);
          cell = _btsExcel.GetCellValue(strValue);
          nStyle = _styleDetailTime;
        }
          break;
        case (AxisType.Status):
        {
          string strValue;

          // Bit 0 of IR() picks the text: 0x3 has it set and shows Open, while 0x2 shows close.
          if ((ndcCurr.IR() & 0x00000001) == 0)
          {
            strValue = Resource.close;
          }
          else
          {
            strValue = Resource.Open;
          }

          cell = _btsExcel.GetCellValue(strValue);
          nStyle = _styleDetailRight;
        }
          break;

        case (AxisType.Cap):
        {
          double dValue = ndcCurr.Cap(_sysUnit);

          if (_sysDA.EnableCapAccumulation)
          {
            if (Common.StepType.IsCharge(step.StepTypee)
                || Common.StepType.IsDisCharge(step.StepTypee))
            {
              dValue += _sysUnit.ToDisplayCap(step.LastStepCap);
            }
          }

          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
        case AxisType.TimeLongFormat:
        {
          nStyle = _styleDetailDateTime;
          string strValue = _sysUnit.ToAbsTimeStr(ndcCurr.ATime());
          cell = _btsExcel.GetCellValue(strValue);
        }
          break;
        case (AxisType.Protect):
        {
          string strValue;
          uint nValue;

          // NdcFile records with a nonzero sub-step at position 1 show the step ID as a
          // right-aligned string. All others show the numeric step ID with the n = 0 style.
          if (ndcCurr is NdcFile && ((NdcFile)ndcCurr).SubStepID(1) != 0)
          {
            strValue = ndcCurr.StepIDStr();
            cell = _btsExcel.GetCellValue(strValue);
            nStyle = _styleDetailRight;
          }
          else
          {
            nValue = ndcCurr.StepID();
            cell = _btsExcel.GetCellValue(nValue);
            nStyle = _btsExcel.GetStyle(0, _sysDA.DetailLayerColor);
          }
        }
          break;

        case AxisType.CapPercent:
        {
          double dResult = 0;
          double dValue;

          // With accumulation, the percent is the capacity so far over AccumulationCapInCycle. For
          // charge or discharge records that is this record's capacity plus LastStepCap, otherwise
          // LastStepCap alone, so 200 plus 300 over 1000 gives 50. A null step or a zero total
          // leaves 0.
          if (_sysDA.EnableCapAccumulation)
          {
            if (step != null && !Common.BTS.IsZero(step.AccumulationCapInCycle))
            {
              if (Common.StepType.IsCharge(ndcCurr.StepType()))
              {
                dValue = ndcCurr.CCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
              }
              else if (Common.StepType.IsDisCharge(ndcCurr.StepType()))
              {
                dValue = ndcCurr.DCap(_sysUnit) + _sysUnit.ToDisplayCap(step.LastStepCap);
              }
              else
              {
                dValue = _sysUnit.ToDisplayCap(step.LastStepCap);
              }

              dResult = dValue * 100 / _sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
            }
          }
          else
          {
            // Without accumulation, charge and discharge records divide _file's capacity by the
            // step's CCap or DCap. Other step types, and a zero step.Cap, leave 0.
            if (step != null && !Common.BTS.IsZero(step.Cap))
            {
              if (Common.StepType.IsCharge(ndcCurr.StepType()))
              {
                dResult = _file.CCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.CCap); //原始容量
              }
              else if (Common.StepType.IsDisCharge(ndcCurr.StepType()))
              {
                dResult = _file.DCap(_sysUnit) * 100 / _sysUnit.ToDisplayCap(step.DCap);
              }
            }
          }

          cell = _btsExcel.GetCellValue(dResult);

          n = 2;
          nStyle = _btsExcel.GetStyle(n, _sysDA.DetailLayerColor);
        }
          break;
        case (AxisType.SupperCapF):
        {
          float fValue = 0;

          // When GetGittValue returns false the cell stays empty with the unit-derived style;
          // otherwise it gets the n = 5 style.
          if (GetGittValue(_listStep, step, ndcCurr.SeqID(true), ref fValue))
          {
            cell = _btsExcel.GetCellValue(fValue);
            nStyle = _btsExcel.GetStyle(5, _sysDA.DetailLayerColor);
          }
        }
          break;

        default:
        {
          // All other axes are read from the copied record through Curve.ToDisplayValue.
          double dValue = Curve.ToDisplayValue(ndcCurr, t, _sysUnit);
          cell = _btsExcel.GetCellValue(dValue);
        }
          break;
      }

      _btsExcel.AddCell(sw, nRowIndex, nColIndex, cell.v, cell.t, nStyle);
    }
  }
}
