using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Common;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;

namespace BTSDALib
{
    /// <summary>
    /// The tree side of the grid: the rows (cycles, steps, records) live in
    /// BTSData.TreeGridRows, the grid only knows their count and paints them one by one.
    /// </summary>
    public partial class ChildFrame : CurveForm
    {
        /// <summary>Whether the program runs on Mono, whose grid raises no mouse events for heads.</summary>
        private static readonly bool _isMono = Type.GetType("Mono.Runtime") != null;

        #region 行

        /// <summary>
        /// Rebuilds the rows from the loaded cycles. Every cycle starts collapsed and is then
        /// opened to the level the tree commands last chose (_isExpandCycle, _isExpandStep,
        /// _isExpandData), so a reload of another cycle range keeps that level.
        /// </summary>
        private void InitRows()
        {
            List<TreeGridRow> rows = new List<TreeGridRow>();
            for (int i = 0; i < _btsData.CycleList.Count; i++)
            {
                TreeGridRow row = new TreeGridRow(i, DataType.Cycle, false);
                row.IsEnableExpand = true;
                rows.Add(row);
            }
            _btsData.TreeGridRows = rows;

            if (_isExpandData)
            {
                _btsData.OnExpandAllDataNode();
            }
            else if (_isExpandStep)
            {
                _btsData.OnExpandAllStepNode();
            }
            else if (_isExpandCycle)
            {
                _btsData.OnExpandAllCycleNode();
            }

            dataGridView1.SelectRows.Clear();
            ResetRowCount(_btsData.TreeGridRows.Count);
        }

        /// <summary>
        /// Tells the grid how many rows there are after rows were inserted or removed. The grid
        /// forgets its current and double-clicked rows when the count is set, so the double-clicked
        /// row is found again by its row object, and selected rows past the end are dropped.
        /// </summary>
        private void ResetRowCount(int nRowCount)
        {
            dataGridView1.RowCount = nRowCount;
            dataGridView1.SelectRows.RemoveAll(row => row >= nRowCount);
            if (_currDoubleClickRow != null)
            {
                int index = _btsData.TreeGridRows.IndexOf(_currDoubleClickRow);
                if (index >= 0)
                {
                    dataGridView1.SetCurrDoubleClickRow(index);
                }
            }
        }

        /// <summary>
        /// The grid keeps its selection as row positions, which move when rows are inserted or
        /// removed. With false the selection is written into the rows (TreeGridRow.IsSelected);
        /// with true it is read back from them, at the positions the rows have now. Rows that are
        /// gone are no longer selected.
        /// </summary>
        private void UpdateSelectStatus(bool bApply)
        {
            List<TreeGridRow> rows = _btsData.TreeGridRows;
            if (!bApply)
            {
                foreach (TreeGridRow row in rows)
                {
                    row.IsSelected = false;
                }
                foreach (int index in dataGridView1.SelectRows)
                {
                    if (index >= 0 && index < rows.Count)
                    {
                        rows[index].IsSelected = true;
                    }
                }
            }
            else
            {
                dataGridView1.SelectRows.Clear();
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i].IsSelected)
                    {
                        dataGridView1.SelectRows.Add(i);
                    }
                }
                dataGridView1.Invalidate();
            }
        }

        /// <summary>
        /// Opens a collapsed node or closes an open one: a cycle shows its steps, a step its first
        /// and last records, and the first record of a step the records between them.
        /// </summary>
        private void OnExpanded(int nRowIndex)
        {
            if (nRowIndex < 0 || nRowIndex >= _btsData.TreeGridRows.Count)
            {
                return;
            }
            TreeGridRow row = _btsData.TreeGridRows[nRowIndex];
            if (!row.IsEnableExpand)
            {
                return;
            }

            UpdateSelectStatus(false);
            if (row.IsExpand)
            {
                if (row.Type == DataType.Cycle)
                {
                    _btsData.OnCollapseCycleNode(nRowIndex);
                }
                else if (row.Type == DataType.Step)
                {
                    _btsData.OnCollapseStepNode(nRowIndex);
                }
                else
                {
                    _btsData.OnCollapseDataNode(nRowIndex);
                }
                row.IsExpand = false;
            }
            else
            {
                if (row.Type == DataType.Cycle)
                {
                    _btsData.OnExpandCycleNode(nRowIndex);
                }
                else if (row.Type == DataType.Step)
                {
                    _btsData.OnExpandStepNode(nRowIndex);
                }
                else
                {
                    _btsData.OnExpandDataNode(nRowIndex);
                }
                row.IsExpand = true;
            }
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        #endregion

        #region 展开/折叠命令

        /// <summary>
        /// Inserts the steps of the cycle at index. The caller marks the row expanded and resets
        /// the row count once it is done.
        /// </summary>
        private void OnExpandCycleNode(int index)
        {
            _btsData.OnExpandCycleNode(index);
        }

        /// <summary>
        /// Inserts the first and last records of the step at index (see OnExpandCycleNode).
        /// </summary>
        private void OnExpandStepNode(int index)
        {
            _btsData.OnExpandStepNode(index);
        }

        /// <summary>
        /// Inserts the records between the first record at index and the next shown record (see
        /// OnExpandCycleNode).
        /// </summary>
        private void OnExpandDataNode(int index)
        {
            _btsData.OnExpandDataNode(index);
        }

        /// <summary>
        /// Every cycle shows its steps, every step is closed.
        /// </summary>
        public void OnExpandAllCycleNode(bool isResetRowCount = true)
        {
            UpdateSelectStatus(false);
            _btsData.OnExpandAllCycleNode();
            _isExpandCycle = true;
            _isExpandStep = false;
            _isExpandData = false;
            if (isResetRowCount)
            {
                ResetRowCount(_btsData.TreeGridRows.Count);
                UpdateSelectStatus(true);
            }
        }

        /// <summary>
        /// Every step shows its first and last records.
        /// </summary>
        public void OnExpandAllStepNode()
        {
            UpdateSelectStatus(false);
            _btsData.OnExpandAllStepNode();
            _isExpandCycle = true;
            _isExpandStep = true;
            _isExpandData = false;
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        /// <summary>
        /// Every record of every step is shown.
        /// </summary>
        public void OnExpandAllDataNode()
        {
            UpdateSelectStatus(false);
            _btsData.OnExpandAllDataNode();
            _isExpandCycle = true;
            _isExpandStep = true;
            _isExpandData = true;
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        /// <summary>
        /// Only the cycles are left.
        /// </summary>
        public void OnCollapseAllCycleNode()
        {
            UpdateSelectStatus(false);
            _btsData.OnCollapseAllCycleNode();
            _isExpandCycle = false;
            _isExpandStep = false;
            _isExpandData = false;
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        /// <summary>
        /// The records go; every cycle shows its steps.
        /// </summary>
        public void OnCollapseAllStepNode()
        {
            UpdateSelectStatus(false);
            _btsData.OnCollapseAllStepNode();
            _isExpandCycle = true;
            _isExpandStep = false;
            _isExpandData = false;
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        /// <summary>
        /// The records between the first and last record of each step go.
        /// </summary>
        public void OnCollapseAllDataNode()
        {
            UpdateSelectStatus(false);
            _btsData.OnCollapseAllDataNode();
            _isExpandData = false;
            ResetRowCount(_btsData.TreeGridRows.Count);
            UpdateSelectStatus(true);
        }

        #endregion

        #region 选择行

        /// <summary>
        /// Shows the columns of the grid's current row (the last plainly clicked one), or of the
        /// last selected row, or of the first row.
        /// </summary>
        private void OnSelectRow()
        {
            int row = dataGridView1.CurrentRowIndex;
            if (row < 0 && dataGridView1.SelectRows.Count > 0)
            {
                row = dataGridView1.SelectRows[dataGridView1.SelectRows.Count - 1];
            }
            if (row < 0)
            {
                row = 0;
            }
            OnSelectRowChange(row);
        }

        /// <summary>
        /// The grid shows the column heads of one level at a time: those of the row type of
        /// nRowIndex. Nothing changes while the type stays the same, or for a position outside the
        /// rows once a level is shown; with no rows at all the cycle heads are shown.
        /// </summary>
        private void OnSelectRowChange(int nRowIndex)
        {
            DataType type = DataType.Cycle;
            if (nRowIndex >= 0 && nRowIndex < _btsData.TreeGridRows.Count)
            {
                type = _btsData.TreeGridRows[nRowIndex].Type;
            }
            else if (_currRowType != DataType.Undefined)
            {
                return;
            }
            if (type == _currRowType)
            {
                return;
            }
            _currRowType = type;

            // Adding the columns moves display indexes; the handler would otherwise write that
            // order back into the settings.
            dataGridView1.ColumnDisplayIndexChanged -= dataGridView1_ColumnDisplayIndexChanged;
            try
            {
                dataGridView1.Columns.Clear();
                // The lists are kept in display order, so a column's position is its display
                // index; an index left from an earlier time in the grid could clash.
                List<TreeGridColumn> cols = GetRowTypeColumns(type);
                for (int i = 0; i < cols.Count; i++)
                {
                    cols[i].DisplayIndex = i;
                }
                dataGridView1.Columns.AddRange(cols.ToArray());
            }
            finally
            {
                dataGridView1.ColumnDisplayIndexChanged += dataGridView1_ColumnDisplayIndexChanged;
            }
            ResetColBackupColor();
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// The columns of one row type, in display order; Undefined gives an empty list.
        /// </summary>
        private List<TreeGridColumn> GetRowTypeColumns(DataType type)
        {
            if (type == DataType.Cycle)
            {
                return _cycleCols;
            }
            if (type == DataType.Step)
            {
                return _stepCols;
            }
            if (type == DataType.Data)
            {
                return _dataCols;
            }
            return new List<TreeGridColumn>();
        }

        /// <summary>
        /// Left button: a click on the expand icon of a row opens or closes it, and the row's
        /// level becomes the shown one. Right button: the column-head menu of the shown level over
        /// the heads, the list menu over the rows.
        /// </summary>
        private void dataGridView1RowMouseDown(object sender, RowMouseDownEventAgrs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (_isMono && e.Location.Y < dataGridView1.ColumnHeadersHeight)
                {
                    // Mono raises CellMouseDown for cells only, so a click on a column head is
                    // passed on here as .NET passes it (row -1).
                    DataGridView.HitTestInfo hit = dataGridView1.HitTest(e.Location.X, e.Location.Y);
                    if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                    {
                        dataGridView1CellMouseDown(sender, new DataGridViewCellMouseEventArgs(hit.ColumnIndex, -1,
                            e.Location.X, e.Location.Y, new MouseEventArgs(e.Button, 1, e.Location.X, e.Location.Y, 0)));
                    }
                }
                if (e.RowIndex < 0 || e.RowIndex >= _btsData.TreeGridRows.Count)
                {
                    return;
                }
                if (IsOnExpandIcon(e.RowIndex, e.Location))
                {
                    // Keeps the grid from taking the mouse move as a drag selection.
                    dataGridView1.InExpandCollapseMouseCapture = true;
                    OnExpanded(e.RowIndex);
                }
                OnSelectRowChange(e.RowIndex);
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (e.Location.Y < dataGridView1.ColumnHeadersHeight)
                {
                    ContextMenuStrip menuHead = null;
                    if (_currRowType == DataType.Cycle)
                    {
                        menuHead = contextMenuStripCycle;
                    }
                    else if (_currRowType == DataType.Step)
                    {
                        menuHead = contextMenuStripStep;
                    }
                    else if (_currRowType == DataType.Data)
                    {
                        menuHead = contextMenuStripDetail;
                    }
                    if (menuHead != null && menuHead.Items.Count > 0)
                    {
                        menuHead.Show(dataGridView1, e.Location);
                    }
                }
                else
                {
                    contextMenuStripList.Show(dataGridView1, e.Location);
                }
            }
        }

        /// <summary>
        /// Whether location (grid coordinates) falls on the expand icon of the row, which is drawn
        /// in the index column with the same rectangle dataGridView1RowPaint uses.
        /// </summary>
        private bool IsOnExpandIcon(int nRowIndex, Point location)
        {
            List<TreeGridColumn> cols = GetRowTypeColumns(_btsData.TreeGridRows[nRowIndex].Type);
            int col = cols.FindIndex(c => c.Value == AxisType.At_Head_Index);
            if (col < 0 || !cols[col].Visible)
            {
                return false;
            }
            TreeCellValue cell = GetCellLayout(nRowIndex, col);
            if (!cell.IsEnableExpand)
            {
                return false;
            }
            int top = (nRowIndex - dataGridView1.FirstRowIndex) * dataGridView1.RowHeight + dataGridView1.ColumnHeadersHeight;
            Rectangle rect = cell.ExpandRect(top, dataGridView1.RowHeight);
            // A few pixels around the 10-pixel icon still count as a hit.
            rect.Inflate(3, 3);
            return rect.Contains(location);
        }

        /// <summary>
        /// Rows are painted from the column widths, so a new width only needs a repaint.
        /// </summary>
        private void dataGridView1ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            dataGridView1.Invalidate();
        }

        #endregion

        #region 单元格

        /// <summary>
        /// Where the cell of column nCol (position in the row type's column list) is drawn in the
        /// row, and how: left edge and width as dataGridView1RowPaint lays the columns out, the
        /// tree level, and the expand state, which only the index column shows.
        /// </summary>
        private TreeCellValue GetCellLayout(int nRowIndex, int nCol)
        {
            TreeGridRow row = _btsData.TreeGridRows[nRowIndex];
            List<TreeGridColumn> cols = GetRowTypeColumns(row.Type);
            TreeCellValue cell = new TreeCellValue();
            cell.Row = nRowIndex;
            cell.Col = nCol;
            if (row.Type == DataType.Cycle)
            {
                cell.Level = 1;
            }
            else if (row.Type == DataType.Step)
            {
                cell.Level = 2;
            }
            else
            {
                cell.Level = 3;
            }

            int left = 1 - dataGridView1.HorizontalScrollingOffset;
            for (int i = 0; i < nCol; i++)
            {
                if (cols[i].Visible)
                {
                    left += cols[i].Width;
                }
            }
            cell.Left = left;
            cell.Width = cols[nCol].Width;
            cell.IsColumnSelected = row.Type == _currRowType && cols[nCol].IsSelected;
            if (cols[nCol].Value == AxisType.At_Head_Index)
            {
                cell.IsEnableExpand = row.IsEnableExpand;
                cell.IsExpanded = row.IsExpand;
            }
            return cell;
        }

        /// <summary>
        /// The cell of row nRowIndex and column nCol (position in the row type's column list), or
        /// null when it has nothing to show. A record that cannot be read is dropped from the rows
        /// by TreeCellValue.CellValueNeed; the grid's row count then follows.
        /// </summary>
        private TreeCellValue CellValueNeed(int nRowIndex, int nCol)
        {
            if (nRowIndex < 0 || nRowIndex >= _btsData.TreeGridRows.Count)
            {
                return null;
            }
            TreeGridRow row = _btsData.TreeGridRows[nRowIndex];
            List<TreeGridColumn> cols = GetRowTypeColumns(row.Type);
            if (nCol < 0 || nCol >= cols.Count)
            {
                return null;
            }
            TreeCellValue cell = GetCellLayout(nRowIndex, nCol);
            TreeGridColumn col = cols[nCol];
            // The fill column at the end only takes up the rest of the width.
            if (col.Value == AxisType.Undefined)
            {
                return cell;
            }

            int rowCount = _btsData.TreeGridRows.Count;
            if (!TreeCellValue.CellValueNeed(cell, nRowIndex, _btsData, _sysConfig, col.Param))
            {
                if (_btsData.TreeGridRows.Count != rowCount)
                {
                    ResetRowCount(_btsData.TreeGridRows.Count);
                }
                return null;
            }
            if (col.Value == AxisType.At_Head_Index)
            {
                cell.Value = GetRowIndexText(row);
            }
            return cell;
        }

        /// <summary>
        /// The text of the index column: the cycle number, the step's position in the test, or
        /// the record's sequence number.
        /// </summary>
        private string GetRowIndexText(TreeGridRow row)
        {
            if (row.Type == DataType.Cycle)
            {
                if (row.Index >= 0 && row.Index < _btsData.CycleList.Count)
                {
                    return _btsData.CycleList[row.Index].CycleID.ToString();
                }
                return string.Empty;
            }
            if (row.Type == DataType.Step)
            {
                if (row.Index >= 0 && row.Index < _btsData.StepList.Count)
                {
                    return _btsData.StepList[row.Index].StepIndex.ToString();
                }
                return string.Empty;
            }
            return row.Index.ToString();
        }

        #endregion
    }
}
