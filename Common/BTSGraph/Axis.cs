namespace BTSGraph
{
    /// <summary>
    /// One axis of a GraphPane: the ZedGraph axis that is drawn, with the unit of its title and the
    /// unit factor of its scale. Points are kept in base units; the scale labels show value / UnitMag.
    /// </summary>
    public class Axis
    {
        private Axis(ZedGraph.Axis zedAxis)
        {
            ZedAxis = zedAxis;
            Scale = new Common.Scale();
            zedAxis.Title = new AxisTitle(zedAxis.Title);
            zedAxis.Title.IsOmitMag = true;
            zedAxis.Scale.MagAuto = false;
            zedAxis.Scale.Mag = 0;
            zedAxis.ScaleFormatEvent += FormatScale;
            zedAxis.Tag = this;
        }

        /// <summary>The ZedGraph axis this axis draws with.</summary>
        public ZedGraph.Axis ZedAxis { get; }

        public AxisTitle Title
        {
            get { return (AxisTitle)ZedAxis.Title; }
        }

        public Common.Scale Scale { get; }

        /// <summary>
        /// Formats a scale value for display; set by MultiYDemo for the X axis (clock formats).
        /// </summary>
        internal System.Func<double, string> Formatter { get; set; }

        /// <summary>
        /// The Axis of a ZedGraph axis, made on first use and kept in the axis' Tag.
        /// </summary>
        internal static Axis From(ZedGraph.Axis zedAxis)
        {
            if (zedAxis == null)
            {
                return null;
            }
            return zedAxis.Tag as Axis ?? new Axis(zedAxis);
        }

        private string FormatScale(ZedGraph.GraphPane pane, ZedGraph.Axis axis, double val, int index)
        {
            if (Formatter != null)
            {
                return Formatter(val);
            }
            double mag = Scale.UnitMag == 0 ? 1 : Scale.UnitMag;
            // Decimals follow the displayed step, e.g. a step of 0.05 gives two.
            double step = System.Math.Abs(axis.Scale.MajorStep / mag);
            int decimals = step > 0 ? System.Math.Max(0, (int)System.Math.Ceiling(-System.Math.Log10(step))) : 0;
            return (val / mag).ToString("F" + System.Math.Min(decimals, 10));
        }
    }

    /// <summary>
    /// An axis title that also records the unit (a Unit.UnitIndex value) of the axis.
    /// </summary>
    public class AxisTitle : ZedGraph.AxisLabel
    {
        public AxisTitle(ZedGraph.AxisLabel rhs)
            : base(rhs)
        {
        }

        public int UnitIndex { get; set; }
    }
}
