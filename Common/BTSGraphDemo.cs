using System.Windows.Forms;

namespace Common
{
    /// <summary>
    /// Base of the chart user controls: owns the chart control, which callers place in their own
    /// panels (or draw to a bitmap without showing it).
    /// </summary>
    public class BTSGraphDemo : UserControl
    {
        public BTSGraph.BTSGraphControl BTSGraphControl { get; } = new BTSGraph.BTSGraphControl();
    }
}
