// Stand-in for DevComponents.AdvTree.AdvTree (AdvTree), a tree of nodes with check boxes, on a
// TreeView that always shows check boxes: a Node's Checked is the tick the user sets.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public class AdvTree : TreeView, ISupportInitialize
    {
        private eSelectionStyle _selectionBoxStyle;

        public AdvTree()
        {
            CheckBoxes = true;
        }

        /// <summary>
        /// Whether nodes may be dropped from other controls; kept only.
        /// </summary>
        public bool AllowExternalDrop { get; set; }

        /// <summary>
        /// Whether nodes may be dragged within the tree; kept only.
        /// </summary>
        public bool DragDropEnabled { get; set; }

        /// <summary>
        /// Width of the expand button; kept only.
        /// </summary>
        public int ExpandWidth { get; set; }

        /// <summary>
        /// Whether a box is drawn around the selection; kept only.
        /// </summary>
        public bool SelectionBox { get; set; }

        /// <summary>
        /// FullRowSelect highlights the whole row of the selected node.
        /// </summary>
        public eSelectionStyle SelectionBoxStyle
        {
            get
            {
                return _selectionBoxStyle;
            }
            set
            {
                _selectionBoxStyle = value;
                FullRowSelect = value == eSelectionStyle.FullRowSelect;
            }
        }

        /// <summary>
        /// The lines between nodes; kept only, the TreeView draws its own.
        /// </summary>
        public NodeConnector NodesConnector { get; set; }

        // The styles below are kept only: the TreeView paints nodes with its own colours.

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        public ElementStyle CellStyleDefault { get; set; }

        public ElementStyle NodeStyle { get; set; }

        public ElementStyle NodeStyleMouseOver { get; set; }

        public ElementStyle NodeStyleSelected { get; set; }

        public List<ElementStyle> Styles { get; } = new List<ElementStyle>();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
