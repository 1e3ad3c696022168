// Stand-in for DevComponents.AdvTree.Node (AdvTree), a node of an AdvTree, on a TreeNode. Name,
// Text and Checked are the TreeNode's.
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public class Node : TreeNode
    {
        /// <summary>
        /// The kind of check box; kept only, the tree shows plain check boxes.
        /// </summary>
        public eCheckBoxStyle CheckBoxStyle { get; set; }

        /// <summary>
        /// Whether this node shows a check box; kept only, an AdvTree shows one on every node.
        /// </summary>
        public bool CheckBoxVisible { get; set; }

        /// <summary>
        /// Whether the node's children are shown.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return IsExpanded;
            }
            set
            {
                if (value)
                {
                    Expand();
                }
                else
                {
                    Collapse();
                }
            }
        }
    }
}
