/*
 * A grid built on DataGridView that holds no rows of its own: the caller sets RowCount and draws
 * each visible row in the RowPaint event. A private vertical scroll bar stands for the index of
 * the first visible row, and ResetVScroll sizes it from RowCount and MaxRowCount. Mouse, wheel and
 * key handlers move that scroll bar and keep a list of selected row indices: Ctrl toggles a row,
 * while Shift-click and left-drag select a range from the anchor row in _currentRowIndex. OnPaint
 * lets the base draw, then raises RowPaint once per visible row with its bounds and selected flag,
 * then raises AfterPaint. Double-clicks record a row and raise CurrDoubleClickRowChanged, and
 * DrawOpened and DrawClosed draw expand/collapse images taken from the class's resources.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace BTSDALib
{
    
    /// <summary>
    /// Handler for RowPaint, raised once for each visible row during painting.
    /// </summary>
    public delegate void RowPaintEventHandler(object sender, RowPaintEventArgs e);
    public delegate void RowMouseDownEventHandler(object sender, RowMouseDownEventAgrs e);
    public delegate void RowEventHandler(object sender, RowEventAgrs e);

    public class TreeGridView : DataGridView
    {
        #region members
        /// <summary>
        /// Row height in pixels, used in all row layout and hit-test arithmetic; MaxRowCount
        /// returns 0 when it is zero.
        /// </summary>
        private int _rowHeight = 20;
        /// <summary>
        /// While true, OnMouseMove does no drag selection; OnMouseUp sets it back to false.
        /// </summary>
        private bool _inExpandCollapseMouseCapture = false;
        /// <summary>
        /// Number of rows the caller says exist, apart from the base class's own rows.
        /// </summary>
        private int _rowCount = 0;
        /// <summary>
        /// Selected row indices in the order they were added; SelectRow toggles, so an index
        /// appears at most once.
        /// </summary>
        private List<int> _selectRows = new List<int>();
        /// <summary>
        /// Selection as it stood at mouse down, before the clicked row was toggled. Each Shift or
        /// drag range is rebuilt on top of it, so dragging back toward the anchor shrinks the range
        /// again.
        /// </summary>
        private List<int> _selectRowsTemp = new List<int>();
        /// <summary>
        /// Anchor row for Shift and drag ranges, or -1 when there is none.
        /// </summary>
        private int _currentRowIndex = -1;
        private int _currentDoubleClickRow = -1;
        /// <summary>
        /// Value of this bar is the index of the first row drawn at the top.
        /// </summary>
        private VScrollBar _verticalScrollBar;
        /// <summary>
        /// True between mouse down and mouse up; drag selection only runs while it is set.
        /// </summary>
        private bool _isMouseDown = false;

        /// <summary>
        /// Static, so all instances share one manager for the "Opened" and "Closed" images.
        /// </summary>
        private static System.ComponentModel.ComponentResourceManager _resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeGridView));
        #endregion

        #region delegate 
        public event RowPaintEventHandler RowPaint;
        public event RowMouseDownEventHandler RowMouseDown;
        public event RowMouseDownEventHandler RowMouseDoubleClick;
        /// <summary>
        /// Also raised with -1 each time RowCount is set.
        /// </summary>
        public event RowEventHandler CurrDoubleClickRowChanged;
        public event EventHandler AfterPaint;
        #endregion
        #region properties
        public bool InExpandCollapseMouseCapture
        {
            get { return _inExpandCollapseMouseCapture; }
            set { _inExpandCollapseMouseCapture = value; }
        }

        /// <summary>
        /// 当前行
        /// </summary>
        public int CurrentRowIndex
        {
            get { return _currentRowIndex; }
        }

        /// <summary>
        /// 当前双击的行
        /// </summary>
        public int CurrentDoubleClickRow
        {
            get { return _currentDoubleClickRow; }
        }

        //隐藏Rows属性
        [EditorBrowsable(EditorBrowsableState.Never),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)]
        public new DataGridViewRowCollection Rows
        {
            get
            {
                // Rows are virtual, so the base row collection is blocked here.
                throw (new System.NotSupportedException("The TreeGridView does not have Rows"));
            }
        }

        [DefaultValue(0)]
        public new int RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                // Setting the count clears the anchor and the double-click row and reports that
                // change before the new count is stored. _selectRows is left as it is.
                _currentRowIndex = -1;
                _currentDoubleClickRow = -1;
                OnCurrDoubleClickRowChanged();
                _rowCount = value;
                // Resizes the scroll bar for the new count.
                ResetVScroll();
            }
        }

        //窗格内最大显示行数
        public int MaxRowCount
        {
            get
            {
                if (_rowHeight != 0)
                {
                    int rowCount = 0;
                    // Counts rows that fit below the header, including a partly visible last one.
                    // Example: Height 200, header 23, bar 17, row height 20 gives 160 / 20 = 8
                    // with no remainder, so 8.
                    if (HorizontalScrollBar.Visible)
                    {
                        rowCount = (Height - ColumnHeadersHeight - HorizontalScrollBar.Height) / _rowHeight;
                        if ((Height - ColumnHeadersHeight - HorizontalScrollBar.Height) % _rowHeight != 0)
                        {
                            rowCount += 1;
                        }
                    }
                    else
                    {
                        rowCount = (Height - ColumnHeadersHeight - HorizontalScrollBar.Height) / _rowHeight;
                        if ((Height - ColumnHeadersHeight - HorizontalScrollBar.Height) / _rowHeight != 0)
                        {
                            rowCount += 1;
                        }
                    }
                    return rowCount;
                }
                return 0;
            }
        }

        [DefaultValue(23)]
        public new int RowHeight
        {
            set 
            { 
                _rowHeight = value;
            }
            get 
            { 
                return _rowHeight;
            }
        }
        /// <summary>
        /// 水平滚动条最大值
        /// </summary>
        public int HorizontalScrollMaxValue
        {
            get
            {
                // Returns 0 when the horizontal bar is hidden.
                if (HorizontalScrollBar.Visible == true)
                {
                    return HorizontalScrollBar.Maximum;
                }
                return 0;
            }
        }

        /// <summary>
        /// 当前选中行..
        /// </summary>
        public List<int> SelectRows
        {
            get
            {
                return _selectRows;
            }
        }

        /// <summary>
        /// 第一行行index
        /// </summary>
        public int FirstRowIndex
        {
            get
            {
                int row = 0;
                // A hidden bar means all rows fit, so the top row is 0.
                if (_verticalScrollBar.Visible)
                {
                    row = _verticalScrollBar.Value;
                }
                return row;
            }
        }

        /// <summary>
        /// 最后那一行的index
        /// </summary>
        public int LastRowIndex
        {
            get
            {
                int iRow = -1;
                if (HorizontalScrollBar.Visible == true)
                {
                    // Probes a point 2 px above the bottom edge, or above the horizontal bar when
                    // it shows. If that point is past the last row, RowFromPoint gives -1 and the
                    // last row index is returned instead. With no rows the result is -1.
                    iRow = RowFromPoint(new Point(2, this.Height - HorizontalScrollBar.Height - 2));
                }
                else
                {
                    iRow = RowFromPoint(new Point(2, this.Height - 2));
                }
                if (iRow < 0)
                {
                    return _rowCount - 1;
                }
                return iRow;
            }
        }

        private int MaxVScroll
        {
            get
            {
                // Largest Value a user can reach by dragging a WinForms scroll bar. With the
                // numbers traced in ResetVScroll (Maximum 96, LargeChange 5) it is 92.
                return _verticalScrollBar.Maximum - _verticalScrollBar.LargeChange + 1;
            }
        }
        #endregion

        #region constructor
        public TreeGridView()
        {
            // Double buffering together with painting only in WM_PAINT keeps the per-row drawing
            // from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
            InitVerticalScorollBar();
        }

        #region private 
        //初始化垂直滚动条
        private void InitVerticalScorollBar()
        {
            _verticalScrollBar = new VScrollBar();
            _verticalScrollBar.Name = "VerticalScorollBar";
            // Only Top is fixed here; Left and Height are set in ResetVScroll.
            _verticalScrollBar.Top = 1;
            _verticalScrollBar.Size = new Size(17, 100); // default size (not important);
            _verticalScrollBar.Text = "VerticalScorollBar";
            _verticalScrollBar.Visible = false;
            // Every change of Value repaints, so wheel, keys, SetCurrRow, SeekToTop and user drags
            // all redraw the rows.
            _verticalScrollBar.ValueChanged += new System.EventHandler(_scrollBar_ValueChanged);

            this.Controls.Add(_verticalScrollBar);
        }

        protected override void OnNotifyMessage(Message m)
        {
            //Filter out the WM_ERASEBKGND message
            if (m.Msg != 0x14)
            {
                base.OnNotifyMessage(m);
            }
        }
        #endregion
        #endregion

        #region event
        /// <summary>
        /// Repaints on every scroll position change.
        /// </summary>
        private void _scrollBar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion
        #region public method

        /// <summary>
        /// 根据指定点击获取行号.....
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int RowFromPoint(Point point)
        {
            // Hit area leaves out the 1 px borders, the header and any visible scroll bars.
            // Example: header 23, row height 20, scroll Value 10, point Y 65 gives (65 - 23) / 20
            // = 2, so row 12. Points outside the area, or at or past _rowCount, give -1.
            int iRow = -1;
            Rectangle validRect = new Rectangle(1, ColumnHeadersHeight, Width - 2, Height - ColumnHeadersHeight);
            if (_verticalScrollBar.Visible)
            {
                validRect.Width -= _verticalScrollBar.Width;
            }
            if (HorizontalScrollBar.Visible)
            {
                validRect.Height -= HorizontalScrollBar.Height;
            }
            if (validRect.Contains(point))//判断输入的点是否位于一个矩形的内部,。。。。。
            {
                iRow = (point.Y - ColumnHeadersHeight) / _rowHeight + _verticalScrollBar.Value;
            }

            if (iRow >= _rowCount)
            {
                iRow = -1;
            }
            return iRow;
        }
        
        /// <summary>
        /// Toggles a row in or out of the selection and ignores -1. Range loops call it for each
        /// row, so a row already in the restored snapshot is removed rather than added.
        /// </summary>
        protected void SelectRow(int iRowIndex)
        {
            if (iRowIndex != -1)
            {
                //如果已经存在该行.
                if (_selectRows.Contains(iRowIndex))
                { 
                    _selectRows.Remove(iRowIndex);
                }
                else
                {
                    _selectRows.Add(iRowIndex);
                }
            }
        }

        #region overrides
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _isMouseDown = true;
            int selectRow = RowFromPoint(e.Location);

            if (e.Button == MouseButtons.Left)
            {
                // ModifierKeys must equal Control exactly, so a plain click, a Shift-click or
                // Ctrl+Shift clears the selection first.
                if (ModifierKeys != Keys.Control)
                {
                    _selectRows.Clear();
                }
                // Snapshot taken after any clear and before toggling the clicked row: it is empty
                // for plain and Shift clicks, and holds the earlier selection for a Ctrl-click.
                _selectRowsTemp.Clear();
                _selectRowsTemp.AddRange(_selectRows);
                SelectRow(selectRow);

                // Shift keeps the anchor and selects from it to the clicked row, both ends
                // included. Example: anchor 3, Shift-click 7 selects 3 to 7. Any other click makes
                // the clicked row the anchor, or -1 if it hit no row.
                if (ModifierKeys == Keys.Shift)
                {
                    if (this._currentRowIndex != -1)
                    {
                        _selectRows.Clear();
                        _selectRows.AddRange(_selectRowsTemp);


                        for (int i = Math.Min(selectRow, _currentRowIndex); i <= Math.Max(selectRow, _currentRowIndex); i++)
                        {
                                SelectRow(i);
                        }
                        Invalidate();
                    }
                }
                else
                {
                    _currentRowIndex = selectRow;
                }

                Invalidate();
            }


            // Raised for every button, even when the row is -1.
            if (this.RowMouseDown != null)
            {
                RowMouseDown(this, new RowMouseDownEventAgrs(selectRow, e.Location,e.Button));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends both the drag and the expand/collapse capture.
            _inExpandCollapseMouseCapture = false;
            _isMouseDown = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// 按住左键拖动多选...
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!_inExpandCollapseMouseCapture)
            {
                if (_isMouseDown)
                {
                    if (MouseButtons.HasFlag(MouseButtons.Left))
                    {
                        // Rebuilds the range from the snapshot on each move. Example: anchor 5,
                        // drag to 9 selects 5 to 9, and moving back to 7 leaves 5 to 7.
                        int selectRow = RowFromPoint(e.Location);

                        if (selectRow != -1)
                        {
                            if (this._currentRowIndex != -1)
                            {
                                _selectRows.Clear();
                                _selectRows.AddRange(_selectRowsTemp);


                                for (int i = Math.Min(selectRow, _currentRowIndex);
                                        i <= Math.Max(selectRow, _currentRowIndex);
                                        i++)
                                {
                                    SelectRow(i);
                                }
                                Invalidate();
                            }
                        }
                    }
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel event moves one row whatever the delta's size, kept within 0 to
            // MaxVScroll.
            if (e.Delta < 0)//counterclockwise
            {
                if (_verticalScrollBar.Value < MaxVScroll)
                {
                    _verticalScrollBar.Value += 1;
                }
            }
            else
            {
                if (_verticalScrollBar.Value > 0)
                {
                    _verticalScrollBar.Value -= 1;
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Row may be -1 when the click was off the rows. RowMouseDoubleClick is raised first,
            // then CurrDoubleClickRowChanged.
            int iRow = RowFromPoint(e.Location);
            _currentDoubleClickRow = iRow;
            if (RowMouseDoubleClick != null)
            {
                RowMouseDoubleClick(this, new RowMouseDownEventAgrs(iRow, e.Location,e.Button));
            }
            OnCurrDoubleClickRowChanged();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Keys.Home == e.KeyCode)
            {
                _verticalScrollBar.Value = 0;
            }
            else if (Keys.End == e.KeyCode)
            {
                _verticalScrollBar.Value = MaxVScroll;
            }
            else if (Keys.PageUp == e.KeyCode)
            {
                // Page keys move by one screen of rows (MaxRowCount) and stop at 0 or MaxVScroll.
                if (_verticalScrollBar.Value > MaxRowCount)
                {
                    _verticalScrollBar.Value -= MaxRowCount;
                }
                else
                {
                    _verticalScrollBar.Value = 0;
                }
            }
            else if (Keys.PageDown == e.KeyCode)
            {
                if (_verticalScrollBar.Value + MaxRowCount < MaxVScroll)
                {
                    _verticalScrollBar.Value += MaxRowCount;
                }
                else
                {
                    _verticalScrollBar.Value = MaxVScroll;
                }
            }
            else
            {
                // Other keys return here without a repaint.
                return;
            }
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            // Base scrolling only moves the columns, so the repaint makes RowPaint drawing follow.
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResetVScroll();
        }

        public void ResetVScroll()
        {
            // Example: 100 rows and MaxRowCount 9 give LargeChange 100 / 20 = 5 and Maximum 100 -
            // 9 + 5 = 96, so the top row runs from 0 to 92. Fewer than 20 rows still get a step of
            // 1.
            if (_rowCount > MaxRowCount)
            {
                //滚动条滚动一次移动的数量 值=行数/20
                int iSeekValue = _rowCount / 20;
                if (iSeekValue <= 0)
                {
                    iSeekValue = 1;
                }
                _verticalScrollBar.LargeChange = iSeekValue;
                _verticalScrollBar.Maximum = _rowCount - MaxRowCount + iSeekValue;
                _verticalScrollBar.Visible = true;
            }
            else
            {
                _verticalScrollBar.Visible = false;
                _verticalScrollBar.Maximum = 0;
            }
            // Docks the bar on the right edge at full height, less the horizontal bar when that
            // shows.
            _verticalScrollBar.Left = Width - _verticalScrollBar.Width;
            _verticalScrollBar.Height = Height;
            if (HorizontalScrollBar.Visible)
            {
                _verticalScrollBar.Height -= HorizontalScrollBar.Height;
            }

            Invalidate();
        }
        #endregion
        /// <summary>
        /// Sends the stored double-click row to handlers.
        /// </summary>
        private void OnCurrDoubleClickRowChanged()
        {
            if (CurrDoubleClickRowChanged != null)
            {
                CurrDoubleClickRowChanged(this, new RowEventAgrs(_currentDoubleClickRow));
            }
        }

        /// <summary>
        /// 定位到首行
        /// </summary>
        public void SeekToTop()
        {
            // Repaint comes from the scroll bar's ValueChanged handler.
            _verticalScrollBar.Value = 0;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Base draws the headers and background first, so rows and AfterPaint overlays draw on
            // top.
            base.OnPaint(e);
            PaintAllRows(e);
            if (this.AfterPaint != null)
            {
                AfterPaint(this, new EventArgs());
            }
        }

        /// <summary>
        /// Walks MaxRowCount slots from the first visible row and stops at RowCount. Slot i lies at
        /// y = i * row height + header height. Example: first row 10, slot 2, row height 20, header
        /// 23 gives row 12 at y 63. Nothing is drawn when RowPaint has no handler.
        /// </summary>
        private void PaintAllRows(PaintEventArgs e)
        {
            int iFirstRow = this.FirstRowIndex;
            for (int i = 0; i < this.MaxRowCount; i++)
            {
                int realRowIndex = i + iFirstRow;
                if(realRowIndex >= RowCount)
                {
                    break;
                }
                if (this.RowPaint != null)
                {
                    Rectangle rowRect = new Rectangle(1, i * _rowHeight + ColumnHeadersHeight, Width - 2, _rowHeight);
                    if (_verticalScrollBar.Visible)
                    {
                        // Keeps row bounds clear of the vertical bar, with one extra pixel.
                        rowRect.Width -= _verticalScrollBar.Width + 1;
                    }
                    bool isSelected = false;
                    if (_selectRows.Contains(realRowIndex))
                    {
                        isSelected = true;
                    }
                    RowPaint(this, new RowPaintEventArgs(e.Graphics, rowRect, realRowIndex, isSelected));
                }
            }
        }

        /// <summary>
        /// Meant for RowPaint handlers; stretches the "Opened" image to fill rect.
        /// </summary>
        public void DrawOpened(Graphics g, Rectangle rect)
        {
            DrawImage(g, rect, "Opened");
        }

        public void DrawClosed(Graphics g, Rectangle rect)
        {
            DrawImage(g, rect, "Closed");
        }

        private void DrawImage(Graphics g, Rectangle rect, string strSources)
        {
            // The loaded image is disposed right after drawing, so each call loads it again.
            using (Image expandCollapseImage = (Image)_resources.GetObject(strSources))
            {
                g.DrawImage(expandCollapseImage, rect, 0, 0, expandCollapseImage.Width, expandCollapseImage.Height, GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Makes rowIndex the anchor and scrolls so it sits near mid-screen. Example: MaxRowCount 9
        /// and row 30 give top row 30 - 4 = 26. If the row is below 4 the top becomes 0, and if the
        /// row is past MaxVScroll the view goes to the end. Selection is left unchanged.
        /// </summary>
        public void SetCurrRow(int rowIndex)
        {
            _currentRowIndex = rowIndex;
            int topMaxRowCount = rowIndex - MaxRowCount / 2;
            if (topMaxRowCount < 0)
            {
                _verticalScrollBar.Value = 0;
            }
            else if (topMaxRowCount + MaxRowCount / 2 > MaxVScroll)
            {
                _verticalScrollBar.Value = MaxVScroll;
            }
            else
            {
                _verticalScrollBar.Value = topMaxRowCount;
            }
        }
        #endregion

        /// <summary>
        /// Raises the change event even when the value is the same as before.
        /// </summary>
        public void SetCurrDoubleClickRow(int nRowIndex)
        {
            _currentDoubleClickRow = nRowIndex;
            OnCurrDoubleClickRowChanged();
        }
        
    }
    #region RowPaint Event agrs
    /// <summary>
    /// Values for one row's paint call; the Graphics belongs to the current paint pass.
    /// </summary>
    public class RowPaintEventArgs : EventArgs
    {
        #region members
        private Graphics _graphics;
        private Rectangle _rowBounds;
        private int _rowIndex;
        private bool _isSelected;

        /// <summary>
        /// The Graphics with which to paint
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Rectangle in which to paint
        /// </summary>
        public Rectangle RowBounds
        {
            get { return _rowBounds; }
        }

        /// <summary>
        /// theRow index
        /// </summary>
        public int RowIndex
        {
            get { return _rowIndex; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
        }
        #endregion

        public RowPaintEventArgs(Graphics graphics, Rectangle rowBounds, int rowIndex, bool isSelected)
        {
            _graphics = graphics;
            _rowBounds = rowBounds;
            _rowIndex = rowIndex;
            _isSelected = isSelected;
        }

    }
    #endregion
	
    #region RowMouseDown EventAgr
    /// <summary>
    /// Used for both mouse down and double-click; RowIndex is -1 when the point hit no row.
    /// </summary>
    public class RowMouseDownEventAgrs:EventArgs
    {
        public int RowIndex{
            get
            {
                return _rowIndex;
            }
        }
        public Point Location { 
            get
            {
                return _location;
            }
        }

        public MouseButtons Button
        {
            get
            {
                return _button;
            }
        }

        public RowMouseDownEventAgrs(int rowIndex, Point location, MouseButtons button)
        {
            _rowIndex = rowIndex;
            _location = location;
            _button = button;
        }
        private int _rowIndex;
        private Point _location;
        private MouseButtons _button;

    }
    #endregion

    #region Row Event EventAgrs
    /// <summary>
    /// Carries the double-click row, or -1 when there is none.
    /// </summary>
    public class RowEventAgrs : EventArgs
    {
        public int RowIndex
        {
            get
            {
                return _rowIndex;
            }
        }

        public RowEventAgrs(int rowIndex)
        {
            _rowIndex = rowIndex;
        }
        private int _rowIndex;

    }
    #endregion


}
