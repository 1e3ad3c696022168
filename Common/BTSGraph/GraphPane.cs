using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BTSGraph
{
    /// <summary>
    /// The chart pane of a BTSGraphControl: a ZedGraph pane whose axes and curves are seen as
    /// BTSGraph types, with switches for the grid and the top and right chart borders.
    /// </summary>
    public class GraphPane : ZedGraph.GraphPane
    {
        public GraphPane()
            : base(new RectangleF(0, 0, 640, 480), string.Empty, string.Empty, string.Empty)
        {
        }

        public new Axis XAxis
        {
            get { return Axis.From(base.XAxis); }
        }

        public new Axis YAxis
        {
            get { return Axis.From(base.YAxis); }
        }

        public new Axis Y2Axis
        {
            get { return Axis.From(base.Y2Axis); }
        }

        /// <summary>The left Y axes: [0] is Y1, [1] is Y3.</summary>
        public new IReadOnlyList<Axis> YAxisList
        {
            get { return base.YAxisList.Select(a => Axis.From(a)).ToList(); }
        }

        /// <summary>The right Y axes: [0] is Y2, [1] is Y4.</summary>
        public new IReadOnlyList<Axis> Y2AxisList
        {
            get { return base.Y2AxisList.Select(a => Axis.From(a)).ToList(); }
        }

        /// <summary>The curves of the pane, in drawing order (a snapshot for reading).</summary>
        public new IReadOnlyList<CurveItem> CurveList
        {
            get { return base.CurveList.OfType<CurveItem>().ToList(); }
        }

        public bool TopBorderVisiable { get; set; } = true;

        public bool RightBorderVisiable { get; set; } = true;

        /// <summary>Whether grid lines are drawn at the major steps of the X and first Y axis.</summary>
        public bool IsDrawGrade { get; set; } = true;

        /// <summary>
        /// Whether the X values of each curve rise with the point index (time, cycle). When false
        /// (e.g. a CV loop), the point under the mouse is found by distance in X and Y.
        /// </summary>
        public bool IsXAxisOrder { get; set; } = true;

        /// <summary>Whether the first Y axis title is written inside the chart, above its scale.</summary>
        internal bool IsDrawYTitleInScale { get; set; }

        public override void Draw(Graphics g)
        {
            base.XAxis.MajorGrid.IsVisible = IsDrawGrade;
            base.YAxis.MajorGrid.IsVisible = IsDrawGrade;
            base.YAxis.Title.IsVisible = !IsDrawYTitleInScale;
            bool fullBorder = TopBorderVisiable && RightBorderVisiable;
            Chart.Border.IsVisible = fullBorder;
            base.XAxis.MajorTic.IsOpposite = fullBorder;
            base.XAxis.MinorTic.IsOpposite = fullBorder;

            base.Draw(g);

            RectangleF r = Chart.Rect;
            if (!fullBorder)
            {
                using (Pen pen = new Pen(Chart.Border.Color, Chart.Border.Width))
                {
                    g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom);
                    g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
                    if (TopBorderVisiable)
                    {
                        g.DrawLine(pen, r.Left, r.Top, r.Right, r.Top);
                    }
                    if (RightBorderVisiable)
                    {
                        g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
                    }
                }
            }
            if (IsDrawYTitleInScale)
            {
                using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
                using (Brush brush = new SolidBrush(base.YAxis.Color))
                {
                    g.DrawString(base.YAxis.Title.Text, font, brush, r.Left + 2, r.Top + 2);
                }
            }
        }
    }
}
