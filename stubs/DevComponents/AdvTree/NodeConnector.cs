// Stand-in for DevComponents.AdvTree.NodeConnector (AdvTree), the look of the lines between
// nodes.
using System.Drawing;

namespace DevComponents.AdvTree
{
    public class NodeConnector
    {
        public Color LineColor { get; set; }
    }
}
