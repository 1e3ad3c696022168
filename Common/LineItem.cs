using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A line of a MultiYDemo chart. AllPointX/AllPointY hold every point given to the chart, in
    /// base units; Points holds what is drawn, which has a gap marker between separately added
    /// segments unless the line was given as one piece (IsDrawAllPoints).
    /// </summary>
    public class LineItem : BTSGraph.CurveItem
    {
        public LineItem(string label)
            : base(label)
        {
        }

        public List<double> AllPointX { get; } = new List<double>();

        public List<double> AllPointY { get; } = new List<double>();

        /// <summary>Whether Points holds exactly the points of AllPointX/AllPointY.</summary>
        public bool IsDrawAllPoints { get; set; }

        /// <summary>The Y axis of the line (a YAxisType name).</summary>
        public string YAxisType { get; set; }

        /// <summary>The unit of the Y values, a Unit.UnitIndex value.</summary>
        public int UnitIndex { get; set; }

        /// <summary>
        /// The channel range of the Y quantity in base units, which sets the decimals of the shown
        /// values; double.MinValue when not known.
        /// </summary>
        public double YRange { get; set; } = double.MinValue;

        /// <summary>The chart line setting this line was drawn from (null for lines added by name).</summary>
        internal CurverLineItem CurverLine { get; set; }

        public new PointPair this[int index]
        {
            get { return new PointPair(base[index]); }
        }
    }
}
