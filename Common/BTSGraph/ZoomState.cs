namespace BTSGraph
{
    /// <summary>
    /// The axis ranges of a pane before or after a zoom, passed with BTSGraphControl.ZoomEventHandler.
    /// </summary>
    public class ZoomState : ZedGraph.ZoomState
    {
        public ZoomState(ZedGraph.ZoomState rhs)
            : base(rhs)
        {
        }
    }
}
