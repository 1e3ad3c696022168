namespace BTSGraph
{
    /// <summary>
    /// A curve of a GraphPane, drawn as a ZedGraph line.
    /// </summary>
    public class CurveItem : ZedGraph.LineItem
    {
        public CurveItem(string label)
            : base(label)
        {
        }

        /// <summary>
        /// The Y axis this curve is drawn against.
        /// </summary>
        public Axis GetYAxis(GraphPane pane)
        {
            return Axis.From(base.GetYAxis(pane));
        }
    }
}
