/*
 * Paints the tree grid's rows by hand and keeps the indicator panel beside it in step with
 * scrolling and clicks. It also links grid rows and the curve view in both directions. Each row's
 * type (cycle, step or data) chooses its colors and one of the column lists _cycleCols, _stepCols
 * or _dataCols, and the same lists are toggled by header clicks and re-sorted when a column is
 * dragged. Double-clicking a row sends a cycle ID or a time to the curve on the selected tab.
 * Going the other way, a curve X value leads to a cycle row, or to a data row found by a recursive
 * search over the shared _btsData.File cursor, expanding parent nodes on the way. A hover timer
 * shows a row tooltip once the pointer has stopped moving over the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Common;
using Common.Nda;
using CommonCtrl;
using BTSGraph;
using Curve;
using ICSharpCode.SharpZipLib.Zip;
using System.Dynamic;
using Newtonsoft.Json;
using DevComponents.DotNetBar;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        #region
        /// <summary>
        /// Draws one row in layers: a white base, a fill colored by row type, the text of each
        /// visible column, expand glyphs, and finally a selection border on top. The row's type is
        /// read from _btsData.TreeGridRows at e.RowIndex.
        /// </summary>
        void dataGridView1RowPaint(object sender, RowPaintEventArgs e)
        {
            Rectangle bounds = e.RowBounds;
            #region - BackgroundColor -
            using (Brush brush = new SolidBrush(Color.White))
            {
                e.Graphics.FillRectangle(brush, bounds);
            }
            Color color;
            // Cycle and step rows use their own configured colors; every other type, Data
            // included, gets the detail color.
            if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Cycle)
            {
                color = _sysConfig.SysDA.CycleLayerColor;
            }
            else if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Step)
            {
                color = _sysConfig.SysDA.StepLayerColor;
            }
            else
            {
                color = _sysConfig.SysDA.DetailLayerColor;
            }
            using (Brush brush = new SolidBrush(color))
            {
                Rectangle rc = bounds;
                // Inflate(0, -1) moves the top down one pixel and trims two pixels of height, so a
                // white line is left between rows; the extra 2 pixels of width run the fill past
                // the right edge.
                rc.Inflate(0, -1);
                rc.Width += 2;
                e.Graphics.FillRectangle(brush, rc);
            }
            #endregion
            using (StringFormat sf = new StringFormat())
            {
                using (SolidBrush wBrush = new SolidBrush(Color.White))
                {
                    using (SolidBrush bBrush = new SolidBrush(Color.Black))
                    {
                        using (SolidBrush gBrush = new SolidBrush(Color.FromArgb(140, 140, 140)))
                        {
                            using (SolidBrush oBrush = new SolidBrush(dataGridView1.RowHeadersDefaultCellStyle.ForeColor))
                            {

                                // Every cell is drawn right-aligned, centered vertically and on
                                // one line.
                                sf.Alignment = StringAlignment.Far;
                                sf.LineAlignment = StringAlignment.Center;
                                sf.FormatFlags = StringFormatFlags.NoWrap;

                                #region - ColumnsText -
                                // A row whose type is none of the three keeps this empty list, so
                                // no cell text is drawn for it.
                                List<TreeGridColumn> listCol = new List<TreeGridColumn>();
                                if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Cycle)
                                {
                                    listCol = _cycleCols;
                                }
                                else if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Step)
                                {
                                    listCol = _stepCols;
                                }
                                else if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Data)
                                {
                                    listCol = _dataCols;
                                }
                                // Before it is advanced, right holds the left edge of the current
                                // column in row coordinates, shifted by the horizontal scroll.
                                // Only visible columns advance it. Example: with offset 50 and a
                                // first visible column 80 wide, right starts at -49, the column
                                // spans -49 to 31 and is drawn.
                                int right = 1 - dataGridView1.HorizontalScrollingOffset;
                                for (int Col = 0; Col < listCol.Count; ++Col)
                                {
                                    if (listCol[Col].Visible)
                                    {
                                        int thisColumnWidth = listCol[Col].Width;
                                        // Columns lying wholly left of the view, or starting at or
                                        // past the row's right edge, are skipped but still advance
                                        // right, so later columns keep their positions.
                                        if (right >= bounds.Right || right + thisColumnWidth <= 0)
                                        {
                                            right += listCol[Col].Width; continue;
                                        }
                                        right += listCol[Col].Width;

                                        // The drawn rectangle takes its position from the returned
                                        // cell's Left and Width; right is used only for the
                                        // visibility test above.
                                        TreeCellValue cell = CellValueNeed(e.RowIndex, Col);
                                        if (cell == null)
                                        {
                                            continue;
                                        }
                                        if (e.RowIndex >= _btsData.TreeGridRows.Count)
                                        {
                                            break;
                                        }
                                        // The rectangle is inset by one pixel at the top to match
                                        // the background fill.
                                        Rectangle rc = new Rectangle(cell.Left, bounds.Top + 1, cell.Width, bounds.Height - 1);

                                        // Column selection, toggled by OnColumnHeadMouseDown,
                                        // shows as a black cell with white text.
                                        if (cell.IsColumnSelected)
                                        {
                                            e.Graphics.FillRectangle(bBrush, rc);
                                            // A 3-pixel right margin keeps right-aligned text off
                                            // the next column's border.
                                            rc.Width -= 3;
                                            e.Graphics.DrawString(cell.ToString(),
                                                dataGridView1.DefaultCellStyle.Font, wBrush, rc, sf);
                                        }
                                        else
                                        {
                                            rc.Width -= 3;
                                            // Rows of the type now in focus (_currRowType) use the
                                            // row-header fore color; rows of other types are drawn
                                            // in grey.
                                            if (_btsData.TreeGridRows[e.RowIndex].Type == _currRowType)
                                            {
                                                e.Graphics.DrawString(cell.ToString(),
                                                    dataGridView1.DefaultCellStyle.Font, oBrush, rc, sf);
                                            }
                                            else
                                            {
                                                e.Graphics.DrawString(cell.ToString(),
                                                    dataGridView1.DefaultCellStyle.Font, gBrush, rc, sf);
                                            }
                                        }
                                        // Only expandable cells get a glyph, opened or closed by
                                        // IsExpanded and placed by ExpandRect within the row's top
                                        // and height.
                                        if (cell.IsEnableExpand)
                                        {
                                            if (cell.IsExpanded)
                                            {
                                                dataGridView1.DrawOpened(e.Graphics, cell.ExpandRect(bounds.Top, bounds.Height));
                                            }
                                            else
                                            {
                                                dataGridView1.DrawClosed(e.Graphics, cell.ExpandRect(bounds.Top, bounds.Height));
                                            }
                                        }
                                    }
                                }
                            #endregion
                            }
                        }
                    }
                }
            }
            #region - SelectedState -
            // The selection border is gold, except on cycle rows, where it is red.
            if (e.IsSelected)
            {
                Color colorRec = Color.Gold; //Row顏色
                if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Cycle)
                {
                    colorRec = Color.Red;
                }
                using (Brush brush = new SolidBrush(colorRec))
                {
                    using (Pen pen = new Pen(brush, 1.0f))
                    {
                        Rectangle rec = bounds;
                        // Shrinking by one pixel top and bottom keeps the border inside the row,
                        // over the colored fill.
                        rec.Inflate(0, -1);
                        e.Graphics.DrawRectangle(pen, rec);
                    }
                }
            }
            #endregion
        }
        void dataGridView1CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {

            // Only left clicks on the column header row (RowIndex below 0) are handled here.
            if (e.RowIndex < 0 && e.Button == MouseButtons.Left)
            {
                OnColumnHeadMouseDown(sender, e);
            }

        }
        /// <summary>
        /// Toggles the selected state of the clicked header's column in the column list of the
        /// current row type, then repaints so the black selection fill shows.
        /// </summary>
        void OnColumnHeadMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Column 0 and the top-left header cell (index -1) never toggle.
            if (e.ColumnIndex <= 0)
            {
                return;
            }
            else
            {
                // While the grid shows any cursor other than the default, a header click does not
                // toggle selection.
                if (dataGridView1.Cursor != Cursors.Default)
                {
                    return;
                }
                else
                {
                    // The list is indexed by DisplayIndex rather than ColumnIndex, because
                    // OnColumnDisplayIndexChanged keeps these lists sorted by DisplayIndex.
                    int nDisplayIndex = dataGridView1.Columns[e.ColumnIndex].DisplayIndex;
                    if (_currRowType == Common.Nda.Curve.DataType.Cycle)
                    {
                        if (nDisplayIndex >= 0 && nDisplayIndex < _cycleCols.Count)
                        {
                            _cycleCols[nDisplayIndex].IsSelected = !_cycleCols[nDisplayIndex].IsSelected;
                        }
                    }
                    else if (_currRowType == Common.Nda.Curve.DataType.Step)
                    {
                        if (nDisplayIndex >= 0 && nDisplayIndex < _stepCols.Count)
                        {
                            _stepCols[nDisplayIndex].IsSelected = !_stepCols[nDisplayIndex].IsSelected;
                        }
                    }
                    else if (_currRowType == Common.Nda.Curve.DataType.Data)
                    {
                        if (nDisplayIndex >= 0 && nDisplayIndex < _dataCols.Count)
                        {
                            _dataCols[nDisplayIndex].IsSelected = !_dataCols[nDisplayIndex].IsSelected;
                        }
                    }
                    else
                    {
                        // With no matching row type nothing changes, and the grid is not
                        // repainted.
                        return;
                    }
                    dataGridView1.Invalidate();
                }
            }
        }
        /// <summary>
        /// Double-clicking a row remembers it as _currDoubleClickRow, then notifies the curve. A
        /// data row sends a time and a cycle row sends its cycle ID. Nothing happens when no file
        /// is loaded or the index is out of range.
        /// </summary>
        void dataGridView1RowMouseDoubleClick(object sender, RowMouseDownEventAgrs e)
        {
            if (_btsData.File == null)
            {
                return;
            }
            if (e.RowIndex >= 0 && e.RowIndex < _btsData.TreeGridRows.Count)
            {
                _currDoubleClickRow = _btsData.TreeGridRows[e.RowIndex];
                if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Data)
                {
                    // A data row's Index is used as a record sequence ID. Seek moves the shared
                    // File cursor there, and the time reads below come from that record.
                    uint nSeqID = (uint)_btsData.TreeGridRows[e.RowIndex].Index;
                    _btsData.File.Seek(0, nSeqID);
                    if (_btsData.File.IsOK())
                    {
                        // The enclosing step supplies LastStepTotalTime, which turns the record's
                        // step-relative test time into total time. Example: test time 30 s in a
                        // step whose earlier steps total 3600 s gives 3630 s.
                        Common.Nda.Curve.StepParam stepPara = _btsData.LookForUpStep(e.RowIndex);
                        if (stepPara != null)
                        {
                            // For files where Is9s is true, the record's own TotalTime is sent
                            // unchanged.
                            if (_btsData.File.Is9s())
                            {
                                DataPointToRelevancyNotify(_btsData.File.TotalTime(), false);
                            }
                            else
                            {
                                DataPointToRelevancyNotify(_btsData.File.TestTime()
                                    + stepPara.LastStepTotalTime, false);
                            }
                        }

                    }
                    
                }
                else if (_btsData.TreeGridRows[e.RowIndex].Type == Common.Nda.Curve.DataType.Cycle)
                {
                    // A cycle row's Index points into CycleList, and it is checked against the
                    // list's length before use.
                    int index = _btsData.TreeGridRows[e.RowIndex].Index;
                    if (index < _btsData.CycleList.Count)
                    {
                        DataPointToRelevancyNotify(_btsData.CycleList[index].CycleID, true);
                    }
                }
            }
        }
        void dataGridView1CurrDoubleClickRowChanged(object sender, RowEventAgrs e)
        {
            // Any change of the double-clicked row moves its marker on the indicator panel.
            RefreshCurrDoubleClickRow();
        }
        /// <summary>
        /// After every grid paint the indicator panel is rebuilt for the current scroll position:
        /// the double-click marker, the log lights and the DCIR marks.
        /// </summary>
        void dataGridView1AfterPaint(object sender, EventArgs e)
        {
            RefreshCurrDoubleClickRow();
            using (var t = new FuncTime("RefreshLogLight", 10))
            {
                RefreshLogLight();
            }
            RefreshDcir();
        }
        /// <summary>
        /// Works out panel Y positions for record, tip, warning and error log entries that fall
        /// within the visible rows, and hands them to panelLight.
        /// </summary>
        void RefreshLogLight()
        {
            // When all four log-light switches are off, the markers are cleared and logs are not
            // loaded at all.
            if (!_sysConfig.SysDA.IsDisplayErrLogLight && !_sysConfig.SysDA.IsDisplayRecordLogLight && !_sysConfig.SysDA.IsDisplayTipLogLight && !_sysConfig.SysDA.IsDisplayWarningLogLight)
            {
                this.panelLight.ListPosRecord.Clear();
                this.panelLight.ListPosTip.Clear();
                this.panelLight.ListPosWarning.Clear();
                this.panelLight.ListPosError.Clear();
                this.panelLight.Invalidate();
                return;
            }
            // With no file loaded, the marker lists already on the panel are left as they are.
            if (_btsData.File == null)
            {
                return;
            }

            using (var t = new FuncTime("GetAllLog", 100))
            {
                // GetAllLog runs before GetAllLogPos, which then fills the four lists for the
                // visible row range.
                _btsData.GetAllLog();
            }

            List<int> listRecord = new List<int>();
            List<int> listTip = new List<int>();
            List<int> listWarning = new List<int>();
            List<int> listError = new List<int>();
            bool bGetLogPos = _btsData.GetAllLogPos(dataGridView1.FirstRowIndex, dataGridView1.LastRowIndex, listRecord,
                listTip, listWarning, listError);
            // On failure the panel keeps its previous markers and is not repainted.
            if (!bGetLogPos)
            {
                return;
            }
            this.panelLight.ListPosRecord = RecordSeqToRectY(listRecord);
            this.panelLight.ListPosTip = RecordSeqToRectY(listTip);
            this.panelLight.ListPosWarning = RecordSeqToRectY(listWarning);
            this.panelLight.ListPosError = RecordSeqToRectY(listError);

            this.panelLight.Invalidate();
        }
        /// <summary>
        /// Marks the visible rows of both sequence IDs of every DCIR parameter, collected into one
        /// list. A null parameter list returns without touching ListPosDcir.
        /// </summary>
        void RefreshDcir()
        {
            if(_listDcirParam == null)
            {
                return;
            }
            
            int nTop = dataGridView1.FirstRowIndex;
            int nBottom = dataGridView1.LastRowIndex;
            List<int> listAllSeqID = new List<int>();
            foreach(var param in _listDcirParam)
            {
                _btsData.GetSeqDisplayPos(param.SeqID1, listAllSeqID, nTop, nBottom);
                _btsData.GetSeqDisplayPos(param.SeqID2, listAllSeqID, nTop, nBottom);
            }
            this.panelLight.ListPosDcir = RecordSeqToRectY(listAllSeqID);

            this.panelLight.Invalidate();
        }
        /// <summary>
        /// Turns each row index into a Y position on the panel: rows below the first visible row,
        /// times the row height, plus the header height and 2 pixels. Example: row 25, first row
        /// 20, height 22 and header 30 give 5 * 22 + 30 + 2 = 142.
        /// </summary>
        List<int> RecordSeqToRectY(List<int> listSeq)
        {
            List<int> list = new List<int>();
            foreach (int nSeq in listSeq)
            {
                int top = (nSeq - dataGridView1.FirstRowIndex) * dataGridView1.RowHeight + dataGridView1.ColumnHeadersHeight + 2;
                list.Add(top);
            }
            return list;
        }
        void RefreshCurrDoubleClickRow()
        {
            // Uses the same position formula as RecordSeqToRectY. A negative CurrentDoubleClickRow
            // sets PosThis to -1.
            if (dataGridView1.CurrentDoubleClickRow >= 0)
            {
                int nTop = (dataGridView1.CurrentDoubleClickRow - dataGridView1.FirstRowIndex) * dataGridView1.RowHeight + dataGridView1.ColumnHeadersHeight + 2;
                this.panelLight.PosThis = nTop;
            }
            else
            {
                this.panelLight.PosThis = -1;
            }

            this.panelLight.Invalidate();
        }
        #endregion

        #region - CurverPointToRelevancy -
        //數據點對應相關項
        void DataPointToRelevancyNotify(double dXValue, bool bCycleData)
        {
            // Passes an X value to the curve on the selected tab, but only when that curve's X
            // axis fits the value. Cycle IDs need a Cycle axis, and times need TestTime or
            // TotalTime; any mismatch returns silently. A missing tab or a blank tab title also
            // ends the call.
            SuperTabItem tabItemParent = superTabControl1.SelectedTab;
            if (tabItemParent == null || String.IsNullOrWhiteSpace(tabItemParent.Text))
            {
                return;
            }
            CurveDisplay curveDisplay = null;
            // The first CurveDisplay whose TabItem is the selected tab is used.
            foreach (var item in _listCurveDisplay)
            {
                if (item.TabItem == tabItemParent)//Tab
                {
                    curveDisplay = item;
                    break;
                }
            }
            if (curveDisplay == null)
            {
                return;
            }
            if (bCycleData)
            {
                if (curveDisplay.CurverItem.XType != Common.Nda.Curve.AxisType.Cycle)
                {
                    return;
                }
            }
            else
            {
                if (curveDisplay.CurverItem.XType != Common.Nda.Curve.AxisType.TestTime && curveDisplay.CurverItem.XType != Common.Nda.Curve.AxisType.TotalTime)
                {
                    return;
                }
            }
            curveDisplay.Curve.RelevancyToCurverPos(dXValue);
        }

        /// <summary>
        /// Reverse of DataPointToRelevancyNotify: the axis name is matched against the axis text
        /// labels, with Cycle tried first. Any exception is logged and not rethrown, so a failed
        /// lookup leaves the grid as it was.
        /// </summary>
        void CurverPointToListView(string xName, double dXValue)
        {
            try
            {
                if (xName.Contains(Common.Nda.Curve.Text(Common.Nda.Curve.AxisType.Cycle)))
                {
                    CurverPointToTreeGridViewCycle(dXValue);
                }
                else if (xName.Contains(Common.Nda.Curve.Text(Common.Nda.Curve.AxisType.TestTime))
                    || xName.Contains(Common.Nda.Curve.Text(Common.Nda.Curve.AxisType.TotalTime)))
                {
                    CurverPointToTreeGridViewData(dXValue);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }


        }
        /// <summary>
        /// Scans every row and does not stop at a match. The curve value is converted with
        /// BTS.ToUInt32 and compared with the cycle ID of each cycle row, so if several rows match,
        /// the last one ends up selected.
        /// </summary>
        void CurverPointToTreeGridViewCycle(double dXValue)
        {
            for (int i = 0; i < _btsData.TreeGridRows.Count; i++)
            {
                if (_btsData.TreeGridRows[i].Type == Common.Nda.Curve.DataType.Cycle &&
                    _btsData.CycleList[_btsData.TreeGridRows[i].Index].CycleID == BTS.ToUInt32(dXValue))
                {
                    dataGridView1.SetCurrRow(i);
                    dataGridView1.SelectRows.Clear();
                    dataGridView1.SelectRows.Add(i);
                    dataGridView1.Invalidate();
                    OnSelectRowChange(i);
                }
            }
        }

        /// <summary>
        /// First leaves the File cursor on the record nearest the given total time. It then expands
        /// the matching cycle row, the matching step row and the first data row under that step.
        /// Last, it selects and marks the data row whose Index equals the cursor's sequence ID.
        /// Nothing happens if no step covers the time.
        /// </summary>
        void CurverPointToTreeGridViewData(double dXValue)
        {
            Common.Nda.Curve.StepParam stepPara = SeekNdcByTotalTime(dXValue);
            if (stepPara == null)
            {
                return;
            }
            
            int iStepRow = -1;
            // Count is read again on every pass, so any rows an expand call adds to TreeGridRows
            // are scanned as well.
            for (int i = 0; i < _btsData.TreeGridRows.Count; i++)
            {
                if (_btsData.TreeGridRows[i].Type == Common.Nda.Curve.DataType.Cycle)
                {
                    if (_btsData.CycleList[_btsData.TreeGridRows[i].Index].CycleID == stepPara.CycleID
                        && !_btsData.TreeGridRows[i].IsExpand)
                    {
                        OnExpandCycleNode(i);
                        _btsData.TreeGridRows[i].IsExpand = true;
                    }
                }
                else if (_btsData.TreeGridRows[i].Type == Common.Nda.Curve.DataType.Step && 
                    _btsData.StepList[_btsData.TreeGridRows[i].Index].StepIndex == stepPara.StepIndex)
                {
                    if (!_btsData.TreeGridRows[i].IsExpand)
                    {
                        OnExpandStepNode(i);
                        _btsData.TreeGridRows[i].IsExpand = true;
                    }
                    iStepRow = i;
                    break;
                }
            }
            // The data row right after the step is expanded only when the sought record is not the
            // step's first record, and only if that row can expand and is still collapsed.
            if (iStepRow >= 0
                && _btsData.TreeGridRows.Count > iStepRow +1
                && _btsData.File.SeqID(true) != _btsData.StepList[_btsData.TreeGridRows[iStepRow].Index].StartSeqID
                && _btsData.TreeGridRows[iStepRow + 1].Type == Common.Nda.Curve.DataType.Data
                && _btsData.TreeGridRows[iStepRow + 1].IsEnableExpand
                && !_btsData.TreeGridRows[iStepRow + 1].IsExpand)
            {
                OnExpandDataNode(iStepRow + 1);
                _btsData.TreeGridRows[iStepRow + 1].IsExpand = true;
            }
            // The grid's row count is synced after the expansions so the new rows can be shown.
            ResetRowCount(_btsData.TreeGridRows.Count);

            if (iStepRow >= 0)
            {
                // Scans from the step row and stops at the data row whose Index equals the
                // cursor's sequence ID. It also stops at the first data row whose Index is past
                // that ID, and then selects nothing.
                for (int i = iStepRow; i < _btsData.TreeGridRows.Count; i++)
                {
                    if (_btsData.TreeGridRows[i].Type == Common.Nda.Curve.DataType.Data)
                    {
                        if ((ulong)_btsData.TreeGridRows[i].Index == _btsData.File.SeqID(true))
                        {
                            SetCurrRow(i);
                            _currDoubleClickRow = _btsData.TreeGridRows[i];
                            dataGridView1.SetCurrDoubleClickRow(i);
                            break;
                        }
                        else if ((ulong)_btsData.TreeGridRows[i].Index >= _btsData.File.SeqID(true))
                        {
                            break;
                        }
                    }
                }
            }
        }

        void SetCurrRow(int nRowIndex)
        {
            // Makes nRowIndex the only selected and current row, repaints, and raises the
            // selection change.
            dataGridView1.SetCurrRow(nRowIndex);
            dataGridView1.SelectRows.Clear();
            dataGridView1.SelectRows.Add(nRowIndex);
            dataGridView1.Invalidate();
            OnSelectRowChange(nRowIndex);
        }

        //根据当前测试时间Seek NDC文件
        Common.Nda.Curve.StepParam SeekNdcByTotalTime(double dTotalTime)
        {
            // Takes the first step whose range [LastStepTotalTime, TotalTime] contains the time
            // and searches its records with the time relative to that step. Example: a step with
            // LastStepTotalTime 100 and TotalTime 160, given 130, searches for test time 30
            // between StartSeqID and EndSeqID. If that search fails, the result is null without
            // trying later steps.
            foreach (var item in _btsData.StepList)
            {
                if (item.LastStepTotalTime <= dTotalTime && item.TotalTime >= dTotalTime)
                {
                    if (SeekNdcByTotalTime(dTotalTime - item.LastStepTotalTime, item.StartSeqID, item.EndSeqID))
                    {
                        return item;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// A recursive bisection over sequence IDs that leaves _btsData.File on the readable record
        /// whose TestTime is closest to dTestTime. It returns true once the cursor is placed. It
        /// returns false when there is no file, or when no readable record is found from either
        /// end.
        /// </summary>
        bool SeekNdcByTotalTime(double dTestTime, uint nFirstSeqID, uint nLastSeqID)
        {
            if (_btsData.File == null)
            {
                return false;
            }
            // Records where IsOK is false are skipped: the lower bound moves up until a readable
            // record is found or it meets the upper bound.
            _btsData.File.Seek(0, nFirstSeqID);
            while (!_btsData.File.IsOK())
            {
                if (nFirstSeqID >= nLastSeqID)
                {
                    break;
                }
                _btsData.File.Seek(0, ++nFirstSeqID);
            }
            // fileFirst and fileLast are taken with Clone before File is moved again, and their
            // TestTime values are compared in the tie-break steps below.
            IBTSFile fileFirst = _btsData.File.Clone();

            // The same skipping runs downward from the upper bound, so afterwards both bounds may
            // sit on one ID.
            _btsData.File.Seek(0, nLastSeqID);
            while (!_btsData.File.IsOK())
            {
                if (nFirstSeqID >= nLastSeqID)
                {
                    break;
                }
                _btsData.File.Seek(0, --nLastSeqID);
            }
            IBTSFile fileLast = _btsData.File.Clone();

            if (!fileFirst.IsOK() || !fileLast.IsOK())
            {
                return false;
            }
            // When the bounds meet, the cursor was last moved to that same ID, so it is already in
            // place.
            if (nFirstSeqID == nLastSeqID)
            {
                return true;
            }
            // Two adjacent records: the nearer one wins, and a tie goes to the first. Example:
            // times 10.0 and 12.0 with a target of 10.9 give 0.9 against 1.1, so the first record
            // is chosen.
            if (nFirstSeqID + 1 == nLastSeqID)
            {
                double seqNumberFirst = dTestTime - fileFirst.TestTime();
                double seqNumberLast = fileLast.TestTime() - dTestTime;
                if (seqNumberFirst <= seqNumberLast)
                {
                    _btsData.File.Seek(0, nFirstSeqID);
                }
                else
                {
                    _btsData.File.Seek(0, nLastSeqID);
                }
                return true;
            }
            // Example: bounds 100 and 200 probe 150. Since the bounds are at least 2 apart here,
            // the midpoint always lies strictly between them.
            uint seqNumberMiddle = (nFirstSeqID + nLastSeqID) / 2;
            uint seqID = seqNumberMiddle;
            _btsData.File.Seek(0, seqID);
            // Search downward from the midpoint for a readable record first, and only upward if
            // none is found down to just above nFirstSeqID.
            while (!_btsData.File.IsOK())
            {
                // The downward search never goes below nFirstSeqID + 1, so the probe stays above
                // the lower bound.
                if (seqID <= nFirstSeqID + 1)
                {
                    break;
                }
                _btsData.File.Seek(0, --seqID);
            }
            if (!_btsData.File.IsOK())
            {
                seqID = seqNumberMiddle;
                while (!_btsData.File.IsOK())
                {
                    // The upward search likewise stops at nLastSeqID - 1, so it never reaches the
                    // upper bound.
                    if (seqID + 1 >= nLastSeqID)
                    {
                        break;
                    }
                    _btsData.File.Seek(0, ++seqID);
                }
            }
            // No readable record strictly between the bounds: fall back to the nearer bound, with
            // the same tie rule as the two-record case.
            if (!_btsData.File.IsOK())
            {
                _btsData.File.Seek(0, dTestTime - fileFirst.TestTime() <= fileLast.TestTime() - dTestTime
                    ? nFirstSeqID : nLastSeqID);
                return true;
            }
            // A probe at or after the target becomes the new upper bound; otherwise it becomes the
            // new lower bound. Because the probe lies strictly between the bounds, every call
            // narrows the range and the recursion ends.
            if (_btsData.File.TestTime() >= dTestTime)
            {
                return SeekNdcByTotalTime(dTestTime, nFirstSeqID, seqID);
            }
            else
            {
                return SeekNdcByTotalTime(dTestTime, seqID, nLastSeqID);
            }
        }
        #endregion

        #region - ColumnHead -
        // DisplayIndex Changed
        void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            // After a column is dragged, the current type's column list is re-sorted by
            // DisplayIndex and the new order is written into the _sysConfig.SysDA display lists.
            // The matching context-menu item is then moved to the column's new place. If
            // _currRowType is none of the three types, only the repaint happens.
            List<TreeGridColumn> columns = new List<TreeGridColumn>();
            if (_currRowType == Common.Nda.Curve.DataType.Cycle)
            {
                columns = _cycleCols;
            }
            else if (_currRowType == Common.Nda.Curve.DataType.Step)
            {
                columns = _stepCols;
            }
            else if (_currRowType == Common.Nda.Curve.DataType.Data)
            {
                columns = _dataCols;
            }

            var tables = columns.OrderBy(table => table.DisplayIndex);
            // Columns are sorted into groups by Value range. Values below 10000, except 0, form
            // the standard display list. AuxData forms its own group. 100000–199999 are DBC
            // signals, 200000–299999 SMBus data, 300000–399999 custom variables and 400000–499998
            // Df parameters.
            var tableCustomVar = columns.Where(table => (int)table.Value < 10000 && (int)table.Value != 0).OrderBy(table => table.DisplayIndex).Select(table => table.Value);
            var tableAuxDisplay = columns.Where(table => table.Value == Common.Nda.Curve.AxisType.AuxData).OrderBy(table => table.DisplayIndex);
            var tableDbcSignal = columns.Where(table => (int)table.Value <= 199999 && (int)table.Value >= 100000).OrderBy(table => table.DisplayIndex);
            var tableSmbus = columns.Where(table => (int)table.Value <= 299999 && (int)table.Value >= 200000).OrderBy(table => table.DisplayIndex);
            var tableCustom = columns.Where(table => (int)table.Value <= 399999 && (int)table.Value >= 300000).OrderBy(table => table.DisplayIndex);
            var tableDf = columns.Where(table => (int)table.Value <= 499998 && (int)table.Value >= 400000).OrderBy(table => table.DisplayIndex);
            
            // The moved column, or null if it is not a TreeGridColumn, in which case no menu item
            // moves.
            TreeGridColumn column = e.Column as TreeGridColumn;
            if (_currRowType == Common.Nda.Curve.DataType.Cycle)
            {
                // Cycle rows store only the standard display order; step rows also store aux data,
                // and data rows store every group.
                _cycleCols = tables.ToList<TreeGridColumn>();
                _sysConfig.SysDA.ListAllCycleDisplay = tableCustomVar.ToList();
                // Menu items are keyed by Value for cycles. The item is removed, then inserted at
                // DisplayIndex - 1, or at DisplayIndex - 2 when the column sits after the
                // Undefined column. Example: DisplayIndex 5 with Undefined at 3 inserts at
                // position 3.
                if (column != null && _dicMenuHeadCycle.ContainsKey(column.Value))
                {
                    contextMenuStripCycle.Items.Remove(_dicMenuHeadCycle[column.Value]);
                    if (_dicColCycle.ContainsKey(Common.Nda.Curve.AxisType.Undefined) && column.DisplayIndex > _dicColCycle[Common.Nda.Curve.AxisType.Undefined].DisplayIndex)
                    {
                        contextMenuStripCycle.Items.Insert(column.DisplayIndex - 2, _dicMenuHeadCycle[column.Value]);
                    }
                    else
                    {
                        contextMenuStripCycle.Items.Insert(column.DisplayIndex - 1, _dicMenuHeadCycle[column.Value]);
                    }
                }
            }
            else if (_currRowType == Common.Nda.Curve.DataType.Step)
            {
                _stepCols = tables.ToList<TreeGridColumn>();
                _sysConfig.SysDA.ListAllStepDisplay = tableCustomVar.ToList();
                _sysConfig.SysDA.ListAllStepAuxData.Clear();
                foreach (TreeGridColumn col in tableAuxDisplay)
                {
                    // The aux list is rebuilt from scratch in display order from each column's
                    // AuxDataType and AuxKey.
                    _sysConfig.SysDA.ListAllStepAuxData.Add(new AuxDataTypeItem(col.AuxDataType, col.AuxKey));
                }
                // Step and detail menus are keyed by column.Key() and compare against the
                // "undefine" entry of their column dictionaries; the index arithmetic is the same
                // as for cycles.
                if(column != null && _dicMenuHeadStep.ContainsKey(column.Key()))
                {
                    contextMenuStripStep.Items.Remove(_dicMenuHeadStep[column.Key()]);
                    if (column.DisplayIndex > _dicColStep["undefine"].DisplayIndex)
                    {
                        contextMenuStripStep.Items.Insert(column.DisplayIndex - 2, _dicMenuHeadStep[column.Key()]);
                    }
                    else
                    {
                        contextMenuStripStep.Items.Insert(column.DisplayIndex - 1, _dicMenuHeadStep[column.Key()]);
                    }
                }
            }
            else if (_currRowType == Common.Nda.Curve.DataType.Data)
            {
                _dataCols = tables.ToList<TreeGridColumn>();
                _sysConfig.SysDA.ListAllDetailDisplay = tableCustomVar.ToList();
                _sysConfig.SysDA.ListAllAuxData.Clear();
                foreach (TreeGridColumn col in tableAuxDisplay)
                {
                    _sysConfig.SysDA.ListAllAuxData.Add(new AuxDataTypeItem(col.AuxDataType, col.AuxKey));
                }
                _sysConfig.SysDA.ListAllDbcSignal.Clear();
                foreach (TreeGridColumn col in tableDbcSignal)
                {
                    // Each signal, SMBus, custom and Df column is stored as an array copy of its
                    // ListDataName, in display order.
                    _sysConfig.SysDA.ListAllDbcSignal.Add(col.ListDataName.ToArray());
                }
                _sysConfig.SysDA.ListAllSmbusData.Clear();
                foreach (TreeGridColumn col in tableSmbus)
                {
                    _sysConfig.SysDA.ListAllSmbusData.Add(col.ListDataName.ToArray());
                }
                _sysConfig.SysDA.ListAllCustomVarData.Clear();
                foreach (TreeGridColumn col in tableCustom)
                {
                    _sysConfig.SysDA.ListAllCustomVarData.Add(col.ListDataName.ToArray());
                }
                _sysConfig.SysDA.ListAllDfParam9.Clear();
                foreach(var col in tableDf)
                {
                    _sysConfig.SysDA.ListAllDfParam9.Add(col.ListDataName.ToArray());
                }
                if (column != null && _dicMenuHeadDetail.ContainsKey(column.Key()))
                {
                    contextMenuStripDetail.Items.Remove(_dicMenuHeadDetail[column.Key()]);
                    if (column.DisplayIndex > _dicColDetail["undefine"].DisplayIndex)
                    {
                        contextMenuStripDetail.Items.Insert(column.DisplayIndex - 2, _dicMenuHeadDetail[column.Key()]);
                    }
                    else
                    {
                        contextMenuStripDetail.Items.Insert(column.DisplayIndex - 1, _dicMenuHeadDetail[column.Key()]);
                    }
                }
            }
            // The grid repaints with the new column order.
            dataGridView1.Invalidate();
        }
        #endregion

        void OnTreeMouseEnter(object sender, EventArgs e)
        {
        }
        void OnTreeMouseLeave(object sender, EventArgs e)
        {
            // Leaving the grid resets the stored point, hides the tooltip and stops the timer, so
            // no tooltip appears afterwards.
            _treeMouse = new Point();
            toolTipTreeHover.Hide(this);
            _timerHover.Stop();
        }
        void OnTreeMouseMove(object sender, MouseEventArgs e)
        {
            // Move events at an unchanged point are ignored. Every real move hides the tooltip and
            // restarts the timer, so the tooltip only appears after the pointer has stayed still
            // for the timer's interval.
            if (!_treeMouse.Equals(e.Location))
            {
                toolTipTreeHover.Hide(this);
                _timerHover.Stop();
                _timerHover.Start();
            }
            _treeMouse = e.Location;
        }

        /// <summary>
        /// Runs when the hover timer elapses. When it runs off the UI thread, it re-invokes itself
        /// through Invoke so the tooltip is shown on the UI thread. Disposal and asynchronous-state
        /// exceptions are swallowed, since the form may close between the IsDisposed check and the
        /// Invoke; anything else is logged.
        /// </summary>
        void _timerHover_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                if (this.InvokeRequired)
                {
                    this.Invoke(new System.Timers.ElapsedEventHandler(_timerHover_Elapsed), new object[] { sender, e });
                }
                else
                {
                    ShowTreeToolTip();
                    // Stopping after showing means one tooltip for each pause of the pointer.
                    _timerHover.Stop();
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (System.ComponentModel.InvalidAsynchronousStateException)
            {
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        void ShowTreeToolTip()
        {
            // The pointer position is read when the timer fires, not taken from the last move
            // event.
            Point ptClient = this.PointToClient(MousePosition);
            if (!splitContainer1.Panel1Collapsed)
            {
                // While the left panel is shown, a pointer at or left of the splitter plus the
                // grid's X offset gets no tooltip.
                if (ptClient.X <= splitContainer1.SplitterDistance + dataGridView1.Location.X)
                {
                    return;
                }
            }
            Point ptTreeClient = dataGridView1.PointToClient(MousePosition);
            // The row under the pointer is found in grid coordinates, and its text comes from
            // GetToolTipInfo. Blank text shows nothing; otherwise the tooltip appears 20 pixels
            // right of and 50 below the pointer.
            int row = dataGridView1.RowFromPoint(ptTreeClient);
            string text = _btsData.GetToolTipInfo(row);
            if (!String.IsNullOrWhiteSpace(text))
            {
                toolTipTreeHover.Show(text, this, new Point(ptClient.X + 20, ptClient.Y + 50));
            }
        }
    }
}
