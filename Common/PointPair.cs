namespace Common
{
    /// <summary>
    /// One point (X, Y) of a chart line.
    /// </summary>
    public class PointPair : ZedGraph.PointPair
    {
        public PointPair(ZedGraph.PointPair rhs)
            : base(rhs)
        {
        }
    }
}
