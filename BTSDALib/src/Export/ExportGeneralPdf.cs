/*
 * Writes a battery test export to a PDF report. Run first calls the base initialization, deletes
 * any existing file at ReportPath, opens a BtsPdf writer and writes the header. It then emits rows
 * in one of two ways: following the display tree (visual mode), or walking every cycle, each of
 * its steps and each step's data records (general mode). Cycle and step summaries go through
 * WriteRow, which writes an axis title row with WriteHeadRow and then a value row; each data
 * record goes through WriteDetail, which formats one cell per detail axis with GetDetailValue. All
 * rows are 20-column tables, split into up to three staggered lines when there are many axes, and
 * the shared _file cursor is moved with Seek and copied into current and previous record snapshots
 * for each record.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BTSDALib.Export
{
    /// <summary>
    /// 导出Pdf文件
    /// </summary>
    public class ExportGeneralPdf : ExportGeneralBase
    {
        /// <summary>
        /// PDF writer created anew in each Run call; every write helper below uses it, so they only
        /// work after Run has called Init on it.
        /// </summary>
        private BtsPdf _btsDbf;

        /// <summary>
        /// bts数据库导出
        /// </summary>
        /// <param name="sysConfig">系统显示配置项</param>
        /// <param name="file">循环数据</param>
        /// <param name="strProductVersion">生成的版本</param>
        /// <param name="testInfo">完整的数据信息</param>
        /// <param name="progress">导出进度</param>
        public override void Run(Common.SysConfigParam sysConfig, Common.Nda.IBTSFile file, string strProductVersion, ITestInfo testInfo, ReportBase.IProgress progress)
        {
            // Any failure while writing is logged and stored instead of being rethrown, so callers
            // detect errors through _errCode rather than through exceptions.
            try
            {
                Common.LogFile.LogDebug("启动导出");

                //初始化
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // Removing the old report first means the writer always starts from an empty file
                // instead of appending to or clashing with an earlier export at the same path.
                if (File.Exists(this.ReportPath))
                {
                    Common.LogFile.LogHit(string.Format("ExportGeneralTxt 删除原有文件{0}", this.ReportPath));
                    File.Delete(this.ReportPath);
                }

                // The writer must be initialized with the output path before WriteHead or any
                // table call, because those calls write into the file opened here.
                _btsDbf = new BtsPdf();
                _btsDbf.Init(this.ReportPath, _productVersion);

                //写头部信息
                _btsDbf.WriteHead(_testInfo);

                //按可视化界面导出
                if (this.IsVisualReport)
                {
                    // Visual mode exports exactly the rows the on-screen tree shows, in that
                    // order, including only the data records that appear in it.
                    this.WriteVisualReport();
                }
                else //按常规显示导出
                {
                    // General mode ignores the tree and exports every cycle, every step of each
                    // cycle and every data record of each step.
                    this.WriteGeneralReport();
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while only the short message may be
                // kept as the error code.
                Common.LogFile.LogErr(string.Format("ExportGeneralPdf {0}", ex.ToString()));

                // An error code already set earlier, for example during base initialization, is
                // kept; the exception message is used only when no code exists yet.
                if (string.IsNullOrEmpty(this._errCode))
                {
                    this._errCode = ex.Message;
                }
            }
            finally
            {
                try
                {
                    // Close runs whether writing succeeded or not, so a partial report is still
                    // flushed; its own exceptions are logged here so they never escape Run.
                    _btsDbf.Close();
                }
                catch (Exception ex)
                {
                    Common.LogFile.LogErr(string.Format("ExportGeneralPdf {0}", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// 按可视化界面导出
        /// </summary>
        private void WriteVisualReport()
        {
            // Reusable record snapshots: ndc1 holds the record being written and ndc2 the one
            // written just before it in the same run of data rows, or null when there is none yet.
            Common.Nda.IBTSFile ndc1 = null;
            Common.Nda.IBTSFile ndc2 = null;
            //获取树型结构数据
            List<TreeGridRow> listTree = this._testInfo.GetDisplayRows();
            // The tree is fetched once, and nCount is also the denominator for progress reporting.
            int nCount = listTree.Count;
            // Data rows belong to the most recent step row seen above them in the tree; data rows
            // that appear before any step row are skipped and logged.
            Common.Nda.Curve.StepParam lastStep = null;
            // Starting at Data means a data row at the very top of the list gets no detail header.
            // A header is written only when a run of data rows follows a cycle or step row.
            Common.Nda.Curve.DataType prevType = Common.Nda.Curve.DataType.Data;
            for (int i = 0; i < nCount; i++)
            {
                TreeGridRow row = listTree[i];
                if (row.Type == Common.Nda.Curve.DataType.Cycle)
                {
                    // An out-of-range cycle index ends the whole visual export, not just this row;
                    // rows already written stay in the report.
                    if (row.Index >= this._listCycle.Count)
                    {
                        Common.LogFile.LogErr(string.Format("WriteVisualReport 循环序号过大:{0}，循环总数:{1}",
                                                    row.Index, this._listCycle.Count));
                        return;
                    }
                    //执行数值(循环)
                    this.WriteRow(this._listCycleAxis, this._listCycle[row.Index]);
                    // Clearing the previous snapshot means the first data record after a cycle row
                    // is written with no neighbour to compare against.
                    ndc2 = null;
                }
                else if (row.Type == Common.Nda.Curve.DataType.Step)
                {
                    // As with cycles, a bad step index stops the export here.
                    if (row.Index >= this._listStep.Count)
                    {
                        Common.LogFile.LogErr(string.Format("WriteVisualReport 工步序号过大:{0}，工步总数:{1}",
                                                    row.Index, this._listStep.Count));
                        return;
                    }
                    //执行数值(工步)
                    this.WriteRow(this._listStepAxis, this._listStep[row.Index]);
                    // Remember this step so that the data rows listed under it can format
                    // step-dependent values such as capacity accumulation and time offsets.
                    lastStep = this._listStep[row.Index];
                    // A new step also breaks the chain of neighbouring records, so dQ/dV-style
                    // values never pair records across a step boundary.
                    ndc2 = null;
                }
                else if (row.Type == Common.Nda.Curve.DataType.Data)
                {
                    // Data indices are checked against the record count of channel 0, and the same
                    // channel is used in the Seek below.
                    if (row.Index > this._file.DataCount(0, 0))
                    {
                        Common.LogFile.LogErr(string.Format("WriteVisualReport 数据序号过大:{0}，数据总数:{1}",
                                                    row.Index, this._file.DataCount(0, 0)));
                        return;
                    }

                    //执行标题(数据)
                    if (prevType != Common.Nda.Curve.DataType.Data)
                    {
                        // The detail header is written once per run of consecutive data rows,
                        // triggered by the change from a cycle or step row.
                        this.WriteHeadRow(this._listDetailAxis, true);
                    }

                    //定位
                    this._file.Seek(0, (uint)row.Index);
                    // A failed seek skips the row entirely. Because continue also skips the
                    // prevType update, the next data row still sees the older type and may write
                    // the header again.
                    if (!this._file.IsOK())                     //定位失败
                    {
                        continue;
                    }

                    // Without a step to attach to, the record cannot be formatted, so it is
                    // skipped rather than written with missing step context.
                    if (lastStep == null)
                    {
                        Common.LogFile.LogErr(string.Format("WriteVisualReport 工步信息为空"));
                        continue;
                    }
                    // The first record clones the cursor into a new snapshot, and later records
                    // copy into that same object through the overload that takes a target. This
                    // keeps ndc1 independent of further Seek calls on _file.
                    if (ndc1 == null)
                    {
                        ndc1 = this._file.Clone();
                    }
                    else
                    {
                        this._file.Clone(ndc1);
                    }
                    // ndc2 is the previous record in this run, or null for the first one.
                    // GetDetailValue passes it on to the dQ/dV and difference calculations.
                    this.WriteDetail(lastStep, ndc1, ndc2);
                    // After writing, the current record is copied into ndc2 so it becomes the
                    // previous record for the next data row. ndc1 itself is then reused on the
                    // next pass.
                    if (ndc2 == null)
                    {
                        ndc2 = ndc1.Clone();
                    }
                    else
                    {
                        ndc1.Clone(ndc2);
                    }
                }
                else
                {
                    // An unknown row type is only logged; the loop carries on, and both progress
                    // and prevType are still updated for it.
                    Common.LogFile.LogErr(string.Format("WriteVisualReport 未定义数据类型:{0}", row.Type));

                }
                //汇报进度
                _currProgress.UpdateProgress(i, nCount);

                // Recorded after every handled row so the next data row can tell whether it starts
                // a new run that needs a header.
                prevType = row.Type;
            }
        }

        /// <summary>
        /// 按常规显示导出
        /// </summary>
        private void WriteGeneralReport()
        {
            // Same current and previous snapshot scheme as the visual export. ndc1 is reused
            // across all steps, while ndc2 is reset for every step.
            Common.Nda.IBTSFile ndc1 = null;
            Common.Nda.IBTSFile ndc2 = null;
            // Cycles are written in _listCycle order, and each cycle is followed by its own steps
            // from ListStep.
            foreach (Common.Nda.Curve.CycleParam cycle in this._listCycle)
            {
                //执行数值(循环)
                this.WriteRow(this._listCycleAxis, cycle);

                // Each step gets its own summary row plus a fresh detail header, so every step's
                // records sit under a header of their own.
                foreach (Common.Nda.Curve.StepParam step in cycle.ListStep)
                {
                    //执行数值(工步)
                    this.WriteRow(this._listStepAxis, step);
                    //执行标题(数据)
                    this.WriteHeadRow(this._listDetailAxis, true);

                    // Resetting the previous record per step keeps neighbour-based values from
                    // spanning two steps. The loop below visits sequence IDs from StartSeqID
                    // through EndSeqID inclusive; for example, 5 to 7 writes three records if
                    // every seek succeeds.
                    ndc2 = null;
                    //依次获取历史数据
                    for (uint j = step.StartSeqID; j <= step.EndSeqID; j++)
                    {
                        //定位
                        this._file.Seek(0, j);
                        // A record the cursor cannot reach is skipped, and progress is not
                        // reported for it.
                        if (!this._file.IsOK())
                        {
                            continue;
                        }

                        // Snapshot the positioned record so WriteDetail reads stable values. The
                        // first pass allocates the snapshot and later passes refresh it in place.
                        if (ndc1 == null)
                        {
                            ndc1 = this._file.Clone();
                        }
                        else
                        {
                            this._file.Clone(ndc1);
                        }
                        //执行数值
                        this.WriteDetail(step, ndc1, ndc2);
                        // Roll the current record into the previous slot for the next iteration.
                        // Progress is then reported by the record's sequence ID against the
                        // channel-0 record count.
                        if (ndc2 == null)
                        {
                            ndc2 = ndc1.Clone();
                        }
                        else
                        {
                            ndc1.Clone(ndc2);
                        }

                        //汇报进度
                        _currProgress.UpdateProgress(ndc1.SeqID(), _file.DataCount(0, 0));
                    }
                }
            }
        }

        /// <summary>
        /// 写坐标头部
        /// </summary>
        /// <param name="listType"></param>
        /// <param name="bDetail"></param>
        private void WriteHeadRow(List<Common.Nda.Curve.AxisType> listType, bool bDetail = false)
        {
            //第一排数据
            var pdfTable = _btsDbf.NewFullPdfPTable(20, 0);
            // Column counters for the three stacked lines, passed by ref so each cell call can
            // advance them; the padding loops below read them as the number of columns already
            // used.
            int nCol0 = 0;
            //第二排数据
            var pdfTable1 = _btsDbf.NewFullPdfPTable(20, 0);
            // The second line starts at column 1 and the blank cell below fills that first column,
            // so its entries sit one column to the right of line one.
            int nCol1 = 1;
            _btsDbf.AddPdfSingleCell("", pdfTable1, _btsDbf.FontData, 1, 1);
            //第三排数据
            var pdfTable2 = _btsDbf.NewFullPdfPTable(20, 0);
            // The third line starts at column 2 and is pre-filled with two blank cells, continuing
            // the stagger.
            int nCol2 = 2;
            _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 1, 1);
            _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 1, 1);

            //一行一排
            int nLineCount = 1;
            //如果数据过多，换排显示
            if (!bDetail)
            {
                // Summary headers split into lines by axis count: more than 20 axes use three
                // lines, 11 to 20 use two, and up to 10 use one. The detail header (bDetail true)
                // always uses a single line.
                if (listType.Count > 20)
                {
                    nLineCount = 3;
                }
                else if (listType.Count > 10)
                {
                    nLineCount = 2;
                }
            }

            //填表格的头
            for (int i = 0; i < listType.Count; i++)
            {
                // Both extra arguments of GetTitle are passed as 0 for every axis.
                string strTitle = this.GetTitle(listType[i], 0, 0);
                // Axes are dealt round-robin to the lines. With 12 axes on two lines, indices
                // 0,2,…,10 go to line one and 1,3,…,11 to line two, six axes each.
                int nRemainder = i % nLineCount;
                if (nRemainder == 0)
                {
                    // Every summary title takes two columns (title plus blank). In a detail header
                    // only the Time title gets the extra blank, matching the two cells WriteDetail
                    // writes for Time.
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, strTitle, pdfTable, _btsDbf.FontData, 1);
                    //追加一格
                    if (!bDetail || listType[i] == Common.Nda.Curve.AxisType.Time)
                    {
                        _btsDbf.AddPdfSingleCell(ref nCol0, 20, "", pdfTable, _btsDbf.FontData, 1);
                    }
                }
                else if (nRemainder == 1)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol1, 20, strTitle, pdfTable1, _btsDbf.FontData, 1);
                    //追加一格
                    if (!bDetail || listType[i] == Common.Nda.Curve.AxisType.Time)
                    {
                        _btsDbf.AddPdfSingleCell(ref nCol1, 20, "", pdfTable1, _btsDbf.FontData, 1);
                    }
                }
                else
                {
                    _btsDbf.AddPdfSingleCell(ref nCol2, 20, strTitle, pdfTable2, _btsDbf.FontData, 1);
                    //追加一格
                    if (!bDetail || listType[i] == Common.Nda.Curve.AxisType.Time)
                    {
                        _btsDbf.AddPdfSingleCell(ref nCol2, 20, "", pdfTable2, _btsDbf.FontData, 1);
                    }
                }
            }

            //填表格的尾
            for (int i = nCol0; i < 20; i++)
            {
                // Pad each line out to 20 columns with blank cells. For example, line one of a
                // 12-axis summary has used 12 columns, so 8 blanks are added.
                _btsDbf.AddPdfSingleCell("", pdfTable, _btsDbf.FontData, 1, 1);
            }
            for (int i = nCol1; i < 20; i++)
            {
                _btsDbf.AddPdfSingleCell("", pdfTable1, _btsDbf.FontData, 1, 1);
            }
            for (int i = nCol2; i < 20; i++)
            {
                _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 1, 1);
            }

            //增加表头，如果表格里没有剩余空间了，换页
            this._btsDbf.IsNextPage(pdfTable, pdfTable1, pdfTable2);

            //增加整行
            this._btsDbf.AddRow(pdfTable);

            // The tables for lines two and three are always built in this method, but they are
            // added to the document only when the layout actually uses those lines.
            if (nLineCount >= 2)
            {
                this._btsDbf.AddRow(pdfTable1);
            }

            if (nLineCount >= 3)
            {
                this._btsDbf.AddRow(pdfTable2);
            }
        }

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="listType">横坐标类型</param>
        /// <param name="source">数据来源</param>
        private void WriteRow(List<Common.Nda.Curve.AxisType> listType, object source)
        {
            // 1000 is the fallback range when the test has no channel; otherwise the channel's
            // ChgParalRange is passed to the value formatters. The title row for these axes is
            // written just below, before the values.
            float fClsRange = 1000;
            Common.Channel chl = this._testInfo.GetChl();
            if (chl != null)
            {
                //放大倍数
                fClsRange = chl.ChgParalRange;
            }

            //写标题
            this.WriteHeadRow(listType, false);

            //第一排数据
            var pdfTable = _btsDbf.NewFullPdfPTable(20, 0);
            int nCol0 = 0;
            // The line split must match the rule in WriteHeadRow, or values would not sit under
            // their titles. For 25 axes both methods use three lines.
            int nLineCount = 1;
            if (listType.Count > 20)
            {
                nLineCount = 3;
            }
            else if (listType.Count > 10)
            {
                nLineCount = 2;
            }
            //第二排数据
            iTextSharp.text.pdf.PdfPTable pdfTable1 = null;
            int nCol1 = 1;
            // Line two and line three tables exist only when the layout needs them; otherwise
            // those variables stay null.
            if (nLineCount >= 2)
            {
                pdfTable1 = _btsDbf.NewFullPdfPTable(20, 0);
                _btsDbf.AddPdfSingleCell("", pdfTable1, _btsDbf.FontData, 1, 1);
            }
            //第三排数据
            iTextSharp.text.pdf.PdfPTable pdfTable2 = null;
            int nCol2 = 2;
            if (nLineCount >= 3)
            {
                pdfTable2 = _btsDbf.NewFullPdfPTable(20, 0);
                _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 1, 1);
                _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 1, 1);
            }

            //上一个工步的数据
            Common.Nda.Curve.StepParam lastStep = null;
            // For a step row, the previous step in _listStep is looked up for the DCIR column. The
            // first step, or a step missing from the list (IndexOf returns -1), gets null.
            if (source is Common.Nda.Curve.StepParam)
            {
                int nStepIndex = this._listStep.IndexOf((Common.Nda.Curve.StepParam)source);
                if (nStepIndex > 0)
                {
                    lastStep = this._listStep[nStepIndex - 1];
                }
            }
            //填表格的头
            for (int i = 0; i < listType.Count; i++)
            {
                string strTitle = string.Empty;
                // A source that is neither a cycle nor a step leaves every cell empty, but the row
                // is still written.
                if (source is Common.Nda.Curve.CycleParam)
                {
                    strTitle = this.GetCycleValue((Common.Nda.Curve.CycleParam)source, listType[i], chl, fClsRange);
                }
                else if (source is Common.Nda.Curve.StepParam)
                {
                    // The value for each column is taken from the same source object; lastStep is
                    // the step before it in the step list, or null for the first step.
                    strTitle = this.GetStepValue((Common.Nda.Curve.StepParam)source, lastStep, listType[i], fClsRange);
                }

                int nRemainder = i % nLineCount;
                if (nRemainder == 0)
                {
                    // Each value is followed by a blank cell, taking the same two columns as its
                    // title in the summary header above.
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, strTitle, pdfTable, _btsDbf.FontData, 2);
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, "", pdfTable, _btsDbf.FontData, 0);
                }
                else if (nRemainder == 1)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol1, 20, strTitle, pdfTable1, _btsDbf.FontData, 2);
                    _btsDbf.AddPdfSingleCell(ref nCol1, 20, "", pdfTable1, _btsDbf.FontData, 0);
                }
                else
                {
                    _btsDbf.AddPdfSingleCell(ref nCol2, 20, strTitle, pdfTable2, _btsDbf.FontData, 2);
                    _btsDbf.AddPdfSingleCell(ref nCol2, 20, "", pdfTable2, _btsDbf.FontData, 0);
                }
            }

            //填表格的尾
            for (int i = nCol0; i < 20; i++)
            {
                // Pad every line to 20 columns, mirroring the padding of the header row.
                _btsDbf.AddPdfSingleCell("", pdfTable, _btsDbf.FontData, 0, 1);
            }
            for (int i = nCol1; i < 20; i++)
            {
                _btsDbf.AddPdfSingleCell("", pdfTable1, _btsDbf.FontData, 0, 1);
            }
            for (int i = nCol2; i < 20; i++)
            {
                _btsDbf.AddPdfSingleCell("", pdfTable2, _btsDbf.FontData, 0, 1);
            }

            //增加表头，如果表格里没有剩余空间了，换页
            this._btsDbf.IsNextPage(pdfTable, pdfTable1, pdfTable2);

            //增加整行
            this._btsDbf.AddRow(pdfTable);

            if (nLineCount >= 2)
            {
                this._btsDbf.AddRow(pdfTable1);
            }

            if (nLineCount >= 3)
            {
                this._btsDbf.AddRow(pdfTable2);
            }
        }

        /// <summary>
        /// 获取循环数据
        /// </summary>
        /// <param name="cycle"></param>
        /// <param name="t"></param>
        /// <param name="chl"></param>
        /// <param name="fRange"></param>
        /// <returns></returns>
        private string GetCycleValue(Common.Nda.Curve.CycleParam cycle, Common.Nda.Curve.AxisType t, Common.Channel chl, float fRange)
        {
            // Values that need the file, the channel or related cycles are computed here; every
            // other axis falls through to the cycle's own formatter.
            string strValue = string.Empty;

            switch (t)
            {
                // 充放电效率(%)
                case Common.Nda.Curve.AxisType.ChgDchgEff:
                    // Both efficiency axes pass the same settings value from _sysDA, derived from
                    // the channel and test configuration, into the cycle's calculation, and show
                    // the result with two decimals.
                    double dChgDChgEff = cycle.GetChgDchgEff(this._sysDA.GetChgDchgEff(this._testInfo.GetChl(), this._testInfo.GetNdaxConfig()));
                    strValue = string.Format("{0:F2}", dChgDChgEff);
                    break;
                // 能量效率(%)
                case Common.Nda.Curve.AxisType.EngEff:
                    double dMinEffTmp = cycle.GetEngEff(this._sysDA.GetChgDchgEff(this._testInfo.GetChl(), this._testInfo.GetNdaxConfig()));
                    strValue = string.Format("{0:F2}", dMinEffTmp);
                    break;
                // 恒流充电容量
                case Common.Nda.Curve.AxisType.CCCap:
                    // Constant-current charge capacity needs the channel's voltage range; without
                    // a channel it is shown as zero.
                    double dCCCap = 0;
                    if (chl != null)
                    {
                        dCCCap = cycle.GetCCCap(this._testInfo.GetStep(), this._file, chl.VoltRange);
                    }

                    strValue = this._sysUnit.ToDisplayValueStr(dCCCap, Common.Unit.type.cap_mah, fRange, false);
                    break;
                // 恒流充电比(%)
                case Common.Nda.Curve.AxisType.CCCapRate:
                    // The constant-current share of charge capacity is a percentage: for example,
                    // 800 constant-current over a total charge capacity of 1000 gives "80.00".
                    double dRate = 0;
                    if (chl != null)
                    {
                        double dCurCCCap = cycle.GetCCCap(this._testInfo.GetStep(), this._file, chl.VoltRange);
                        double dChgCap = cycle.CCap;
                        // A zero charge capacity would divide by zero, so the rate falls back to
                        // 0.
                        if (!Common.BTS.IsZero(dChgCap))
                        {
                            dRate = dCurCCCap * 100.0 / dChgCap;
                        }
                        else
                        {
                            dRate = 0;
                        }
                    }
                    strValue = string.Format("{0:F2}", dRate);
                    break;
                // 平台容量
                case Common.Nda.Curve.AxisType.PlatCap:
                    {
                        // Platform capacity and platform time are calculated from the file data
                        // using the NDAX configuration, then formatted with the channel range.
                        double dPlatCap = cycle.GetPlatCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig());
                        strValue = this._sysUnit.ToDisplayValueStr(dPlatCap, Common.Unit.type.cap_mah, fRange, false);
                    }
                    break;
                // 平台时间
                case Common.Nda.Curve.AxisType.PlatTime:
                    {
                        double dPlatTime = cycle.GetPlatPlatTime(this._file, this._sysDA, this._testInfo.GetNdaxConfig());
                        strValue = this._sysUnit.ToDisplayValueStr(dPlatTime, Common.Unit.type.time_auto, fRange, false);
                    }
                    break;
                // 放电倍率
                case Common.Nda.Curve.AxisType.Rate:
                    // The rate column is built from the platform capacity after converting it to
                    // display capacity units.
                    strValue = Common.Nda.Curve.GetRateStr(
                        Common.SystemUnit.ToDisplayValue(
                            cycle.GetPlatCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig()),
                            Common.Unit.UnitIndex.CAP), this._testInfo.GetNdaxConfig(), this._testInfo.GetStep(),
                            this._sysUnit);
                    break;
                // 平台比(%)
                case Common.Nda.Curve.AxisType.PlatCapRate:
                    // The platform share is platform capacity over total platform capacity: 600
                    // over 1000 gives "60.00". A zero total leaves it at 0.
                    double dCapRate = 0;
                    double dtotalCap = cycle.GetPlatTotalCap(this._sysDA);
                    if (!Common.BTS.IsZero(dtotalCap))
                    {
                        dCapRate = cycle.GetPlatCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig())
                        * 100.0f / dtotalCap;
                    }
                    strValue = string.Format("{0:F2}", dCapRate);
                    break;
                // 恒功率充电总容量Supper
                case Common.Nda.Curve.AxisType.ChgSupperCap:
                    {
                        // Super capacitor capacities for charge and discharge are formatted with
                        // their own unit type.
                        double dPlatCap = cycle.GetChgSupperCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig());
                        strValue = this._sysUnit.ToDisplayValueStr(dPlatCap, Common.Unit.type.supper_cap_mah, fRange, false);
                    }
                    break;
                // 恒功率放电总容量Supper
                case Common.Nda.Curve.AxisType.DChgSupperCap:
                    {
                        double dPlatCap = cycle.GetDChgSupperCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig());
                        strValue = this._sysUnit.ToDisplayValueStr(dPlatCap, Common.Unit.type.supper_cap_mah, fRange, false);
                    }
                    break;
                // 中值电压
                case Common.Nda.Curve.AxisType.MidVolt:
                    {
                        // Median voltage is worked out from the file data for this cycle.
                        double dMidVolt = cycle.GetMidVolt(this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(dMidVolt, Common.Unit.type.volt, fRange, false);
                    }
                    break;
                // 放电容量衰减率
                case Common.Nda.Curve.AxisType.DChgFadingRate:
                    {
                        // Fading rate compares this cycle with others in the full cycle list,
                        // using the reference cycle ID taken from settings.
                        double rate = cycle.GetDChgFadingRate(this._listCycle, this._sysDA.GetAttCycleID(this._testInfo.GetNdaxConfig()));
                        strValue = string.Format("{0:F2}", rate);
                    }
                    break;
                // 充电内阻
                case Common.Nda.Curve.AxisType.ChgIR:
                    {
                        // Internal resistance also takes the full cycle list and the file, and is
                        // formatted as a resistance value.
                        double tmp = cycle.GetChgIR(this._listCycle, this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.res_ir, fRange, false);
                    }
                    break;
                // 放电内阻
                case Common.Nda.Curve.AxisType.DChgIR:
                    {
                        double tmp = cycle.GetDChgIR(this._listCycle, this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.res_ir, fRange, false);
                    }
                    break;
                default:
                    // Every other axis uses the cycle's own formatter, which is given a fixed
                    // range of 1000 rather than fRange.
                    strValue = cycle.ToDisplayValueStr(t, this._sysUnit, false, this._testInfo.GetNdaxConfig(), this._testInfo.GetStep(), 1000);
                    break;
            }

            return strValue;
        }

        /// <summary>
        /// 获取工步数据
        /// </summary>
        /// <param name="step"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        private string GetStepValue(Common.Nda.Curve.StepParam step, Common.Nda.Curve.StepParam lastStep, Common.Nda.Curve.AxisType t, float fRange)
        {
            // Only axes that need extra context (file data, settings or the previous step) are
            // handled here; the rest go to the step's own formatter.
            string strValue = string.Empty;

            switch (t)
            {
                // 工步类型
                case Common.Nda.Curve.AxisType.StepType:
                    // The step type code is turned into its display text.
                    strValue = Common.StepType.Text(step.StepTypee);
                    break;
                // 恒功率充电总容量Supper
                case Common.Nda.Curve.AxisType.SupperCap:
                    {
                        // Super capacitor capacity for a step is computed from the file data with
                        // the NDAX configuration.
                        double dPlatCap = step.GetSupperCap(this._file, this._sysDA, this._testInfo.GetNdaxConfig());
                        strValue = this._sysUnit.ToDisplayValueStr(dPlatCap, Common.Unit.type.supper_cap_mah, fRange, false);
                    }
                    break;
                // 充电中值电压
                case Common.Nda.Curve.AxisType.ChgMidVolt:
                    {
                        // Charge and discharge median voltages are each taken from the file for
                        // this step.
                        double dChgMidVolt = step.GetChgMidVolt(this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(dChgMidVolt, Common.Unit.type.volt, fRange, false);
                    }
                    break;
                // 放电中值电压
                case Common.Nda.Curve.AxisType.DChgMidVolt:
                    {
                        double dDChgMidVolt = step.GetDChgMidVolt(this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(dDChgMidVolt, Common.Unit.type.volt, fRange, false);
                    }
                    break;
                // 步内时间
                case Common.Nda.Curve.AxisType.StepInsideCurrentTime:
                    // Time within the step. When per-step time display is off, the total time of
                    // the previous steps is added: 30 plus 120 shows 150.
                    double tmp = step.TestTime;
                    if (!this._sysDA.IsDisplaySignelStepTime)
                    {
                        tmp += step.LastStepTotalTime;
                    }
                    // Formatted with a fixed range of 1000 instead of fRange.
                    strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.time_auto, 1000, false);
                    break;
                // 步DCIR
                case Common.Nda.Curve.AxisType.DCIRMU:
                    // DCIR needs both the previous step and this step; for the first step, where
                    // lastStep is null, it is shown as 0. The two DCIR settings are read from
                    // GetDcirConfig.
                    double dTmp = 0.0;
                    if (lastStep!=null)
                        dTmp = DcirCalculation.MackSingleDcir
                            (this._file, lastStep, step, 
                            this.GetDcirConfig().Dcr1, 
                            this.GetDcirConfig().Dcr2, 
                            _testInfo.GetStep()).DCIR;
                    strValue = this._sysUnit.ToDisplayValueStr(dTmp, Common.Unit.type.res_ir, 1000, false);
                    break;
                default:
                    // The default branch formats the value from the step itself with the system
                    // units and the test configuration.
                    strValue = step.ToDisplayValueStr(t, this._sysUnit, false, this._testInfo.GetNdaxConfig(), this._testInfo.GetStep());
                    break;
            }

            return strValue;
        }

        /// <summary>
        /// 写数据
        /// </summary>
        /// <param name="step"></param>
        /// <param name="ndcCurr"></param>
        /// <param name="ndcLast"></param>
        private void WriteDetail(Common.Nda.Curve.StepParam step, Common.Nda.IBTSFile ndcCurr, Common.Nda.IBTSFile ndcLast)
        {
            //重新获取PDF表
            var pdfTable = _btsDbf.NewFullPdfPTable(20, 0);
            // A detail row is always a single 20-column line, with cells in the same order as
            // _listDetailAxis, the order the detail header used.
            int nCol0 = 0;
            foreach (var t in this._listDetailAxis)
            {
                var strValue = GetDetailValue(step, t, ndcCurr, ndcLast);

                // Time takes two columns (value plus blank) so it lines up with the widened Time
                // title in the detail header; every other axis takes one column.
                if (t == Common.Nda.Curve.AxisType.Time)
                {
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, strValue, pdfTable, _btsDbf.FontData, 0);
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, "", pdfTable, _btsDbf.FontData, 1);
                }
                else
                {
                    _btsDbf.AddPdfSingleCell(ref nCol0, 20, strValue, pdfTable, _btsDbf.FontData, 2);
                }
            }

            //填表格的尾
            for (int i = nCol0; i < 20; i++)
            {
                // Pad to 20 columns so the detail row matches the header's width.
                _btsDbf.AddPdfSingleCell("", pdfTable, _btsDbf.FontData, 2, 1);
            }

            //增加表头，如果表格里没有剩余空间了，换页
            this._btsDbf.IsNextPage(pdfTable);

            //增加整行
            this._btsDbf.AddRow(pdfTable);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="step"></param>
        /// <param name="t"></param>
        /// <param name="ndcCurr"></param>
        /// <param name="ndcLast"></param>
        /// <returns></returns>
        private string GetDetailValue(Common.Nda.Curve.StepParam step, Common.Nda.Curve.AxisType t, Common.Nda.IBTSFile ndcCurr, Common.Nda.IBTSFile ndcLast)
        {
            // Values come mainly from the current record snapshot. The step provides type, cycle
            // and accumulated offsets, and the previous snapshot is used only for the dQ/dV and
            // difference axes.
            string strValue = string.Empty;

            switch (t)
            {
                // 工步类型
                case Common.Nda.Curve.AxisType.StepType:
                    strValue = Common.StepType.Text(step.StepTypee);
                    break;
                // 容量(Ah)
                case Common.Nda.Curve.AxisType.Capacity:
                    // With capacity accumulation on, charge and discharge records add the capacity
                    // of earlier steps, converted to display units before adding. Rest steps show
                    // only their own capacity.
                    double dCap = ndcCurr.Cap(Common.Unit.UnitIndex.CAP);
                    if (this._sysDA.EnableCapAccumulation)
                    {
                        if (Common.StepType.IsCharge(step.StepTypee) || Common.StepType.IsDisCharge(step.StepTypee))
                        {
                            dCap += Common.SystemUnit.ToDisplayValue(step.LastStepCap,Common.Unit.UnitIndex.CAP);
                        }
                    }
                    // Capacity and energy values are formatted through GetRateStr with the NDAX
                    // configuration and the test's step data.
                    strValue = Common.Nda.Curve.GetRateStr(dCap, this._testInfo.GetNdaxConfig(), this._testInfo.GetStep(), this._sysUnit);
                    break;
                // 恒流充电容量(Ah)
                case Common.Nda.Curve.AxisType.CCapacity:
                    strValue = Common.Nda.Curve.GetRateStr(
                        ndcCurr.CCap(Common.Unit.UnitIndex.CAP),
                        this._testInfo.GetNdaxConfig(),
                        this._testInfo.GetStep(),
                        this._sysUnit);
                    break;
                // 恒流放电容量(Ah)
                case Common.Nda.Curve.AxisType.DCapacity:
                    strValue = Common.Nda.Curve.GetRateStr(
                        ndcCurr.DCap(Common.Unit.UnitIndex.CAP),
                        this._testInfo.GetNdaxConfig(),
                        this._testInfo.GetStep(),
                        this._sysUnit);
                    break;
                // 能量(Wh)
                case Common.Nda.Curve.AxisType.Energy:
                    // The energy axes pass false as the last GetRateStr argument, which the
                    // capacity axes above do not.
                    strValue = Common.Nda.Curve.GetRateStr(
                        ndcCurr.Eng(Common.Unit.UnitIndex.ENG),
                        this._testInfo.GetNdaxConfig(),
                        this._testInfo.GetStep(),
                        this._sysUnit, false);
                    break;
                // 恒流充电能量(Wh)
                case Common.Nda.Curve.AxisType.CEnergy:
                    strValue = Common.Nda.Curve.GetRateStr(
                        ndcCurr.CEng(Common.Unit.UnitIndex.ENG),
                        this._testInfo.GetNdaxConfig(),
                        this._testInfo.GetStep(),
                        this._sysUnit, false);
                    break;
                // 恒流放电能量(Wh)
                case Common.Nda.Curve.AxisType.DEnergy:
                    strValue = Common.Nda.Curve.GetRateStr(
                        ndcCurr.DEng(Common.Unit.UnitIndex.ENG),
                        this._testInfo.GetNdaxConfig(),
                        this._testInfo.GetStep(),
                        this._sysUnit, false);
                    break;
                //"dQ/dV(1/ohm)"
                case Common.Nda.Curve.AxisType.DQDV:
                    {
                        // dQ/dV is derived from the current and previous records. The previous
                        // record is null for the first record of a run, and in that case GetDQDV
                        // decides the value. The step data argument is null here, which is what
                        // sets it apart from the difference axis below.
                        double dQDV = Common.Nda.Curve.GetDQDV(
                            ndcCurr,
                            ndcLast,
                            this._testInfo.GetNdaxConfig(), null);

                        strValue = string.Format("{0:F4}", dQDV);
                    }
                    break;
                //"差分(1/ohm)"
                case Common.Nda.Curve.AxisType.Diff:
                    {
                        // The difference axis uses the same call as dQ/dV but passes the test's
                        // step data, and is shown with four decimals.
                        double dQDV = Common.Nda.Curve.GetDQDV(
                            ndcCurr,
                            ndcLast,
                            this._testInfo.GetNdaxConfig(), this._testInfo.GetStep());

                        strValue = string.Format("{0:F4}", dQDV);
                    }
                    break;
                // 接触内阻
                case Common.Nda.Curve.AxisType.ContactIR:
                    {
                        // Contact resistance is read from _file, which the caller has just
                        // positioned on this same record, and formatted with the current record's
                        // range.
                        double tmp = Common.Nda.Curve.GetContactIR(this._file);
                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.res_ir, ndcCurr.CurStepRangeF());
                    }
                    break;
                // "循环号"
                case Common.Nda.Curve.AxisType.CycleID:
                    strValue = step.CycleID.ToString();
                    break;
                // "绝对时间(ms)"
                case Common.Nda.Curve.AxisType.AbsTime:
                    {
                        double tmp = 0;
                        // For records where Is9s is true the stored total time is shown directly;
                        // otherwise it is rebuilt as the record's test time plus the total time of
                        // earlier steps.
                        if (ndcCurr.Is9s())
                        {
                            tmp = ndcCurr.TotalTime();
                        }
                        else
                        {
                            tmp = ndcCurr.TestTime() + step.LastStepTotalTime;
                        }
                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.time_auto);
                    }
                    break;
                // "相对时间(ms)"
                case Common.Nda.Curve.AxisType.RelTime:
                    {
                        // Relative time is the time within the step, plus the earlier steps' total
                        // when per-step display is off.
                        double tmp = ndcCurr.TestTime();
                        if (!this._sysDA.IsDisplaySignelStepTime)
                        {
                            tmp += step.LastStepTotalTime;
                        }

                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.time_auto);
                    }
                    break;
                // 开关状态
                case Common.Nda.Curve.AxisType.OpenClose:
                    // Bit 0 of the IR field gives the switch state: 0 shows close and 1 shows
                    // open.
                    if ((ndcCurr.IR() & 0x01) == 0)
                    {
                        strValue = Common.Resource.Resource.close;
                    }
                    else
                    {
                        strValue = Common.Resource.Resource.Open;
                    }
                    break;
                // 分容量(Ah)
                case Common.Nda.Curve.AxisType.SubCapacity:
                    {
                        // The display capacity is converted back to base units so it can be added
                        // to LastStepCap, which is in base units, before formatting with the
                        // record's range.
                        double tmp = this._sysUnit.ToBaseValue(ndcCurr.Cap(this._sysUnit), Common.Unit.type.cap_mah);
                        if (this._sysDA.EnableCapAccumulation)
                        {
                            if (Common.StepType.IsCharge(step.StepTypee) || Common.StepType.IsDisCharge(step.StepTypee))
                            {
                                tmp += step.LastStepCap;
                            }
                        }
                        strValue = this._sysUnit.ToDisplayValueStr(tmp, Common.Unit.type.cap_mah, ndcCurr.CurStepRangeF());
                    }
                    break;
                // The record's absolute timestamp is formatted as a date-time string.
                case Common.Nda.Curve.AxisType.Time:
                    strValue = this._sysUnit.ToAbsTimeStr(ndcCurr.ATime());
                    break;
                // The step ID text comes directly from the record.
                case Common.Nda.Curve.AxisType.StepID:
                    strValue = ndcCurr.StepIDStr();
                    break;
                case Common.Nda.Curve.AxisType.StepAccumulationCapRatio:
                    {
                        // Percentage of step capacity. With accumulation on, the base is the
                        // cycle's accumulated capacity: a charge record at 0.5 plus 1.0 from
                        // earlier steps, over 2.0, gives "75.00". Non-charge, non-discharge
                        // records count only the earlier capacity. A zero base leaves 0.
                        double dTmp = 0.0;
                        if (this._sysDA.EnableCapAccumulation)
                        {
                            if (step != null && !Common.BTS.IsZero(step.AccumulationCapInCycle))
                            {
                                double dStepCap = 0;
                                if (Common.StepType.IsCharge((Common.StepType.type)ndcCurr.StepType()))
                                {
                                    dStepCap = ndcCurr.CCap(this._sysUnit) + this._sysUnit.ToDisplayCap(step.LastStepCap);

                                }
                                else if (Common.StepType.IsDisCharge((Common.StepType.type)ndcCurr.StepType()))
                                {
                                    dStepCap = ndcCurr.DCap(this._sysUnit) + this._sysUnit.ToDisplayCap(step.LastStepCap);
                                }
                                else
                                {
                                    dStepCap = this._sysUnit.ToDisplayCap(step.LastStepCap);
                                }

                                dTmp = dStepCap * 100.0 / this._sysUnit.ToDisplayCap(step.AccumulationCapInCycle);
                            }
                        }
                        else if (step != null && !Common.BTS.IsZero(step.Cap))
                        {
                            if (Common.StepType.IsCharge((Common.StepType.type)ndcCurr.StepType()))
                            {
                                dTmp = this._file.CCap(this._sysUnit) * 100.0 / this._sysUnit.ToDisplayCap(step.CCap);
                            }
                            else if (Common.StepType.IsDisCharge((Common.StepType.type)ndcCurr.StepType()))
                            {
                                dTmp = this._file.DCap(this._sysUnit) * 100.0 / this._sysUnit.ToDisplayCap(step.DCap);
                            }
                        }
                        strValue = string.Format("{0:F2}", dTmp);
                    }
                    break;
                case Common.Nda.Curve.AxisType.Gitt_dEt2:
                    {
                        float dTmp = 0;
                        // The GITT value is looked up for this record's sequence ID within the
                        // step list; when none is found the cell is left empty, otherwise it gets
                        // five decimals.
                        if (this.GetGittValue(this._listStep, step, ndcCurr.SeqID(), ref dTmp))
                        {
                            strValue = dTmp.ToString("f5");
                        }
                        else
                        {
                            strValue = "";
                        }
                    }
                    break;
                default:
                    // Every other axis is formatted straight from the current record with the
                    // system units.
                    strValue = Common.Nda.Curve.ToDisplayValueStr(ndcCurr, t, this._sysUnit);
                    break;
            }

            return strValue;
        }
    }
}
