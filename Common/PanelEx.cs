using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// The log-light strip beside the record grid: a round light for each log entry at the pixel
    /// rows given in the ListPos lists (record, tip, warning, error; the more severe is drawn over
    /// the less), a DCIR tick at each ListPosDcir row and an arrow at PosThis (-1 for none). The
    /// owner fills the lists and calls Invalidate.
    /// </summary>
    public class PanelEx : Panel
    {
        private const int LightSize = 11;

        private List<int> _listPosRecord = new List<int>();
        private List<int> _listPosTip = new List<int>();
        private List<int> _listPosWarning = new List<int>();
        private List<int> _listPosError = new List<int>();
        private List<int> _listPosDcir = new List<int>();

        public PanelEx()
        {
            this.SetStyle(ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint, true);
        }

        // A null list (a designer resource that is missing) is taken as no marks.
        public List<int> ListPosRecord { get { return _listPosRecord; } set { _listPosRecord = value ?? new List<int>(); } }

        public List<int> ListPosTip { get { return _listPosTip; } set { _listPosTip = value ?? new List<int>(); } }

        public List<int> ListPosWarning { get { return _listPosWarning; } set { _listPosWarning = value ?? new List<int>(); } }

        public List<int> ListPosError { get { return _listPosError; } set { _listPosError = value ?? new List<int>(); } }

        public List<int> ListPosDcir { get { return _listPosDcir; } set { _listPosDcir = value ?? new List<int>(); } }

        /// <summary>
        /// Top pixel of the row the user last double-clicked, or -1.
        /// </summary>
        public int PosThis { get; set; } = -1;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            DrawLights(g, _listPosRecord, Color.FromArgb(0, 122, 204));
            DrawLights(g, _listPosTip, Color.FromArgb(0, 176, 80));
            DrawLights(g, _listPosWarning, Color.FromArgb(255, 170, 5));
            DrawLights(g, _listPosError, Color.FromArgb(230, 30, 30));

            using (Brush brush = new SolidBrush(Color.FromArgb(128, 0, 160)))
            {
                foreach (int y in _listPosDcir)
                {
                    g.FillRectangle(brush, Width - 3, y, 3, LightSize);
                }
            }

            if (PosThis >= 0)
            {
                int mid = PosThis + LightSize / 2;
                Point[] arrow = { new Point(0, mid - 4), new Point(4, mid), new Point(0, mid + 4) };
                g.FillPolygon(Brushes.Black, arrow);
            }
        }

        private void DrawLights(Graphics g, List<int> listPos, Color color)
        {
            int x = (Width - LightSize) / 2;
            using (Brush brush = new SolidBrush(color))
            {
                foreach (int y in listPos)
                {
                    g.FillEllipse(brush, x, y, LightSize, LightSize);
                }
            }
        }
    }
}
