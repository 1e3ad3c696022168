using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// A double-buffered DataGridView (no flicker) with a few switches for how it looks.
    /// </summary>
    public class DataGridViewNF : DataGridView
    {
        private static readonly Color IntervalColor = Color.FromArgb(245, 247, 250);

        private bool _reDrawHead;
        private bool _bIntervalColor;
        private bool _bNeedDisableGray;

        public DataGridViewNF()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// When false, CellValueChanged is not raised.
        /// </summary>
        [DefaultValue(true)]
        public bool EnableCellValueChanged { get; set; } = true;

        /// <summary>
        /// Paints the column headers flat in ColumnHeadersDefaultCellStyle.BackColor with a line in
        /// GridColor below, instead of the system look.
        /// </summary>
        [DefaultValue(false)]
        public bool ReDrawHead
        {
            get { return _reDrawHead; }
            set { _reDrawHead = value; Invalidate(); }
        }

        /// <summary>
        /// Gives every second row a light background.
        /// </summary>
        [DefaultValue(false)]
        public bool bIntervalColor
        {
            get { return _bIntervalColor; }
            set { _bIntervalColor = value; Invalidate(); }
        }

        /// <summary>
        /// Greys the cells while the grid is disabled.
        /// </summary>
        [DefaultValue(false)]
        public bool bNeedDisableGray
        {
            get { return _bNeedDisableGray; }
            set { _bNeedDisableGray = value; Invalidate(); }
        }

        /// <summary>
        /// Whether column header text wraps; the same as ColumnHeadersDefaultCellStyle.WrapMode.
        /// </summary>
        public DataGridViewTriState bWhetherWrap
        {
            get { return ColumnHeadersDefaultCellStyle.WrapMode; }
            set { ColumnHeadersDefaultCellStyle.WrapMode = value; }
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (EnableCellValueChanged)
            {
                base.OnCellValueChanged(e);
            }
        }

        /// <summary>
        /// The colours are set before the CellFormatting handlers run, so a handler still has the
        /// last word.
        /// </summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (_bNeedDisableGray && !Enabled)
            {
                e.CellStyle.BackColor = SystemColors.Control;
                e.CellStyle.ForeColor = SystemColors.GrayText;
            }
            else if (_bIntervalColor && e.RowIndex % 2 == 1)
            {
                e.CellStyle.BackColor = IntervalColor;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (!_reDrawHead || e.Handled || e.RowIndex != -1 || e.ColumnIndex < 0)
            {
                return;
            }
            using (Brush back = new SolidBrush(ColumnHeadersDefaultCellStyle.BackColor))
            using (Pen line = new Pen(GridColor))
            {
                e.Graphics.FillRectangle(back, e.CellBounds);
                e.Paint(e.CellBounds, DataGridViewPaintParts.ContentForeground);
                e.Graphics.DrawLine(line, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right, e.CellBounds.Bottom - 1);
                e.Graphics.DrawLine(line, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);
            }
            e.Handled = true;
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (_bNeedDisableGray)
            {
                Invalidate();
            }
        }
    }
}
